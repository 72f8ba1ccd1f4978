/*
 * RfPowerRoutine switches RF power on for a set time or until an end condition is met. Start
 * refuses to run unless the chamber pump valve is open and gas is flowing. It then parses the
 * caller's end condition and setpoints and writes the electrode critical temperature into system
 * configuration. Monitor runs a single RF power-on step, which uses alarm range and alarm time
 * from configuration, followed by the end step. AbortRf turns RF off, logging failures instead of
 * throwing.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using System;

    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.SCCore;
    using Torrozo.Core.RT.Device.Unit;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Platform;
    using Torrozo.Hestia.Common;
    using Torrozo.Core.RT.OperationCenter;
    using Torrozo.Hestia.RT.Properties;
    using Torrozo.Core.RT.Event;
    using Torrozo.Core.Util;
    using Torrozo.Core.RT.Log;

    /// <summary>
    /// Description of RfPowerRoutine.
    /// </summary>
    public class RfPowerRoutine : CommonRoutine
    {
        private double _rfAlarmRange;
        private double _rfAlarmTime;
        private EndByCondition _endBy;
        private double _rfPowerOnTime;
        private double _electrodeTemperature;

        /// <summary>
        /// True only when the end condition parsed in Start is ElectrodeTemperature.
        /// </summary>
        public bool IsHeatUpMode
        {
            get
            {
                return _endBy == EndByCondition.ElectrodeTemperature;
            }
        }

        private enum RoutineStep
        {
            RFPowerOn,
            End,
        }

        public RfPowerRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = routineName;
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
        /// Checks the preconditions before calling Reset, so a refused start leaves the previous
        /// routine state untouched. The objs array is read as: end condition name, RF power-on
        /// time, electrode temperature, and electrode critical temperature.
        /// </summary>
        public RoutineResult Start(params object[] objs)
        {
            if (!DeviceModel.ValveChamberPump.Status)
            {
                EV.PostMessage("System", EventEnum.DefaultWarningEvent,
                    string.Format(Resources.GasFlowRoutine_Start_PumpingValveNotOpenOpenPumpValveFirst));
                return RoutineResult.Failed;
            }

            bool ready = true;

            if (ready)
            {
                var ios = new IoValve[] { DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4};

                // At least one of the four gas valves must exist and report an open status.
                if (!Array.Exists(ios, v => v!=null && v.Status)) ready = false;

                var mfcs = new IoMfc[]{ DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 };
              
                // At least one of the four MFCs must exist and read a feedback above 0.1.
                // Feedbacks of 0.05 on every MFC would fail this check.
                if (!Array.Exists(mfcs, m => m != null && m.FeedBack > 0.1)) ready = false;

            }

            if (!ready)
            {
                EV.PostMessage("System", EventEnum.DefaultWarningEvent,
                    string.Format("No gas flowing for RF power on"));
                return RoutineResult.Failed;
            }

            this.Reset();

            this.UpdateSCValue();

            try
            {
                // A missing argument, an unknown condition name or a non-numeric setpoint falls
                // into the catch below. The warning message then carries the exception text.
                _endBy = (EndByCondition)Enum.Parse(typeof(EndByCondition), objs[0].ToString());
                _rfPowerOnTime = Convert.ToDouble(objs[1]);
                _electrodeTemperature = Convert.ToDouble(objs[2]);
                // This writes into shared configuration as soon as parsing reaches it, before the
                // routine has produced a Running result.
                SC.SetItemValue("CoolingConfig_ElectrodeCriticalTemperatureManualProcess",
                    Convert.ToDouble(objs[3]));
            }
            catch (Exception ex)
            {
                EV.PostMessage("System", EventEnum.DefaultWarningEvent, string.Format("Setpoint not valid \r\n") + ex.Message);
                return RoutineResult.Failed;
            }


            // The alarm settings are read after parsing, so each Start picks up the current
            // configured values.
            _rfAlarmRange = SC.GetValue<double>("System_RfPowerAlarmRange");
            _rfAlarmTime = SC.GetValue<double>("System_RfPowerAlarmTime");

            return RoutineResult.Running;
        }

        /// <summary>
        /// The power-on time is truncated to int and the alarm values are narrowed to float for the
        /// step call. A time of 30.9 becomes 30.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.RFPowerOn((int)RoutineStep.RFPowerOn, Resources.RfPowerRoutine_Monitor_RFPowerOn, (int)_rfPowerOnTime, (float)_rfAlarmRange, (float)_rfAlarmTime, this.Notify, this.Stop);

                this.End((int)RoutineStep.End, Resources.RfPowerRoutine_Monitor_RfPowerCompleted, this.Notify, this.Stop);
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
        /// Turns RF power off. A refused command is logged with the device's error text, and any
        /// exception is logged and swallowed, so callers never see a failure from here.
        /// </summary>
        public void AbortRf()
        {
            try
            {
                string err = string.Empty;
                if (!DeviceModel.Rf.SetPowerOnOff(false, out err))
                {
                    LOG.Error(err + Resources.RfPowerRoutine_AbortRf_StopRFError);
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
    }
}
