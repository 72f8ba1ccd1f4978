/*
 * Supplies a routine base class whose public methods each run one step of a sequence on the
 * chamber hardware held in DeviceModel. Most steps hand the inherited ExecuteAndWait, Check,
 * Delay, Execute or Loop primitive a start action and, where needed, a completion condition with a
 * limit in milliseconds. They then turn the returned tuple into one of two exceptions:
 * RoutineFaildException for Error or Timeout, RoutineBreakException for most other results.
 * Notify, Warning and Stop post events tagged with ModuleName and RoutineDisplay. Stop and Abort
 * both go through StopRamp, which turns RF off, ramps the gas flow controllers to zero and closes
 * the pumping-path valves. InitCommon has to run before UpdateSCValue, because the latter reads
 * the three configuration items the former fills in.
 */
using System;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Routine;
using Torrozo.Hestia.Common;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Routine
{
    /// <summary>
    /// Every step helper forwards its id unchanged to the inherited primitive. When the returned
    /// tuple's first item is true, the helper decides from the second item which exception, if any,
    /// is thrown out of the calling routine.
    /// </summary>
    public class CommonRoutine : SeqenecRoutine
    {
        /// <summary>
        /// 打开弹窗提示
        /// </summary>
        protected bool EnablePopupDialog { get; set; }

        /// <summary>
        /// 模块名称
        /// </summary>
        protected ModuleName ModuleName { get; set; }

        /// <summary>
        /// 例程名称
        /// </summary>
        protected string RoutineName { get; set; }

        /// <summary>
        /// 例程名称显示
        /// </summary>
        protected string RoutineDisplay { get; set; }
        /// <summary>
        /// Stays null until InitCommon runs. UpdateSCValue dereferences it without a check, so
        /// InitCommon must come first.
        /// </summary>
        protected SCItem<int> scOpenGasVavleTimeout = null;
        /// <summary>
        /// Cached copy of the item above. It is 1 until InitCommon overwrites it with the
        /// configured value.
        /// </summary>
        protected int dOpenGasVavleTimeout = 1;

        /// <summary>
        /// Filled by InitCommon from the close-gas-valve time limit key. It is null before that
        /// call.
        /// </summary>
        protected SCItem<int> scCloseGasVavleTimeout = null;
        /// <summary>
        /// Cached close-gas-valve limit. It is 2 until InitCommon or UpdateSCValue copies in the
        /// configured value.
        /// </summary>
        protected int dCloseGasVavleTimeout = 2;

        /// <summary>
        /// Filled by InitCommon from the slit valve time limit key. UpdateSCValue re-reads its
        /// Value.
        /// </summary>
        protected SCItem<int> scOpenCloseSlitVavleTimeout = null;
        /// <summary>
        /// Cached slit valve limit. It defaults to 2 and is replaced by the configured value in
        /// InitCommon.
        /// </summary>
        protected int valveOpenCloseTimeout = 2;

        /// <summary>
        /// The expression body builds a new array from the current DeviceModel fields on every
        /// access, so a replaced device is seen at once. Any entry can be null, which is why each
        /// loop over this array skips null entries. It feeds CloseAllValve and StopRamp.
        /// </summary>
        private IoValve[] _valvesForPumping => new IoValve[]
        {
            DeviceModel.ValveChamberPurge,
            DeviceModel.ValveChamberVent,
            DeviceModel.ValveMfc1,
            DeviceModel.ValveMfc2,
            DeviceModel.ValveMfc3,
            DeviceModel.ValveMfc4,
        };

        /// <summary>
        /// New routines start with pop-up dialogs off. End and Stop post a pop-up only when a
        /// derived routine has set EnablePopupDialog to true.
        /// </summary>
        public CommonRoutine()
        {
            EnablePopupDialog = false;
        }

        /// <summary>
        /// Reads the three time-limit items by key and caches their current values in the int
        /// fields. It returns true after the last read, with no other outcome.
        /// </summary>
        public bool InitCommon()
        {
           this.scOpenGasVavleTimeout = SC.GetSC<int>("System_TimeLimitOfOpenGasVavle");
            this.dOpenGasVavleTimeout = this.scOpenGasVavleTimeout.Value;
            this.scCloseGasVavleTimeout = SC.GetSC<int>("System_TimeLimitOfCloseGasValve");
            this.dCloseGasVavleTimeout = this.scCloseGasVavleTimeout.Value;
            this.scOpenCloseSlitVavleTimeout = SC.GetSC<int>("System_TimeLimitForOpenCloseSlitVavle");
            this.valveOpenCloseTimeout = this.scOpenCloseSlitVavleTimeout.Value;
            return true;
        }

        /// <summary>
        /// Refreshes the cached ints from the items kept by InitCommon, so values changed in
        /// configuration take effect without fetching the items again.
        /// </summary>
        protected void UpdateSCValue()
        {
            this.dOpenGasVavleTimeout = this.scOpenGasVavleTimeout.Value;
            this.dCloseGasVavleTimeout = this.scCloseGasVavleTimeout.Value;
            this.valveOpenCloseTimeout = this.scOpenCloseSlitVavleTimeout.Value;
        }

        /// <summary>
        /// 循环
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="count"></param>
        /// <param name="notify"></param>
        /// <param name="error"></param>
        public void Loop(int id, string name, int count, Action<string> notify, Action<string> error)
        {
            // The start action only posts a progress line with a one-based pass number. For
            // example, name "Purge" with LoopCounter 0 posts "Purge, Loop 1".
            var result = Loop(id, () =>
            {
                notify(string.Format("{0}, Loop {1}", name, LoopCounter + 1));
                return true;
            }, count);
            // Only an Error result throws here. Any other result returns normally, so unlike most
            // helpers in this class Loop never throws RoutineBreakException.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
            }
        }

        /// <summary>
        /// 循环结束
        /// </summary>
        /// <param name="id"></param>
        /// <param name="notify"></param>
        /// <param name="error"></param>
        public void EndLoop(int id, Action<string> notify, Action<string> error)
        {
            // The end action has nothing to do, so it returns true right away and leaves the loop
            // decision to the inherited EndLoop.
            var result = EndLoop(id, () =>
            {
                return true;
            });
            // Once the tuple's first item is true, this always throws: Error becomes a failure,
            // and every other result becomes a break.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckDoor(int id, string name, Action<string> notify, Action<string> error)
        {
            // The condition posts the step name and passes, so this helper throws only when the
            // inherited Check itself reports Error.
            var result = Check(id, () =>
                {
                    notify(name);
                    return true;
                });
            // Non-error results return without throwing, so no RoutineBreakException comes from
            // this helper.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
            }
        }


        /// <summary>
        /// Fails the step unless the main pump is running with neither an error nor a warning. The
        /// error callback receives a reason before the condition returns false.
        /// </summary>
        public void CheckDryPump(int id, string name, Action<string> notify, Action<string> error)
        {
            var result = Check(id, () =>
            {

                notify(name);

                // The states are tested in a fixed order and only the first match is reported. For
                // example, a pump that has both an error and a warning reports only "pump is in
                // error state".
                if (DeviceModel.MainPump.HasError)
                {
                    error("pump is in error state");
                    return false;
                }
                else if (DeviceModel.MainPump.HasWarning)
                {
                    error("pump is in warning state");
                    return false;
                }
                else if (DeviceModel.MainPump.IsRunning == false)
                {
                    error("pump not running");
                    return false;
                }

                return true;
            });

            // When the check passes, the helper returns without throwing. Only an Error result
            // ends the routine with a failure.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
            }
        }


        public void CheckPSWCommunaction(int id, string name, Action<string> notify, Action<string> error)
        {
            // The condition only posts the name and returns true. The communication-loss message
            // is sent only when the inherited Check returns Error.
            var result = Check(id, () =>
            {
                notify(name);
                return true;
            });
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    error("Pressure Switch Lost Communcation");
                    throw new RoutineFaildException();
                }
            }
        }

        /// <summary>
        /// Closes every valve in the pumping path and waits up to time seconds until none of them
        /// reports open. For example, time 5 gives a 5000 ms limit.
        /// </summary>
        public void CloseAllValve(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            var result = ExecuteAndWait(id, () =>
                {
                    notify(name);
                    string reason;
                    // A refused close is reported, but the loop continues and the action still
                    // returns true. The remaining valves are tried and the wait begins anyway.
                    foreach (var valve in _valvesForPumping)
                    {
                        if (valve == null)
                            continue;
                        if (!valve.TurnValve(false, out reason))
                        {
                            error(string.Format(Resources.CommonRoutine_CloseAllValve_CanNotCloseValve01, valve.Name, reason));
                        }
                    }

                    return true;
                }, () =>
                    {
                        // Done only when no non-null valve has Status true. If all entries are
                        // null, the condition passes at once.
                        foreach (var valve in _valvesForPumping)
                        {
                            if (valve == null)
                                continue;
                            if (valve.Status == true)
                                return false;
                        }
                        return true;
                    }, time * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // On timeout, each valve still open is named with the limit in seconds before
                    // the failure is thrown, so the log shows exactly which ones stuck.
                    foreach (var valve in _valvesForPumping)
                    {
                        if (valve == null)
                            continue;
                        if (valve.Status == true)
                        {
                            error(string.Format(Resources.CommonRoutine_CloseAllValve_CanNotCloseValve0In1S, valve.Name, time));
                        }
                    }

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        /// <summary>
        /// Ramps all four gas flow controllers to zero and waits up to time seconds for their
        /// feedback to fall.
        /// </summary>
        public void StopAllGasFlow(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                IoMfc[] Mfcs = new IoMfc[]
                {
                    Hestia.RT.Device.DeviceModel.MfcGas1,
                    Hestia.RT.Device.DeviceModel.MfcGas2,
                    Hestia.RT.Device.DeviceModel.MfcGas3,
                    Hestia.RT.Device.DeviceModel.MfcGas4
                };
                // Null controllers are skipped. Ramp(0, 0) is sent to each present one without
                // checking a return value.
                for (int i = 0; i < Mfcs.Length; i++)
                {
                    if (Mfcs[i] == null)
                        continue;
                    Mfcs[i].Ramp(0, 0);
                }

                return true;
            }, () =>
                {
                    // The condition builds its own array from DeviceModel, so it checks whatever
                    // controllers are current at each evaluation.
                    IoMfc[] Mfcs = new IoMfc[]
                {
                    Hestia.RT.Device.DeviceModel.MfcGas1,
                    Hestia.RT.Device.DeviceModel.MfcGas2,
                    Hestia.RT.Device.DeviceModel.MfcGas3,
                    Hestia.RT.Device.DeviceModel.MfcGas4
                };
                    for (int i = 0; i < Mfcs.Length; i++)
                    {
                        if (Mfcs[i] == null)
                            continue;
                        // Any feedback above 1.0 counts as still flowing. For example, readings
                        // 0.4, 0.9 and 1.2 keep waiting because of the 1.2. Readings of exactly
                        // 1.0 count as stopped.
                        if (Mfcs[i].FeedBack > 1.0)
                            return false;
                    }

                    return true;
                }, time * 1000);
            if (result.Item1)
            {
                // Error and Timeout both fail with no message of their own. Every other result
                // with the first item true throws a break.
                if (result.Item2 == RoutineResult.Error || result.Item2 == RoutineResult.Timeout)
                {
                    throw new RoutineFaildException();
                }
                throw new RoutineBreakException();
            }
        }

        public void CloseLid(int id, int timeout)
        {
            // Asks the chamber lid to close, then waits up to timeout seconds for its status to
            // read Close.
            var result = ExecuteAndWait(id, () =>
                {
                    Notify("Close Lid");
                    string reason = string.Empty;
                    // A refused request calls Stop, which shuts RF, gas and pumping valves and
                    // posts the stop event, before returning false.
                    if (!DeviceModel.ChamberLid.SetLid(false, out reason))
                    {
                        Stop("can not close chamber lid, " + reason);
                        return false;
                    }

                    return true;
                }, () =>
                    {
                        return DeviceModel.ChamberLid.Status == LidBuddyFanuc.EDeviceOpenCloseStatus.Close;
                    }, timeout * 1000);

            // On Timeout, Stop is called with the limit in seconds, so the hardware shutdown and
            // stop event happen before the failure is thrown.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    Stop(string.Format("can not close lid in {0} seconds", timeout));

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void OpenLid(int id, int timeout)
        {
            // Mirror of CloseLid. It requests the lid to open and waits for the Open status, with
            // the same Stop handling on refusal and on timeout.
            var result = ExecuteAndWait(id, () =>
            {
                Notify("Open Lid");
                string reason = string.Empty;
                if (!DeviceModel.ChamberLid.SetLid(true, out reason))
                {
                    Stop("can not open chamber lid, " + reason);
                    return false;
                }

                return true;
            }, () =>
            {
                return DeviceModel.ChamberLid.Status == LidBuddyFanuc.EDeviceOpenCloseStatus.Open;
            }, timeout * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    Stop(string.Format("can not open lid in {0} seconds", timeout));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void OpenPumpingValve(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            // Opens the chamber pumping valve and waits up to time seconds for it to report open.
            // If the valve is absent, the start action skips the request and returns true.
            var result = ExecuteAndWait(id, () =>
            {
                    notify(name);
                    string reason = string.Empty;
                    if (DeviceModel.ValveChamberPump != null)
                    {
                        // A refused open sends the valve's reason through the error callback and
                        // makes the start action return false.
                        if (!DeviceModel.ValveChamberPump.TurnValve(true, out reason))
                        {
                            error("can not open chamber pumping valve, " + reason);
                            return false;
                        }
                    }

                    return true;
                }, () =>
                    {
                        if(DeviceModel.ValveChamberPump.Status == true)
                        {
                            return true;
                        }


                        return false;
                    }, time * 1000);
                // On Timeout, a message is sent only if the valve still reports closed at that
                // moment, and the failure is thrown either way.
                if (result.Item1)
                {
                    if (result.Item2 == RoutineResult.Error)
                    {
                        throw new RoutineFaildException();
                    }
                    else if (result.Item2 == RoutineResult.Timeout)
                    {
                        if (DeviceModel.ValveChamberPump.Status == false)
                        {
                            error("can not set chamber pumping open valve to open");
                        }

                        throw new RoutineFaildException();
                    }
                    else
                    {
                        throw new RoutineBreakException();
                    }
                }
        }

        public void OpenValve(int id, string name, IoValve valve, int time, Action<string> notify, Action<string> error)
        {
            // Opens one valve and waits for it to report open. A null valve is treated as already
            // open, so the step passes without any request.
            var result = ExecuteAndWait(id, () =>
            {
                    notify(string.Format(Resources.CommonRoutine_OpenValve_Open0, name));
                    string reason = string.Empty;
                    if (valve != null)
                    {
                        // A refusal returns false silently here. The "can not be open" message is
                        // sent from the Error branch below instead.
                        if (!valve.TurnValve(true, out reason))
                        {
                            return false;
                        }
                    }

                    return true;
                }, () =>
                    {
                        return valve == null || (valve != null && valve.Status == true);
                    }, time * 1000);
            // Error and Timeout both send the same "can not be open" message for the step name and
            // then fail.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    error(string.Format(Resources.CommonRoutine_OpenValve_0CanNotBeOpen, name));
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format(Resources.CommonRoutine_OpenValve_0CanNotBeOpen, name));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void ClosePumpValve(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            // Closes the chamber pumping valve and waits for it to stop reporting open. A missing
            // valve counts as closed in both the start action and the condition.
            var result = ExecuteAndWait(id, () =>
                {
                    notify(name);
                    string reason = string.Empty;
                    if (DeviceModel.ValveChamberPump != null)
                    {
                        if (!DeviceModel.ValveChamberPump.TurnValve(false, out reason))
                        {
                            return false;
                        }

                        return true;
                    }
                    return true;
                },
                    () =>
                    {
                        if (DeviceModel.ValveChamberPump != null && DeviceModel.ValveChamberPump.Status == true)
                            return false;
                        return true;
                    }, time * 1000);

            // Each failure kind gets its own text. The timeout text includes the limit in seconds.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    error(string.Format("pump valve can not be closed"));
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format("pump valve can not be closed in {0} seconds", time));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CloseValve(int id, string name, IoValve valve, int time, Action<string> notify, Action<string> error)
        {
            // Single-valve close, mirroring the single-valve OpenValve. A null valve counts as
            // already closed.
            var result = ExecuteAndWait(id, () =>
            {
                    notify(string.Format(Resources.CommonRoutine_CloseValve_Close0, name));
                    string reason = string.Empty;
                    if (valve != null)
                    {
                        if (!valve.TurnValve(false, out reason))
                        {
                            return false;
                        }
                    }

                    return true;
                }, () =>
                    {
                        // The step is done as soon as the valve reports Status false, or when
                        // there is no valve at all.
                        return valve == null || valve.Status == false;
                    }, time * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    error(string.Format(Resources.CommonRoutine_CloseValve_0CanNotBeClose, name));
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format(Resources.CommonRoutine_CloseValve_0CanNotBeClose, name));

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void OpenValve(int id, string name, IoValve[] valves, int time, Action<string> notify, Action<string> error)
        {
            // Opens a list of valves in order and stops at the first refusal. That valve is
            // reported, and later valves in the array get no request.
            var result = ExecuteAndWait(id, () =>
                {
                    notify(string.Format(Resources.CommonRoutine_OpenValve_Open0, name));
                    string reason = string.Empty;
                    foreach (var valve in valves)
                    {
                        if (valve == null)
                            continue;
                        if (!valve.TurnValve(true, out reason))
                        {
                            error(string.Format(Resources.CommonRoutine_OpenValve_0CanNotBeOpen, valve.Name));
                            return false;
                        }
                    }

                    return true;
                }, () =>
                    {
                        // Done only when every non-null valve reports open. An empty array, or one
                        // holding only nulls, passes on the first evaluation.
                        foreach (var valve in valves)
                        {
                            if (valve == null)
                                continue;
                            if (valve.Status == false)
                                return false;
                        }
                        return true;
                    }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // On timeout, every valve still closed is named, not just the first one,
                    // before the failure is thrown.
                    foreach (var valve in valves)
                    {
                        if (valve == null)
                            continue;
                        if (valve.Status == false)
                        {
                            error(string.Format(Resources.CommonRoutine_OpenValve_0CanNotBeOpen, valve.Name));
                        }
                    }

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CloseValve(int id, string name, IoValve[] valves, int time, Action<string> notify, Action<string> error)
        {
            // Closes a list of valves in order and stops at the first refusal, which is reported
            // by valve name. The remaining valves are not requested.
            var result = ExecuteAndWait(id, () =>
                {
                    notify(string.Format(Resources.CommonRoutine_CloseValve_Close0, name));
                    string reason = string.Empty;
                    foreach (var valve in valves)
                    {
                        if (valve == null)
                            continue;
                        if (!valve.TurnValve(false, out reason))
                        {
                            error(string.Format(Resources.CommonRoutine_CloseValve_0CanNotBeClose, valve.Name));
                            return false;
                        }
                    }

                    return true;
                }, () =>
                    {
                        // Waits until no non-null valve reports open. An empty or all-null array
                        // passes immediately.
                        foreach (var valve in valves)
                        {
                            if (valve == null)
                                continue;
                            if (valve.Status == true)
                                return false;
                        }
                        return true;
                    }, time * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // On timeout, each valve that still reports open is named before the failure.
                    foreach (var valve in valves)
                    {
                        if (valve == null)
                            continue;
                        if (valve.Status == true)
                        {
                            error(string.Format(Resources.CommonRoutine_CloseValve_0CanNotBeClose, valve.Name));
                        }
                    }

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void OpenMFC(int id, string name, IoMfc[] valves, int time, Action<string> notify, Action<string> error)
        {
            var result = ExecuteAndWait(id, () =>
                {
                    notify(string.Format("Open {0}", name));
                    string reason = string.Empty;
                    foreach (var valve in valves)
                    {
                        error(string.Format("{0} Can Not Be Open", valve.Name));
                        return false;
                    }

                    return true;
                }, () =>
                    {
                        foreach (var valve in valves)
                        {
                            return false;
                        }
                        return true;
                    }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    foreach (var valve in valves)
                    {
                        error(string.Format("{0} Can Not Be Open", valve.Name));
                    }

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

      

        public void StopHeater(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            var result = ExecuteAndWait(id, () =>
            {
                notify(string.Format("Close {0}", name));

                string reason = string.Empty;

                return true;
            }, () =>
            {
                return true;
            }, time * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format("Heater Not Stop"));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckTemper(int id, string name, double target, int time, Action<string> notify, Action<string> error)
        {
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                return true;
            }, () =>
            {
                return true;
            }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format("Cooling Time out"));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckATM(int id, string name, int time, Action<string> notify, Action<string> error)
        {
            // Waits up to time seconds for the chamber pressure reading to reach the fixed
            // threshold 7.5 × 10^5, that is 750000, in the meter's own units.
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                return true;
            }, () =>
            {
                // The comparison is inclusive. A reading equal to the threshold ends the wait.
                return DeviceModel.PressureMeterChamber.Value>= 7.5 * 1e5;
            }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    error(string.Format("Vent Time out"));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckVAC(int id, string name, double target, int time, Action<string> notify, Action<string> error)
        {
            // Waits up to time seconds for the chamber pressure to drop below target. The progress
            // text is posted once the condition is met.
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                return true;
            }, () => 
             {
                 // The comparison is strict. With target 100, a reading of 99.5 completes the
                 // step, but 100 keeps waiting.
                 if (DeviceModel.PressureMeterChamber.Value < target)
                 {
                     notify(string.Format(Resources.CommonRoutine_CheckVAC_PumpBelow0, target ));
                     return true;
                 }

                 return false;
             }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // The timeout is reported through Warning, which posts a DefaultWarning event,
                    // rather than through the error callback. The target and the limit in seconds
                    // are given.
                    Warning(string.Format("Can not pump to base pressure {0} in pump down limit time {1} senconds", target, time));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckCondition(int id, string name, ref bool result, Action<string> notify, Action<string> error, Func<bool> func)
        {
            // Evaluates an arbitrary predicate once through the inherited Check. It posts the name
            // before each call of func.
            var checkResult = Check(id, () =>
            {
                notify(name);
                return func();
            });
            // Never throws. On Error the ref flag becomes false, and on any other result it
            // becomes true. When the first item is false, the flag keeps whatever value the caller
            // passed in.
            if (checkResult.Item1)
            {
                if (checkResult.Item2 == RoutineResult.Error)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }

        public void End(int id)
        {
            // Posts the finish message, the routine-finish event and an optional pop-up. The
            // Execute result is not inspected, so this step never throws.
            var result = Execute(id, () =>
            {
                // The timer value is treated as milliseconds and converted to minutes. For
                // example, 150000 ms becomes 2.5, and "0.0" formatting prints it as 2.5.
                var elapseTime = counter.GetElapseTime() / 1000.0 / 60.0;
                string finish = string.Format(Resources.CommonRoutine_End_0FinishedIn1Minitues, RoutineDisplay, elapseTime.ToString("0.0") );
                Notify(finish);

                // The finish event carries the module id, its localized name and the routine
                // display name, in that order.
                EV.PostMessage(ModuleName.ToString(), EventEnum.ModuleRoutineFinish, ModuleNameLocalizer.Display(ModuleName), RoutineDisplay);

                if (EnablePopupDialog)
                    EV.PostPopDialogMessage(EventLevel.Information, RoutineDisplay,
                        string.Format("{0} {1}", ModuleNameLocalizer.Display(ModuleName), finish));

                return true;
            });
        }
        /// <summary>
        /// 结束步骤
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="notify"></param>
        /// <param name="error"></param>
        public void End(int id, string name, Action<string> notify, Action<string> error)
        {
            // Same as End(int) except the finish text goes through the supplied notify callback
            // instead of the Notify method.
            var result = Execute(id, () =>
            {
                var elapseTime = counter.GetElapseTime() / 1000.0 / 60.0;
                string finish = string.Format(Resources.CommonRoutine_End_0FinishedIn1Minitues,
                    RoutineDisplay, elapseTime.ToString("0.0"));
                notify(finish);

                EV.PostMessage(ModuleName.ToString(), EventEnum.ModuleRoutineFinish, ModuleNameLocalizer.Display(ModuleName), RoutineDisplay);

                if (EnablePopupDialog)
                    EV.PostPopDialogMessage(EventLevel.Information, RoutineDisplay,
                        string.Format("{0} {1}", ModuleNameLocalizer.Display(ModuleName), finish));
                return true;
            });
        }

        /// <summary>
        /// 延时
        /// </summary>
        /// <param name="id"></param>
        /// <param name="time"></param>
        public void Delay(int id, double time)
        {
            // Waits time seconds through the inherited Delay. Fractional seconds are allowed, so
            // 0.5 becomes 500 ms.
            var result = Delay(id, () =>
            {
                Notify(string.Format(Resources.CommonRoutine_Delay_Delaying0Seconds, time));
                return true;
            }, time * 1000);
            // Only a Running result throws a break. Once the delay reports any other result, the
            // helper returns and the routine carries on.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Running)
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void Delay(int id, double time, string information)
        {
            // Same as Delay(int, double), but the progress text also carries the caller's
            // information string.
            var result = Delay(id, () =>
            {
                Notify(string.Format(Resources.CommonRoutine_Delay_Delaying0Seconds1, time, information));
                return true;
            }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Running)
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void Delay(int id, string name, double time, Action<string> notify, Action<string> error)
        {
            // Same delay behaviour, but the progress line is the step name sent through the
            // caller's notify callback.
            var result = Delay(id, () =>
            {
                notify(name);
                return true;
            }, time * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Running)
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void WaitDI(int id, string name, DIAccessor di, bool value, int time, Action<string> notify, Action<string> error)
        {
            // Waits up to time seconds for the digital input to read the expected value.
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                return true;
            }, () =>
            {
                return di.Value == value;
            }, time * 1000);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // The timeout message includes the step name and the limit in seconds.
                    error(string.Format("{0}超时失败，超时时间为{1}秒", name, time));
                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CheckDI(int id, string name, DIAccessor di, bool value, ref bool result, Action<string> notify, Action<string> error)
        {
            // Samples the digital input once through Check and stores whether it matched in the
            // ref flag, using the same rules as CheckCondition. It never throws.
            var checkResult = Check(id, () =>
            {
                notify(name);
                return di.Value == value;
            });
            if (checkResult.Item1)
            {
                if (checkResult.Item2 == RoutineResult.Error)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }

        /// <summary>
        /// 默认关闭最终设备动作
        /// </summary>
        public void DefautAndCloseFinal()
        {
            string reason = string.Empty;
            Default();
        }

        public void AlarmEvent()
        {
        }

        protected void Default()
        {
            string reason = string.Empty;
        }

        /// <summary>
        /// 停止RampUp，做恢复操作
        /// </summary>
        protected void StopRamp()
        {

            // Shared shutdown used by Stop and Abort. Each device failure is only logged, so one
            // refusal does not keep the later devices from being switched off.
            string reason = string.Empty;

                // RF power is switched off first, before gas flow and valves are touched.
                if (Hestia.RT.Device.DeviceModel.Rf.SetPowerOnOff(false, out reason) == false)
                {
                    LOG.Write(reason);
                }

            IoMfc[] Mfcs = new IoMfc[]
                {
                    Hestia.RT.Device.DeviceModel.MfcGas1,
                    Hestia.RT.Device.DeviceModel.MfcGas2,
                    Hestia.RT.Device.DeviceModel.MfcGas3,
                    Hestia.RT.Device.DeviceModel.MfcGas4
                };
            // Every present gas flow controller is ramped to zero. Null ones are skipped.
            for (int i = 0; i < Mfcs.Length; i++)
            {
                if (Mfcs[i] == null)
                    continue;
                Mfcs[i].Ramp(0, 0);
            }

            // The pumping-path valves are closed last. Each refusal is logged with the valve name
            // and reason.
            foreach (var valve in _valvesForPumping)
            {
                if(valve == null)
                    continue;
                if (!valve.TurnValve(false, out reason))
                {
                    LOG.Write(string.Format("can not close valve {0}, {1}", valve.Name, reason));
                }
            }
        }

        /// <summary>
        /// Posts a step progress event with the module id, its localized name, the routine display
        /// name and the message. Derived routines can override it to redirect progress text.
        /// </summary>
        protected virtual void Notify(string message)
        {
            EV.PostMessage(ModuleName.ToString(), EventEnum.RoutineStepNotify, ModuleNameLocalizer.Display(ModuleName), RoutineDisplay, message);
        }

        /// <summary>
        /// Posts only the bare message as a default warning, without the module or routine names.
        /// </summary>
        protected virtual void Warning(string message)
        {
            EV.PostMessage(ModuleName.ToString(), EventEnum.DefaultWarning, message);
        }

        /// <summary>
        /// Shuts the hardware down through StopRamp before announcing anything. A pop-up is shown
        /// only when enabled, and the stop event is always posted. It does not throw, so callers
        /// throw RoutineFaildException themselves afterwards.
        /// </summary>
        protected virtual void Stop(string reason)
        {
            StopRamp();

            if (EnablePopupDialog)
            {
                EV.PostPopDialogMessage(EventLevel.Error, string.Format("{0} '{1}' stopped", ModuleNameLocalizer.Display(ModuleName), RoutineDisplay), string.Format("stop reason：{0}", reason));
            }

            EV.PostMessage(ModuleName.ToString(), EventEnum.ModuleRoutineStop, ModuleNameLocalizer.Display(ModuleName), RoutineDisplay, reason);
        }

        /// <summary>
        /// Runs only the hardware shutdown. No stop event or pop-up is posted.
        /// </summary>
        public void Abort()
        {
            StopRamp();
        }

        /// <summary>
        /// 抽气
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="target"></param>
        /// <param name="timeLimit"></param>
        /// <param name="notify"></param>
        /// <param name="error"></param>
        public void CyclePump(int id, string name, int target, int timeLimit, Action<string> notify, Action<string> error)
        {
            // Opens the chamber pumping valve and waits up to timeLimit seconds for the pressure
            // to fall below target.
            var result = ExecuteAndWait(id, () =>
                {
                    notify(string.Format(Resources.CommonRoutine_CyclePump_PumpingPressureTo0MTor, target));

                    string reason;
                    if (!DeviceModel.ValveChamberPump.TurnValve(true, out reason))
                    {
                        error(reason);
                        return false;
                    }

                    return true;
                }, () =>
                {
                    // The comparison is strict. With target 50, a reading of 49.9 ends the wait,
                    // but 50 does not.
                    if (DeviceModel.PressureMeterChamber.Value < target)
                        return true;

                    return false;
                }, timeLimit * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // A timeout reports the target and the limit before the failure.
                    error(string.Format("Can not pump to pressure {0} in time {1}", target, timeLimit));

                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        public void CycleVent(int id, string name, double ventTime, Action<string> notify, Action<string> error)
        {
            // Opens the purge valve at the start of a timed delay of ventTime seconds. This step
            // does not close the valve, so it is left open when the delay ends.
            var result = Delay(id, () =>
            {
                notify(string.Format("Cycle purge for {0} seconds", ventTime));
                string reason;
                if (!DeviceModel.ValveChamberPurge.TurnValve(true, out reason))
                {
                    error(reason);
                    return false;
                }

                return true;
            }, ventTime * 1000);
            // Error fails the routine. Any other result, including the delay still running, throws
            // a break.
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        public void CycleVent(int id, string name, int target, int timeLimit, Action<string> notify, Action<string> error)
        {
            // Closes the pumping valve, then opens the purge valve, or the vent valve if no purge
            // valve exists. It then waits up to timeLimit seconds for the pressure to rise above
            // target.
            var result = ExecuteAndWait(id, () =>
            {
                notify(string.Format(Resources.CommonRoutine_CycleVent_VentPressureTo0Mtor, target));
                string reason;
                if (DeviceModel.ValveChamberPump != null)
                {
                    // The pumping valve is closed before the gas inlet opens. If that close is
                    // refused, nothing is opened and the step fails.
                    if (!DeviceModel.ValveChamberPump.TurnValve(false, out reason))
                    {
                        error(reason);
                        return false;
                    }
                }

                if (DeviceModel.ValveChamberPurge != null)
                {
                    if (!DeviceModel.ValveChamberPurge.TurnValve(true, out reason))
                    {
                        error(reason);
                        return false;
                    }
                }
                else if (DeviceModel.ValveChamberPurge == null)
                {
                    if (DeviceModel.ValveChamberVent != null)
                    {
                        if (!DeviceModel.ValveChamberVent.TurnValve(true, out reason))
                        {
                            error(reason);
                            return false;
                        }
                    }
                }

                return true;
            }, () =>
            {
                // Once the pressure exceeds target, the inlet opened at the start is closed again
                // in the same evaluation. A refused close only posts a warning and still completes
                // the step. For example, with target 700, a reading of 701 completes the step.
                if (DeviceModel.PressureMeterChamber.Value > target)
                {
                    string reason;
                    if (DeviceModel.ValveChamberPurge != null)
                    {
                        if (!DeviceModel.ValveChamberPurge.TurnValve(false, out reason))
                            Warning(reason);
                    }
                    else if (DeviceModel.ValveChamberPurge == null)
                    {
                        if (DeviceModel.ValveChamberVent != null)
                        {
                            if (!DeviceModel.ValveChamberVent.TurnValve(false, out reason))
                                Warning(reason);
                        }
                    }

                    return true;
                }

                return false;
            }, timeLimit * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }
                else if (result.Item2 == RoutineResult.Timeout)
                {
                    // On timeout, the pumping valve is reopened and the inlet is closed, each
                    // refusal only warned about, before the failure is thrown.
                    error(string.Format("Can not purge to purge pressure {0} in purge time {1}", target, timeLimit));
                    
                    string reason = "";
                    if (DeviceModel.ValveChamberPump != null)
                    {
                        if (!DeviceModel.ValveChamberPump.TurnValve(true, out reason))
                            Warning(reason);
                    }

                    if (DeviceModel.ValveChamberPurge != null)
                    {
                        if (!DeviceModel.ValveChamberPurge.TurnValve(false, out reason))
                            Warning(reason);
                    }
                    else if (DeviceModel.ValveChamberPurge == null)
                    {
                        if (DeviceModel.ValveChamberVent != null)
                        {
                            if (!DeviceModel.ValveChamberVent.TurnValve(false, out reason))
                                Warning(reason);
                        }
                    }


                    throw new RoutineFaildException();
                }
                else
                {
                    throw new RoutineBreakException();
                }
            }
        }

        /// <summary>
        /// Closes the four gas line valves and ramps the four flow controllers to zero, pairing
        /// them by index.
        /// </summary>
        private bool CloseAllGasLine(out string reason)
        {
            reason = "";
            bool closed = true;

            IoValve[] valves = new IoValve[]
                {
                    Hestia.RT.Device.DeviceModel.ValveMfc1,
                    Hestia.RT.Device.DeviceModel.ValveMfc2,
                    Hestia.RT.Device.DeviceModel.ValveMfc3,
                    Hestia.RT.Device.DeviceModel.ValveMfc4
                };
            IoMfc[] Mfcs = new IoMfc[]
                {
                    Hestia.RT.Device.DeviceModel.MfcGas1,
                    Hestia.RT.Device.DeviceModel.MfcGas2,
                    Hestia.RT.Device.DeviceModel.MfcGas3,
                    Hestia.RT.Device.DeviceModel.MfcGas4
                };
            // The loop bound comes from the controller array and is also used to index the valve
            // array, so both arrays must keep the same length.
            for (int i = 0; i < Mfcs.Length; i++)
            {
                string valveReason;
                // A refusal marks the result false but does not stop the loop. The reason returned
                // is the last refusal seen.
                if (valves[i] != null && !valves[i].TurnValve(false, out valveReason))
                {
                    reason = valveReason;
                    closed = false;
                }
                if (Mfcs[i] != null)
                    Mfcs[i].Ramp(0, 0);
            }

            return closed;
        }

        public void RFPowerOn(int id, string name, int rfOnTime, float alarmRange,float alarmTime, Action<string> notify, Action<string> error)
        {
            // Turns RF on, then watches it until rfOnTime is reached. Meanwhile it alarms if
            // forward power stays outside setpoint ± alarmRange for longer than alarmTime.
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                string reason = string.Empty;
                if (!Hestia.RT.Device.DeviceModel.Rf.SetPowerOnOff(true, out reason))
                {
                    error(reason);
                    return false;
                }

                return true;
            }, () =>
            {
                // When the run time is reached, RF is switched off and the gas lines are closed.
                // The condition returns true only if both succeed, and null otherwise.
                if (Elapsed >= rfOnTime)
                {
                    notify(string.Format("RF power running for {0} seconds, power off", rfOnTime));
                    string reason = string.Empty;
                    bool success = true;

                    if (!Hestia.RT.Device.DeviceModel.Rf.SetPowerOnOff(false, out reason))
                    {
                        error(reason);
                        success = false;
                    }

                    if (!CloseAllGasLine(out reason))
                    {
                        error(reason);
                        success = false;
                    }
                    
                    if (success)
                        return true;
                    return null;
                }
                else
                {
                    // For example, with setpoint 300 and alarmRange 10 the allowed band is (290,
                    // 310). A forward power of 285 deviates by 15, which is more than 10, and
                    // starts the alarm timer.
                    if (Math.Abs(Hestia.RT.Device.DeviceModel.Rf.RFForwardPower - Hestia.RT.Device.DeviceModel.Rf.PowerSetPoint) > alarmRange)
                    {
                        // The flag keeps the alarm timer from restarting on every evaluation while
                        // the power stays outside the band.
                        if (!timerStart)
                        {
                            timerStart = true;
                            //开始计时
                            timerAlarm.Start(alarmTime);
                        }

                        // After the deviation has lasted longer than alarmTime, the timer is
                        // reset, the reading and band are reported, the red light and buzzer are
                        // switched on, and null is returned.
                        if (ElapsedAlarm > alarmTime)
                        {
                            //报警停设备
                            timerStart = false;
                            timerAlarm.Stop();

                            error(string.Format("RF power {0} can not stable in ({1},{2}) in {3} seconds", Hestia.RT.Device.DeviceModel.Rf.RFForwardPower, Hestia.RT.Device.DeviceModel.Rf.PowerSetPoint - alarmRange, Hestia.RT.Device.DeviceModel.Rf.PowerSetPoint + alarmRange, alarmTime));

                            //指示灯报警
                            DeviceModel.SignalTower.SwitchOnBuzzerAndRed();

                            return null;
                        }
                    }
                    else
                    {
                        // Returning to the band resets the flag and stops the timer, so the next
                        // excursion starts timing from zero.
                        timerStart = false;
                        timerAlarm.Stop();
                    }


                    // Returns false to keep waiting while the run time has not been reached and no
                    // alarm has fired.
                    return false;
                }
            }, rfOnTime * 1000);
            if (result.Item1)
            {
                // On Error, RF is switched off and the gas lines are closed again before the
                // failure. Every other result, Timeout included, throws a break.
                if (result.Item2 == RoutineResult.Error)
                {
                    string reason = string.Empty;

                    if (!Hestia.RT.Device.DeviceModel.Rf.SetPowerOnOff(false, out reason))
                    {
                        error(reason);
                    }

                    if (!CloseAllGasLine(out reason))
                    {
                        error(reason);
                    }

                    
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        public void RFPowerOff(int id, string name, Action<string> notify, Action<string> error)
        {
            // Requests RF off with a zero limit and an always-true condition. Only a refused
            // request makes this step fail.
            var result = ExecuteAndWait(id, () =>
            {
                notify(name);
                string reason = string.Empty;
                if (!Hestia.RT.Device.DeviceModel.Rf.SetPowerOnOff(false, out reason))
                {
                    error(reason);
                    return false;
                }

                return true;
            }, () =>
            {
                return true;
            }, 0);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        public void CheckRfOff(int id, string name)
        {
            // Passes when RF reports off. On Error, Stop runs StopRamp, which also requests RF
            // off, before the failure is thrown.
            var result = Check(id, () =>
            {
                Notify(name);
                return !Hestia.RT.Device.DeviceModel.Rf.IsRfOn;
            });

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    Stop("RF power is on");
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        public void CheckPumpingOn(int id, string name)
        {
            // Requires both the main pump running and the chamber pumping valve open. Either one
            // missing leads to Stop and a failure.
            var result = Check(id, () =>
            {
                Notify(name);
                return DeviceModel.MainPump.IsRunning && DeviceModel.ValveChamberPump.Status;
            });

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    Stop("pump valve not open");
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        public void CheckGasFlowStopped(int id, string name)
        {
            // Passes when none of the four gas line valves reports open. Null valves are ignored,
            // and controller feedback is not consulted.
            var result = Check(id, () =>
            {
                Notify(name);
                var ioValves = new IoValve[] {DeviceModel.ValveMfc1, DeviceModel.ValveMfc2, DeviceModel.ValveMfc3,DeviceModel.ValveMfc4 };
                return !Array.Exists(ioValves, v => v != null && v.Status);
            });

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    Stop("Gas flow valves not all closed");
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        /// <summary>
        /// 手动RF匹配模式
        /// </summary>
        /// <param name="stepId"></param>
        /// <param name="name"></param>
        /// <param name="mode"></param>
        public void SetRfMatchMode(int stepId, string name, int mode)
        {
            // Passes the requested match mode to the RF device with a zero limit and an
            // always-true condition. A refusal calls Stop with the device's reason.
            var  result = ExecuteAndWait(stepId, () =>
            {
                Notify(name);
                string reason = string.Empty;
                if (!Hestia.RT.Device.DeviceModel.Rf.SetMatchMode(mode, out reason))
                {
                    Stop(reason);
                    return false;
                }

                return true;
            }, () => true, 0);

            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        /// <summary>
        /// 通过关掉Pump XSV和打开ChamberVent XSV的方式，达到变化气压的目的
        /// </summary>
        /// <param name="stepId"></param>
        /// <param name="name"></param>
        /// <param name="timeVent"></param>
        /// <param name="notify"></param>
        /// <param name="error"></param>
        public void VentToPrecision(int stepId, string name, double timeVent, Action<string> notify, Action<string> error)
        {
            // Inside a timed delay of timeVent seconds, closes the pumping valve and then opens
            // the vent valve. For example, 2.5 gives 2500 ms.
            var result = Delay(stepId, () =>
                    {
                        notify(name);
                        string reason;
                        // The pumping valve is closed first. If that is refused, the vent valve is
                        // never opened and the step fails.
                        if (!Hestia.RT.Device.DeviceModel.ValveChamberPump.TurnValve(false, out reason))
                        {
                            error(reason);
                            return false;
                        }

                        // The vent valve stays open after the delay. This step does not close it.
                        if (!Hestia.RT.Device.DeviceModel.ValveChamberVent.TurnValve(true, out reason))
                        {
                            error(reason);
                            return false;
                        }

                        return true;
                    }, timeVent * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Error)
                {
                    throw new RoutineFaildException();
                }

                throw new RoutineBreakException();
            }
        }

        /// <summary>
        /// Same lid request and Stop handling as the start action of CloseLid. It returns whether
        /// the request was accepted and does not wait for the lid status.
        /// </summary>
        private bool SetLidClosed()
        {
            Notify("Close Lid");
            string reason = string.Empty;
            if (!DeviceModel.ChamberLid.SetLid(false, out reason))
            {
                Stop("can not close chamber lid, " + reason);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same lid request and Stop handling as the start action of OpenLid. It returns only
        /// whether the open request was accepted.
        /// </summary>
        private bool SetLidOpen()
        {
            Notify("Open Lid");
            string reason = string.Empty;
            if (!DeviceModel.ChamberLid.SetLid(true, out reason))
            {
                Stop("can not open chamber lid, " + reason);
                return false;
            }

            return true;
        }
    }
}
