/*
 * LeakCheckRoutine runs a chamber leak check as a chain of steps. It checks the door and the dry
 * pump, closes all valves, opens the pumping valve and the enabled gas valves, and pumps to the
 * base pressure. It then holds for the pump-down time, closes the pump valve, and waits the
 * leak-check time while sampling a start pressure. Finally it computes and stores a leak rate.
 * Start must run first: it reads the pressure limits from system configuration and parses the
 * caller's times, mode and gas-line flags into fields that Monitor and the step methods read.
 * AbortLeakCheck records an aborted result from the same fields.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using System;

    using Torrozo.Core.RT.Device;
    using Torrozo.Core.RT.DataCenter;
    using Torrozo.Core.RT.Device.Unit;
    using Torrozo.Core.RT.Event;
    using Torrozo.Core.RT.Log;
    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.SCCore;
    using Torrozo.Core.Util;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.RT.Module;
    using Torrozo.Hestia.RT.Properties;

    /// <summary>
    /// Description of LeakCheckRoutine.
    /// </summary>
    public class LeakCheckRoutine : CommonRoutine
    {
        /// <summary>
        /// Gas-line enable flags. Start fills indexes 0–4 and Monitor reads indexes 0–3.
        /// </summary>
        private bool[] _enableGasLine = new bool[ 10];
        /// <summary>
        /// Both times are held in seconds, converted from the minute values passed to Start.
        /// </summary>
        private int _leakCheckPumpDownTime;
        private int _leakCheckWaitTime;
        private LeakCheckMode _mode;
        /// <summary>
        /// The chamber pressure sampled when the leak-check wait begins. It is the start value for
        /// both the leak-rate calculation and the abort record.
        /// </summary>
        private double _beginPressure;
        private double _basePressure;
        private double _pumpTimeLimit;

        /// <summary>
        /// Divides the counter reading by 1000 and truncates it, so a reading of 12,500 gives 12.
        /// </summary>
        public int ElapseTime
        {
            get { return (int)(this.counter.GetElapseTime() / 1000.0); }
        }
        private enum RoutineStep
        {
            CheckDoor,
            CheckDryPump,
            CloseAllVavle,
            OpenPumpingValve,
            OpenGasFinalValve,
            CheckVAC,
            PumpDownDelay,
            ClosePumpValve,
            LeakCheckDelay,
            CalcLeakCheck,
            End
        }

        public LeakCheckRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Torrozo.Hestia.RT.Properties.Resources.LeakCheckRoutine_LeakCheckRoutine_LeakCheck;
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
        /// Expects at least eight arguments: pump-down minutes, wait minutes, a LeakCheckMode name,
        /// then five boolean gas-line flags. Reset and the delay-timer start happen before parsing,
        /// so they take effect even when parsing fails.
        /// </summary>
        public RoutineResult Start(params object[] objs)
        {
            this.Reset();

            this.UpdateSCValue();
            this.delayTimer.Start(0.0);
            
            this._basePressure = SC.GetSC<double>("System_PumpBasePressure").Value;
            this._pumpTimeLimit = SC.GetSC<double>("System_PumpTimeLimit").Value;

            try
            {
                // Minutes become seconds here, so "5" gives 300 and "2" gives 120.
                this._leakCheckPumpDownTime = Convert.ToInt32(objs[0].ToString()) * 60;
                this._leakCheckWaitTime = Convert.ToInt32(objs[1].ToString()) * 60;

                this._mode = (LeakCheckMode)Enum.Parse(typeof(LeakCheckMode), objs[2].ToString());
                for (int i = 0; i < 5; i++ )
                {
                    this._enableGasLine[i] = Convert.ToBoolean(objs[3 + i].ToString());
                }
            }
            catch (Exception ex)
            {
                // A missing argument, a non-integer time, an unknown mode name or a non-boolean
                // flag all end up here, and the routine fails before Monitor runs.
                LOG.Write(ex);
                return RoutineResult.Failed;
            }

            return RoutineResult.Running;
        }

        /// <summary>
        /// Steps are called in process order. A step that throws RoutineBreakException makes this
        /// return Running for the next poll, and one that throws RoutineFaildException makes it
        /// return Failed. Done is returned only when every call returns without throwing.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.CheckDoor((int)RoutineStep.CheckDoor, Resources.PumpDownRoutine_Monitor_CheckDoorStatus, this.Notify,
                    this.Stop);
                this.CheckDryPump((int)RoutineStep.CheckDryPump, Resources.PumpDownRoutine_Monitor_CheckPumpStatus,
                    this.Notify, this.Stop);
                this.CloseAllValve((int)RoutineStep.CloseAllVavle, Resources.PumpDownRoutine_Monitor_CloseAllTheValves,
                    10, this.Notify, this.Stop);
                this.OpenPumpingValve((int)RoutineStep.OpenPumpingValve,
                    Resources.PumpDownRoutine_Monitor_OpenPumpingValve, 10, this.Notify,
                    this.Stop);
                // Each disabled gas line passes null in its slot, so the array always has four
                // entries whatever is enabled.
                this.OpenValve((int)RoutineStep.OpenGasFinalValve, Resources.LeakCheckRoutine_Monitor_OpenGasFinalValve,
                    new[] { _enableGasLine[0] ? DeviceModel.ValveMfc1 : null, _enableGasLine[1] ? DeviceModel.ValveMfc2 : null,
                        _enableGasLine[2] ? DeviceModel.ValveMfc3 : null, _enableGasLine[3] ? DeviceModel.ValveMfc4 : null },
                    this.valveOpenCloseTimeout, this.Notify, this.Stop);
                this.CheckVAC((int)RoutineStep.CheckVAC,
                    string.Format(Resources.PumpDownRoutine_Monitor_WaitChamberPressureUntilBelow0, this._basePressure),
                    this._basePressure, (int)this._pumpTimeLimit, Notify, Stop);
                this.Delay((int)RoutineStep.PumpDownDelay,
                    string.Format(Resources.LeakCheckRoutine_Monitor_PumpDelay0Seconds, this._leakCheckPumpDownTime),
                    this._leakCheckPumpDownTime, Notify, Stop);
                this.ClosePumpValve((int)RoutineStep.ClosePumpValve, Resources.StopPumpRoutine_Monitor_ClosePumpValve,
                    this.valveOpenCloseTimeout, this.Notify, this.Stop);

                this.DelayLeakCheck((int)RoutineStep.LeakCheckDelay,
                    string.Format(Resources.LeakCheckRoutine_Monitor_LeakCheckDelay0Seconds, this._leakCheckWaitTime),
                    this._leakCheckWaitTime, Notify, Stop);
                this.CalcLeakCheck((int)RoutineStep.CalcLeakCheck,
                    Resources.LeakCheckRoutine_Monitor_CalculateLeakCheckRate, this._leakCheckWaitTime, Notify, Stop);
                this.End((int)RoutineStep.End, Resources.LeakCheckRoutine_Monitor_LeakCheckFinished, this.Notify,
                    this.Stop);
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
        /// Runs the delay through the base Delay helper, whose action notifies and samples the
        /// chamber pressure into _beginPressure. The time is given in milliseconds as time * 1000,
        /// so 120 s becomes 120,000. While the helper reports the step as Running, it throws a
        /// break so Monitor returns Running. Otherwise it returns and Monitor moves on.
        /// </summary>
        public void DelayLeakCheck(int id, string name, double time, Action<string> notify, Action<string> error)
        {
            var result = this.Delay<int>(id, () =>
            {
                notify(name);
                _beginPressure =  DeviceModel.PressureMeterChamber.Value;
                return true;
            }, time * 1000d);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Running)
                {
                    throw new RoutineBreakException();
                }
            }
        }

        /// <summary>
        /// Reads the end pressure, computes the rise per minute over the wait, saves a record and
        /// posts a summary message. The time argument is the wait in seconds.
        /// </summary>
        public void CalcLeakCheck(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            var result = this.Execute<int>(id, () =>
            {
                var endPressure = DeviceModel.PressureMeterChamber.Value;
                // With a 300 s wait, a begin pressure of 10 and an end pressure of 40, the rate is
                // (40 − 10) / 5.0 = 6 pressure units per minute.
                var leakRate = (endPressure - _beginPressure) / (time / 60.0);
                // The record stores whole minutes (time / 60 is integer division) and both
                // pressures truncated to int, always with status Pass. A begin pressure of 10.9 is
                // saved as 10.
                var saved = Singleton<LeakCheckResultManager>.Instance.AddLeakCheck(DateTime.Now, time / 60, (int)_beginPressure, (int)endPressure, leakRate, LeakCheckStatus.Pass.ToString(), _mode.ToString());
                EV.PostMessage("System", EventEnum.DefaultWarningEvent, 
                    string.Format(Resources.LeakCheckRoutine_CalcLeakCheck_LeakCheckTime0StartPressure1StopPressure2LeakTime3LeakRate4,
                        DateTime.Now.ToString("F"), _beginPressure, endPressure, time, leakRate));

                return saved;
            });
            if (result.Item1)
            {
                // the result could not be saved
                throw new RoutineFaildException();
            }
        }


        /// <summary>
        /// Writes an Abort record with a zero leak rate, the current pressure as the end value and
        /// the elapsed minutes from delayTimer. Any exception is logged instead of being thrown.
        /// </summary>
        public void AbortLeakCheck()
        {
            try
            {
                var endPressure = DeviceModel.PressureMeterChamber.Value;
                // The elapsed reading is cast to int and then divided by 1000 and by 60 with
                // integer division, so 150,000 gives 150 and then 2 minutes.
                Singleton<LeakCheckResultManager>.Instance.AddLeakCheck(DateTime.Now, (int)delayTimer.GetElapseTime()/1000/60, (int)_beginPressure, (int)endPressure, 0, LeakCheckStatus.Abort.ToString(), _mode.ToString()); 
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
    }
}
