/*
 * Starts gas flow through up to four mass flow controllers and waits until none of them reports
 * out of tolerance. Start copies the caller's set points into a six-slot array and refuses to run
 * unless the chamber pump valve is open. Monitor then runs FlowMfc followed by End. On failure or
 * timeout, FlowMfc closes all present valves and ramps the MFCs to zero. CheckStable is a separate
 * timed wait built on the same ExecuteAndWait pattern.
 */
using System;

using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.SCCore;
using Torrozo.Hestia.RT.Device;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.Event;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Routine.PM
{
    public class GasFlowRoutine : CommonRoutine
    {
        private enum RoutineStep
        {
            CheckPressure,
            FlowMfc,
            CheckStable,
            End
        }
        private double _pressureAlarmRange;
        private double _pressureAlarmTime;
        /// <summary>
        /// Slots 0 to 3 drive MFC 1 to 4 in FlowMfc, and slot 5 is checked there as a reject
        /// condition. The array is cleared on each Start.
        /// </summary>
        private double[] _mfcSetPoint = new double[6];
        public GasFlowRoutine(Hestia.Common.ModuleName moduleName, string routineName)
        {
            ModuleName = moduleName;
            RoutineName = routineName;
            RoutineDisplay = Torrozo.Hestia.RT.Properties.Resources.GasFlowRoutine_GasFlowRoutine_GasFlow;
            EnablePopupDialog = true;
        }

        public bool Initialize()
        {
            this.InitCommon();
            return true;
        }
        public void Terminate()
        {

        }

        public RoutineResult Start(params object[] objs)
        {
            base.Reset();
            UpdateSCValue();
            _pressureAlarmRange = SC.GetSC<double>("System_GasFlowPressureAlarmRange").Value;
            _pressureAlarmTime = SC.GetSC<double>("System_GasFlowPressureAlarmTime").Value;
            int index = 0;
            // Clearing first keeps slots the caller leaves out at 0, and a zero set point closes
            // that MFC's valve. For example, Start(50, 0, 20) flows only MFC 1 and MFC 3. More
            // than six arguments overflow the array and throw IndexOutOfRangeException out of
            // Start.
            Array.Clear(_mfcSetPoint, 0, _mfcSetPoint.Length);
            foreach (var obj in objs)
            {
                _mfcSetPoint[index++] = Convert.ToDouble(obj);
            }

            // Gas is started only against an open pump valve. Otherwise a warning is posted and
            // Faild is returned before Monitor runs any step.
            if (!DeviceModel.ValveChamberPump.Status)
            {
                EV.PostMessage("System", EventEnum.DefaultWarning,
                    string.Format(Resources.GasFlowRoutine_Start_PumpingValveNotOpenOpenPumpValveFirst));
                return RoutineResult.Faild;
            }

            return RoutineResult.Idle;
        }
        public RoutineResult Monitor()
        {
            try
            {
                //why not use step 0, start gasflow after pump down, before use step0, its not pass interlock after pump down
                FlowMfc((int)RoutineStep.FlowMfc, Resources.GasFlowRoutine_Monitor_OpenValveAndFlowMfc, _mfcSetPoint, 10, Notify, Stop);
                // FlowMfc throws while it is waiting or has failed, so End is reached only after
                // the MFC check passes.
                End((int)RoutineStep.End, Resources.GasFlowRoutine_Monitor_GasFlowCompleted, Notify, Stop);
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

        /// <summary>
        /// Runs one step through ExecuteAndWait with three inputs: a start action, a completion
        /// check, and a limit of time seconds converted to milliseconds. When the first item of the
        /// result is false, the method returns and Monitor goes on to the next call. Otherwise the
        /// second item picks the outcome: Faild and Timeout throw RoutineFaildException, and
        /// anything else throws RoutineBreakException.
        /// </summary>
        public void FlowMfc(int id, string name, double[] mfcValues, int time, Action<string> notify, Action<string> error)
        {
            var ret = ExecuteAndWait(id,
            () =>
            {
                notify(name);
                string reason = string.Empty;
                var valves = new[] { DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4 };
                var mfcs = new[] { DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 };

                // A positive value in slot 5 fails the step before any valve is touched.
                if (mfcValues.Length >= 5 && mfcValues[5] > 0)
                {
                    error(reason);
                    return false;
                }

                // Index i pairs ValveMfc(i+1) with MfcGas(i+1). A null MFC is skipped together
                // with its valve, but a null valve alone still lets its MFC ramp.
                for (int i = 0; i < mfcs.Length; i++)
                {
                    if (mfcs[i] == null)
                        continue;

                    // A positive set point opens the valve and any other value closes it. The
                    // first refusal stops the loop, and valves already switched stay as they are.
                    if (valves[i] != null && !valves[i].TurnValve(mfcValues[i] > 0, out reason))
                    {
                        error(reason);
                        return false;
                    }

                    if (mfcValues[i] > 0)
                    {
                        mfcs[i]?.Ramp(mfcValues[i]);
                    }
                }


                return true;
            },
            () =>
            {
                // The step completes once no present MFC reports IsOutOfTolerance.
                var mfcs = new[] { DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 };
                foreach (var mfc in mfcs)
                {
                    if (mfc != null && mfc.IsOutOfTolerance)
                        return false;
                }
                return true;
            }, time * 1000);

            if (ret.Item1)
            {
                // Failure and timeout share the same cleanup, so no line is left open or ramping
                // after the step stops. Only timeout adds its own message, which gives the limit
                // in seconds.
                if (ret.Item2 == RoutineResult.Faild)
                {
                    var valves = new[] { DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4 };
                    var mfcs = new[] { DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 };
                    string reason = string.Empty;
                    for (int i = 0; i < mfcs.Length; i++)
                    {
                        if (valves[i] != null) valves[i].TurnValve(false, out reason);
                        if (mfcs[i] != null) mfcs[i].Ramp(0);
                    }

                    throw new RoutineFaildException();
                }
                else if (ret.Item2 == RoutineResult.Timeout)
                {

                    var valves = new[] { DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3, DeviceModel.ValveMfc4 };
                    var mfcs = new[] { DeviceModel.MfcGas1, DeviceModel.MfcGas2, DeviceModel.MfcGas3, DeviceModel.MfcGas4 };
                    string reason = string.Empty;
                    for (int i = 0; i < mfcs.Length; i++)
                    {
                        if (valves[i] != null) valves[i].TurnValve(false, out reason);
                        if (mfcs[i] != null) mfcs[i].Ramp(0);
                    }

                    error(string.Format(Resources.GasFlowRoutine_FlowMfc_MFCNotFlowNoramllyIn0Senconds,time));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        /// <summary>
        /// Starts delayTimer and completes once GetElapseTime()/1000 exceeds 10. It fails with a
        /// message if alarmTime*1000 passes first. Results are handled as in FlowMfc, but without
        /// any valve cleanup.
        /// </summary>
        public void CheckStable(int id, string name, int alarmTime, Action<string> notify, Action<string> error)
        {
            var ret = ExecuteAndWait(id,
            () =>
            {
                notify(name);
                delayTimer.Start(0);
                return true;
            },
            () =>
            {
                return delayTimer.GetElapseTime() / 1000 > 10;
            }, alarmTime * 1000);

            if (ret.Item1)
            {
                if (ret.Item2 == RoutineResult.Faild)
                {
                    throw new RoutineFaildException();
                }
                else if (ret.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format(Resources.GasFlowRoutine_CheckStable_GasFlowPressureNotStableIn0Seconds, alarmTime));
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
