/*
 * StopPumpRoutine shuts the chamber pump path. It checks that RF is off and that gas has stopped
 * flowing, then closes the chamber pump valve within the valve timeout, then runs the end step.
 * The pump-valve close is reached only after both checks return without throwing.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using Torrozo.Core.RT.Routine;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Properties;

    /// <summary>
    /// Description of StopPumpRoutine.
    /// </summary>
    public class StopPumpRoutine : CommonRoutine
    {
        private enum RoutineStep { CheckRF, CheckGasFlow, ClosePumpValve1, ClosePumpValve2, End }

        public StopPumpRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Resources.StopPumpRoutine_StopPumpRoutine_StopPump;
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

        public RoutineResult Start(params object[] objs)
        {
            this.Reset();

            this.UpdateSCValue();

            return RoutineResult.Running;
        }

        /// <summary>
        /// A break from any step returns Running, and a failure returns Failed.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.CheckRfOff((int)RoutineStep.CheckRF, Resources.StopPumpRoutine_Monitor_CheckIfTheRfIsOn);

                this.CheckGasFlowStopped((int)RoutineStep.CheckGasFlow, Resources.StopPumpRoutine_Monitor_CheckIfTheGasStoppedFlowing); 

                // The step id is the ClosePumpValve2 enum value.
                this.CloseValve((int)RoutineStep.ClosePumpValve2, Resources.StopPumpRoutine_Monitor_ClosePumpValve, DeviceModel.ValveChamberPump, valveOpenCloseTimeout, Notify, Stop);

                this.End((int)RoutineStep.End, Resources.StopPumpRoutine_Monitor_StopPumpingCompleted, this.Notify, this.Stop);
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
    }
}
