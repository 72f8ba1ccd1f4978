/*
 * StopCoolingRoutine is a routine whose Monitor runs only the end step and whose Abort does only
 * the base abort. Start resets the routine without reading any configuration.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.SCCore;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Properties;
    using Torrozo.Core.RT.Log;
    using Torrozo.Core.RT.Device.Unit;

    /// <summary>
    /// Description of StopCoolingRoutine.
    /// </summary>
    public class StopCoolingRoutine : CommonRoutine
    {
        private enum Routine
        {
            CloseElectrodeCoolingWaterValve,
            End,
        }

        public StopCoolingRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = "Stop Cooling";
            this.EnablePopupDialog = true;
        }

        public bool Initialize()
        {
            InitCommon();
            return true;
        }

        public void Terminate()
        {
        }

        public RoutineResult Start()
        {
            this.Reset();

            return RoutineResult.Running;
        }

        /// <summary>
        /// Only the End step is called, so once it completes without throwing, Monitor returns
        /// Done.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.End((int)Routine.End, Resources.StopCoolingRoutine_Monitor_StopCoolingCompleted, this.Notify, this.Stop);
            }
            catch (RoutineBreakException)
            {
                return RoutineResult.Running;
            }
            catch (RoutineFaildException)
            {
                return RoutineResult.Failed;
            }
            return RoutineResult.Done;
        }

        /// <summary>
        /// Always reports Done after the base abort.
        /// </summary>
        public RoutineResult Abort()
        {
            base.Abort();
            string err = string.Empty;

            return RoutineResult.Done;
        }
    }
}
