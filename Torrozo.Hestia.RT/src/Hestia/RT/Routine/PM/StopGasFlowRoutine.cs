/*
 * StopGasFlowRoutine stops all gas delivery in a single step. It turns each of the four MFC valves
 * off and ramps each MFC to zero, skipping devices that are null, and then runs the end step.
 * Start resets the routine and refreshes configuration values before Monitor drives the steps.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using System;

    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.Log;
    using Torrozo.Core.RT.Device.Unit;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Properties;

    /// <summary>
    /// Description of StopGasFlowRoutine.
    /// </summary>
    public class StopGasFlowRoutine : CommonRoutine
    {
        private enum RoutineStep { StopGasFlow, End
        }

        public StopGasFlowRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Resources.StopGasFlowRoutine_StopGasFlowRoutine_StopGasFlow;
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

        public RoutineResult Monitor()
        {
            try
            {
                this.StopGasFlow((int)RoutineStep.StopGasFlow, Resources.StopGasFlowRoutine_Monitor_CloseValveAndStopMfc, this.Notify, this.Stop);
                this.End((int)RoutineStep.End, Resources.StopGasFlowRoutine_Monitor_StopGasFlowCompleted, this.Notify, this.Stop);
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
        /// Runs the shutdown through ExecuteAndWait, using an action that closes valves and zeroes
        /// MFCs, a completion check, and a 10000 timeout. The result tuple is then mapped to
        /// routine exceptions below.
        /// </summary>
        public void StopGasFlow(int id, string name, Action<string> notify, Action<string> error)
        {
            var stepResult = this.ExecuteAndWait<int>(id, () =>
            {
                notify(name);

                var valves = new IoValve[]{ DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4};
                var mfcs = new IoMfc[]{ DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4};
                string err = string.Empty;
                // Valves and MFCs are paired by index over four entries. Each null device is
                // skipped on its own, so a missing valve does not stop its MFC from being ramped
                // to zero.
                for (int i = 0; i < mfcs.Length; i++)
                {
                    if (valves[i] != null) valves[i].TurnValve(false, out err);
                    if (mfcs[i] != null) mfcs[i].Ramp(0.0, 0);
                }

                return true;
            }, () =>
            {
                // The completion check always returns true, so the step is treated as finished as
                // soon as the base helper evaluates it.
                return true;
            }, 10000);

            // When the helper reports the step as still active, Failed and Timeout both become a
            // routine failure. Any other status becomes a break, so Monitor returns Running and is
            // polled again.
            if (stepResult.Item1)
            {
                if (stepResult.Item2 == RoutineResult.Failed)
                {
                    throw new RoutineFaildException();
                }
                else if (stepResult.Item2 == RoutineResult.Timeout)
                {
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }
    }
}
