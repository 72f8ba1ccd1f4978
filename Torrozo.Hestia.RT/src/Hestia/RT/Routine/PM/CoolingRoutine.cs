/*
 * Wraps a cooling step as a routine with a Start, Monitor and Abort shape. Start resets the base
 * routine and returns Idle. Each Monitor call runs only the End step, which reports its text
 * through Notify and failures through Stop. Monitor maps RoutineBreakException to Idle,
 * RoutineFaildException to Faild, and a pass with no exception to Completed.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Event;

using Torrozo.Hestia.RT.Device;
using Torrozo.Common.Util;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Routine.PM
{
    public class CoolingRoutine : CommonRoutine
    {
        private enum Routine
        {
            OpenCoolingValve,
            End
        }

        public CoolingRoutine(Torrozo.Hestia.Common.ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = "Cooling";
            this.EnablePopupDialog = true;
        }

        public bool Initialize()
        {
            this.InitCommon();
            return true;
        }

        public void Terminate()
        {

        }

        public RoutineResult Start()
        {
            // The base state is reset on every Start, before Monitor runs its step.
            base.Reset();
            return RoutineResult.Idle;
        }

        public RoutineResult Monitor()
        {
            try
            {
                End((int)Routine.End, Resources.CoolingRoutine_Monitor_StartCoolingElectrode, Notify, Stop);
            }
            catch (RoutineBreakException)
            {
                return RoutineResult.Idle;
            }
            catch (RoutineFaildException)
            {
                return RoutineResult.Faild;
            }

            return RoutineResult.Completed;
        }

        public RoutineResult Abort()
        {
            // The result is Completed whatever happened before, once the base abort has been
            // called.
            base.Abort();

            string reason = string.Empty;

            return RoutineResult.Completed;
        }
    }
}
