/*
 * VentRountine vents the chamber to atmosphere. It checks sensor communication, closes the chamber
 * pump valve and all other valves, then waits the configured vent delay. It then opens the vent
 * valve, runs the vent-to-precision step for the configured vent time, and closes the vent valve.
 * Start must run first to load both times from system configuration. Abort closes the vent valve
 * if the device exists.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using System;

    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.SCCore;
    using Torrozo.Core.RT.Log;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Properties;

    /// <summary>
    /// Description of VentRountine.
    /// </summary>
    public class VentRountine : CommonRoutine
    {
        private enum Routine
        {
            CheckPSW, ClosePumpValve1, ClosePumpValve2, CloseALLValve, OpenVentValve, VentToPrecision, VentDelay, CloseVentValve, End
        }

        /// <summary>
        /// _ventTime and _ventDelayTime are reloaded from System_VentTime and System_VentDelayTime
        /// on each Start.
        /// </summary>
        private double _ventTime;        
        private double _ventDelayTime;
        private double _ventTimeDelay = 2;

        public VentRountine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Resources.VentRountine_VentRountine_Vent;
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

        /// <summary>
        /// Resets the routine and reads the two vent times. Unlike the other routines, it does not
        /// call UpdateSCValue.
        /// </summary>
        public RoutineResult Start()
        {
            this.Reset();

            this._ventTime = SC.GetSC<double>("System_VentTime").Value;
            this._ventDelayTime = SC.GetSC<double>("System_VentDelayTime").Value;
            return RoutineResult.Running;
        }

        /// <summary>
        /// Step ids come from the enum values and do not follow the call order. For example,
        /// VentDelay has a larger id than OpenVentValve but is called before it.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.CheckPSWCommunaction((int)Routine.CheckPSW, Resources.VentRountine_Monitor_CheckSensor, this.Notify, this.Stop);

                this.CloseValve((int)Routine.ClosePumpValve2, Resources.VentRountine_Monitor_PumpingOpenValve, DeviceModel.ValveChamberPump, valveOpenCloseTimeout, this.Notify, this.Stop);

                this.CloseAllValve((int)Routine.CloseALLValve, Resources.VentRountine_Monitor_CloseAllTheValve, 10, this.Notify, this.Stop);

                // The vent delay is passed to Delay the same way the leak-check pump-down time is,
                // as a raw value.
                this.Delay((int)Routine.VentDelay, String.Format(Resources.VentRountine_Monitor_VentDelay0SecondsBeforeOpenVentValve, this._ventDelayTime),this._ventDelayTime, this.Notify, this.Stop);

                this.OpenValve((int)Routine.OpenVentValve, Resources.VentRountine_Monitor_VentValve, DeviceModel.ValveChamberVent, valveOpenCloseTimeout, this.Notify, this.Stop);
                this.VentToPrecision((int)Routine.VentToPrecision, String.Format(Resources.VentRountine_Monitor_Vent0Seconds, this._ventTime), this._ventTime, this.Notify, this.Stop);
                

                this.CloseValve((int)Routine.CloseVentValve, Resources.VentRountine_Monitor_VentValve, DeviceModel.ValveChamberVent, valveOpenCloseTimeout, this.Notify, this.Stop);

                this.End((int)Routine.End, Resources.VentRountine_Monitor_VentCompleted, this.Notify, this.Stop);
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
        /// If the vent valve device is null, the close is skipped and the abort still reports Done.
        /// A refused close is shown through Notify and reports Failed.
        /// </summary>
        public RoutineResult Abort()
        {
            base.Abort();
            string err = string.Empty;

            if (DeviceModel.ValveChamberVent != null && !DeviceModel.ValveChamberVent.TurnValve(false, out err))
            {
                this.Notify(err);
                return RoutineResult.Failed;
            }

            return RoutineResult.Done;
        }
    }
}
