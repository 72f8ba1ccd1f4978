/*
 * Drives a servo motor axis through digital and analog I/O points named in an XML device node,
 * with a state machine that runs on its own thread. Public methods and the operations registered
 * in Initialize only post messages. The state machine runs the Do* handlers, which raise outputs
 * and start timeout timers. On each TIMER message the current state's Monitor* handler reads the
 * feedback inputs, handles timeouts and posts Trig* messages that carry the machine to its next
 * state. Monitor, when called from outside, copies configured values to the analog outputs and
 * raises events when the warning code, the alarm code or a limit input rises. Analog values are
 * scaled by 100 between this class and the raw points.
 */
using System;
using System.Diagnostics;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using System.Threading;
using System.Xml;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoServoMotor000 : BaseDevice, IDevice
    {
        private DIAccessor _diOriginSignal;
        private DIAccessor _diCWLimitSignal;
        private DIAccessor _diCCWLimitSignal;
        private DIAccessor _diAlarm;
        private DIAccessor _diPulseOutputOn;
        private DIAccessor _diPulseOutputComplete;
        private DIAccessor _diServoOnFeedback;
        private DIAccessor _diWrong;
        private DIAccessor _diWithOrigin;

        private DOAccessor _doBreakRelay;
        private DOAccessor _doServoOn;
        private DOAccessor _doMoveUp;
        private DOAccessor _doMoveDown;
        private DOAccessor _doMoveToPosition;
        private DOAccessor _doDeviationCounterReset;
        private DOAccessor _doAlarmReset;
        private DOAccessor _doStopMoveUp;
        private DOAccessor _doStopMoveDown;
        private DOAccessor _doLookingForOrigin;

        private AOAccessor _aoServoSpeedSetPoint;
        private AOAccessor _aoManualSpeedSetPoint;
        private AOAccessor _aoAcceleration;
        private AOAccessor _aoDeceleration;
        private AOAccessor _aoStartFrequency;
        private AOAccessor _aoPositionSetPoint;
        private AOAccessor _aoCcwLimitPosition;
        private AOAccessor _aoCwLimitPosition;
        private AOAccessor _aoDefaultOriginSpeed;
        private AOAccessor _aoAccDecTime;

        private AIAccessor _aiPulseFeedback;
        private AIAccessor _aiServoSpeedFeedback;
        private AIAccessor _aiManualSpeedFeedback;
        private AIAccessor _aiPositionFeedback;
        private AIAccessor _aiAccelerationFeedback;
        private AIAccessor _aiDecelerationFeedback;
        private AIAccessor _aiStartFrequencyFeedback;
        private AIAccessor _aiWarningCode;
        private AIAccessor _aiAlarmCode;
        /// <summary>
        /// Last warning and alarm codes reported by Monitor, used to tell whether a code that is
        /// still active has changed.
        /// </summary>
        private float _lastWarningCode;
        private float _lastAlarmCode;

        /// <summary>
        /// Shared by every handler; Initialize starts it and runs its loop on _thread.
        /// </summary>
        private IStateMachine _fsm;

        /// <summary>
        /// Turns both enum arguments into ints so the state table can be written with ServoState
        /// and ServoMsg values. The assert only runs in debug builds.
        /// </summary>
        protected void Transition<T, V>(T state, V msg, FsmFunc func, T next)
        {
            Debug.Assert(typeof(T).IsEnum && typeof(V).IsEnum);
            int stateInt = Convert.ToInt32(state);
            int nextInt = Convert.ToInt32(next);
            int msgInt = Convert.ToInt32(msg);
            Transition(stateInt, msgInt, func, nextInt);
        }

        protected void Transition(int state, int msg, FsmFunc func, int next)
        {
            _fsm.Transition(state, msg, func, next);
        }

        protected void AnyStateTransition(int msg, FsmFunc func, int next)
        {
            _fsm.AnyStateTransition(msg, func, next);
        }

        protected void AnyStateTransition<T, V>(V msg, FsmFunc func, T next)
        {
            Debug.Assert(typeof(T).IsEnum && typeof(V).IsEnum);
            int nextInt = Convert.ToInt32(next);
            int msgInt = Convert.ToInt32(msg);
            AnyStateTransition(msgInt, func, nextInt);
        }

        /// <summary>
        /// A null msg is stored as FSM_MSG.NONE.
        /// </summary>
        protected void EnterExitTransition<T, V>(T state, FsmFunc enter, V? msg, FsmFunc exit)
            where V : struct
        {
            Debug.Assert(typeof(T).IsEnum && (msg == null || typeof(V).IsEnum));
            int stateInt = Convert.ToInt32(state);
            int msgInt = (msg == null) ? (int)FSM_MSG.NONE : Convert.ToInt32(msg);
            EnterExitTransition(stateInt, enter, msgInt, exit);
        }

        protected void EnterExitTransition(int state, FsmFunc enter, int msg, FsmFunc exit)
        {
            _fsm.EnterExitTransition(state, enter, msg, exit);
        }

        public void PostMsg<T>(T msg, params object[] args)
            where T : struct
        {
            Debug.Assert(typeof(T).IsEnum);
            int msgInt = Convert.ToInt32(msg);
            PostMsg(msgInt, args);
        }

        public void PostMsg(int msg, params object[] args)
        {
            _fsm.PostMsg(msg, args);
        }

        public int State => _fsm.State;

        public bool IsServoOn
        {
            get
            {
                return _diServoOnFeedback.Value;
            }
        }

        public bool IsAlarm
        {
            get
            {
                return _diAlarm.Value;
            }
        }

        public bool IsPulseOn
        {
            get
            {
                return _diPulseOutputOn.Value;
            }
        }

        /// <summary>
        /// True when the origin input is off, that is, the axis has no valid home. The Monitor*
        /// handlers treat this as "not homed".
        /// </summary>
        public bool IsWithoutOrigin
        {
            get
            {
                return !_diWithOrigin.Value;
            }
        }

        /// <summary>
        /// The raw point holds the value times 100, so a raw 1250 reads as 12.5, and writing 12.5
        /// stores 1250. A null accessor reads as 0 and ignores writes. All the set point and
        /// feedback properties below use the same scaling.
        /// </summary>
        public float Acceleration
        {
            get
            {
                if (_aoAcceleration == null)
                    return 0;
                return _aoAcceleration.Value / 100;
            }
            set
            {
                if (_aoAcceleration != null)
                    _aoAcceleration.Value = value * 100;
            }
        }

        public float Deceleration
        {
            get
            {
                if (_aoDeceleration == null)
                    return 0;
                return _aoDeceleration.Value / 100;
            }
            set
            {
                if (_aoDeceleration != null)
                    _aoDeceleration.Value = value * 100;
            }
        }

        public float StartFrequency
        {
            get
            {
                if (_aoStartFrequency == null)
                    return 0;
                return _aoStartFrequency.Value / 100;
            }
            set
            {
                if (_aoStartFrequency != null)
                    _aoStartFrequency.Value = value * 100;
            }
        }

        public float ServoSpeedSetPoint
        {
            get
            {
                if (_aoServoSpeedSetPoint == null)
                    return 0;
                return _aoServoSpeedSetPoint.Value / 100;
            }
            set
            {
                if (_aoServoSpeedSetPoint != null)
                    _aoServoSpeedSetPoint.Value = value * 100;
            }
        }

        public float ManualSpeedSetPoint
        {
            get
            {
                if (_aoManualSpeedSetPoint == null)
                    return 0;
                return _aoManualSpeedSetPoint.Value / 100;
            }
            set
            {
                if (_aoManualSpeedSetPoint != null)
                    _aoManualSpeedSetPoint.Value = value * 100;
            }
        }

        public float PositionSetPoint
        {
            get
            {
                if (_aoPositionSetPoint == null)
                    return 0;
                return _aoPositionSetPoint.Value / 100;
            }
            set
            {
                if (_aoPositionSetPoint != null)
                    _aoPositionSetPoint.Value = value * 100;
            }
        }

        public float PulseFeedback
        {
            get
            {
                if (_aiPulseFeedback == null)
                    return 0;
                return _aiPulseFeedback.Value / 100;
            }
        }

        public float ServoSpeedFeedback
        {
            get
            {
                if (_aiServoSpeedFeedback == null)
                    return 0;
                return _aiServoSpeedFeedback.Value / 100;
            }
        }

        public float ManualSpeedFeedback
        {
            get
            {
                if (_aiManualSpeedFeedback == null)
                    return 0;
                return _aiManualSpeedFeedback.Value / 100;
            }
        }

        public float PositionFeedback
        {
            get
            {
                if (_aiPositionFeedback == null)
                    return 0;
                return _aiPositionFeedback.Value / 100;
            }
        }

        /// <summary>
        /// Timeout timers started by the Do* handlers and checked by the Monitor* handlers, in
        /// milliseconds.
        /// </summary>
        private DeviceTimer _timerServoOn = new DeviceTimer();
        private DeviceTimer _timerServoOff = new DeviceTimer();
        private DeviceTimer _timerHome = new DeviceTimer();
        private DeviceTimer _timerResetAlarm = new DeviceTimer();
        private DeviceTimer _timerMove = new DeviceTimer();
        private DeviceTimer _timerStop = new DeviceTimer();

        /// <summary>
        /// Configured values. Every timeout is in seconds and is multiplied by 1000 before a timer
        /// starts, so 5 becomes 5000 ms.
        /// </summary>
        private SCItem<double> _scServoOnTimeout = null;
        private SCItem<double> _scResetAlarmTimeout = null;
        private SCItem<double> _scMoveTimeout = null;
        private SCItem<double> _scStopTimeout = null;
        private SCItem<double> _scHomeTimeout = null;

        private SCItem<double> _scAcceleration = null;
        private SCItem<double> _scDeceleration = null;
        private SCItem<double> _scStartFrequency = null;

        private SCItem<double> _scDefaultServoSpeed = null;
        private SCItem<double> _scDefaultManualSpeed = null;
        private SCItem<double> _scCcwLimitPosition = null;
        private SCItem<double> _scCwLimitPosition = null;
        private SCItem<double> _scDefaultOriginSpeed = null;
        private SCItem<double> _scAccDecTime = null;

        /// <summary>
        /// Edge detectors used by Monitor so each limit and each code change is reported once, not
        /// on every call.
        /// </summary>
        private R_TRIG _trigCWLimit = new R_TRIG();
        private R_TRIG _trigCCWLimit = new R_TRIG();
        private R_TRIG _trigWarningCode = new R_TRIG();
        private R_TRIG _trigAlarmCode = new R_TRIG();

        protected Thread _thread = null;

        public IoServoMotor000(string module, XmlElement node)
        {
            // Starts in ServoOff. Each state has a TIMER row that runs its Monitor* handler and
            // stays in that state. A command row such as ServoOn or ServoOff runs its Do* handler
            // and also keeps the state. Only the Trig* messages, posted by the Monitor handlers
            // once the feedback confirms a change, move the machine to a new state.
            _fsm = new StateMachine<IoServoMotor000>("ServoMotor000FSM", (int)ServoState.ServoOff, 500);

            Transition(ServoState.ServoOff, FSM_MSG.TIMER, MonitorServoOff, ServoState.ServoOff);
            // Example: ServoOn runs DoServoOn and stays in ServoOff. Once the feedback input turns
            // on, MonitorServoOff posts TrigServoOn and the state becomes NotHomed.
            Transition(ServoState.ServoOff, ServoMsg.ServoOn, DoServoOn, ServoState.ServoOff);
            Transition(ServoState.ServoOff, ServoMsg.TrigServoOn, null, ServoState.NotHomed);

            Transition(ServoState.NotHomed, FSM_MSG.TIMER, MonitorNotHomed, ServoState.NotHomed);
            Transition(ServoState.NotHomed, ServoMsg.Home, DoHome, ServoState.Homing);
            Transition(ServoState.NotHomed, ServoMsg.ServoOff, DoServoOff, ServoState.NotHomed);
            Transition(ServoState.NotHomed, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.NotHomed, ServoMsg.TrigHomed, null, ServoState.Homed);
            Transition(ServoState.NotHomed, ServoMsg.TrigError, null, ServoState.Error);

            Transition(ServoState.Homing, FSM_MSG.TIMER, MonitorHoming, ServoState.Homing);
            Transition(ServoState.Homing, ServoMsg.ServoOff, DoServoOff, ServoState.Homing);
            Transition(ServoState.Homing, ServoMsg.Error, null, ServoState.Error);
            Transition(ServoState.Homing, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Homing, ServoMsg.TrigHomed, null, ServoState.Homed);
            Transition(ServoState.Homing, ServoMsg.TrigError, null, ServoState.Error);

            Transition(ServoState.Homed, FSM_MSG.TIMER, MonitorHomed, ServoState.Homed);
            Transition(ServoState.Homed, ServoMsg.ServoOff, DoServoOff, ServoState.Homed);
            Transition(ServoState.Homed, ServoMsg.MoveTo, DoMoveTo, ServoState.Moving);
            Transition(ServoState.Homed, ServoMsg.MoveOffset, DoMoveOffset, ServoState.Moving);
            Transition(ServoState.Homed, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Homed, ServoMsg.TrigNotHomed, null, ServoState.NotHomed);
            Transition(ServoState.Homed, ServoMsg.TrigError, null, ServoState.Error);
            Transition(ServoState.Homed, ServoMsg.Home, DoHome,  ServoState.Homing);   //重新home

            Transition(ServoState.Moving, ServoMsg.Home, DoHome, ServoState.Homing);   //重新home
            Transition(ServoState.Moving, FSM_MSG.TIMER, MonitorMoving, ServoState.Moving);
            // Stop clears the move output and goes straight back to Homed without waiting for the
            // pulse output to end.
            Transition(ServoState.Moving, ServoMsg.Stop, DoStop, ServoState.Homed);
            Transition(ServoState.Moving, ServoMsg.ServoOff, DoServoOff, ServoState.Moving);
            Transition(ServoState.Moving, ServoMsg.Error, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            // Losing the origin while moving goes to Error, whereas in Homed it goes to NotHomed.
            Transition(ServoState.Moving, ServoMsg.TrigNotHomed, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigError, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigAtPosition, null, ServoState.Homed);

            Transition(ServoState.Reseting, FSM_MSG.TIMER, MonitorResetting, ServoState.Reseting);
            Transition(ServoState.Reseting, ServoMsg.ServoOff, DoServoOff, ServoState.Reseting);
            Transition(ServoState.Reseting, ServoMsg.Error, null, ServoState.Error);
            Transition(ServoState.Reseting, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Reseting, ServoMsg.TrigRecovered, null, ServoState.NotHomed);
            Transition(ServoState.Reseting, ServoMsg.TrigError, null, ServoState.Error);

            // Unlike the other TIMER rows, this one names NotHomed as the next state. MonitorError
            // returns false while the alarm input is on.
            Transition(ServoState.Error, FSM_MSG.TIMER, MonitorError, ServoState.NotHomed);
            Transition(ServoState.Error, ServoMsg.ServoOff, DoServoOff, ServoState.Error);
            Transition(ServoState.Error, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            // Error is the only state with a Reset row, so Reset messages posted in any other
            // state have no entry here.
            Transition(ServoState.Error, ServoMsg.Reset, DoReset, ServoState.Reseting);

            // The device identity comes from the node's id, display and schematicId attributes.
            // Every accessor and configuration item is looked up by a fixed attribute name.
            this.Module = module;
            this.Name = node.GetAttribute("id");
            this.Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diOriginSignal = ParseDiNode("diOriginSignal", node);
            _diCWLimitSignal = ParseDiNode("diCWLimitSignal", node);
            _diCCWLimitSignal = ParseDiNode("diCCWLimitSignal", node);
            _diAlarm = ParseDiNode("diAlarm", node);
            _diPulseOutputOn = ParseDiNode("diPulseOutputOn", node);
            _diPulseOutputComplete = ParseDiNode("diPulseOutputComplete", node);
            _diServoOnFeedback = ParseDiNode("diServoOnFeedback", node);
            _diWrong = ParseDiNode("diWrong", node);
            _diWithOrigin = ParseDiNode("diWithOrigin", node);

            _doBreakRelay = ParseDoNode("doBreakRelay", node);
            _doServoOn = ParseDoNode("doServoOn", node);
            _doMoveUp = ParseDoNode("doMoveUp", node);
            _doMoveDown = ParseDoNode("doMoveDown", node);
            _doMoveToPosition = ParseDoNode("doMoveToPosition", node);
            _doDeviationCounterReset = ParseDoNode("doDeviationCounterReset", node);
            _doAlarmReset = ParseDoNode("doAlarmReset", node);
            _doStopMoveUp = ParseDoNode("doStopMoveUp", node);
            _doStopMoveDown = ParseDoNode("doStopMoveDown", node);
            _doLookingForOrigin = ParseDoNode("doLookingForOrigin", node);

            _aoServoSpeedSetPoint = ParseAoNode("aoServoSpeedSetPoint", node);
            _aoManualSpeedSetPoint = ParseAoNode("aoManualSpeedSetPoint", node);
            _aoAcceleration = ParseAoNode("aoAcceleration", node);
            _aoDeceleration = ParseAoNode("aoDeceleration", node);
            _aoStartFrequency = ParseAoNode("aoStartFrequency", node);
            _aoPositionSetPoint = ParseAoNode("aoPositionSetPoint", node);
            _aoCcwLimitPosition = ParseAoNode("aoCcwLimitPosition", node);
            _aoCwLimitPosition = ParseAoNode("aoCwLimitPosition", node);
            _aoDefaultOriginSpeed = ParseAoNode("aoOriginSpeed", node);
            _aoAccDecTime = ParseAoNode("aoAccDecTime", node);

            _aiPulseFeedback = ParseAiNode("aiPulseFeedback", node);
            _aiServoSpeedFeedback = ParseAiNode("aiServoSpeedFeedback", node);
            _aiManualSpeedFeedback = ParseAiNode("aiManualSpeedFeedback", node);
            _aiPositionFeedback = ParseAiNode("aiPositionFeedback", node);
            _aiAccelerationFeedback = ParseAiNode("aiAccelerationFeedback", node);
            _aiDecelerationFeedback = ParseAiNode("aiDecelerationFeedback", node);
            _aiStartFrequencyFeedback = ParseAiNode("aiStartFrequencyFeedback", node);
            _aiWarningCode = ParseAiNode("aiWarningCode", node);
            _aiAlarmCode = ParseAiNode("aiAlarmCode", node);

            _scAcceleration = ParseScNodeDouble("scAcceleration", node);
            _scDeceleration = ParseScNodeDouble("scDeceleration", node);
            _scStartFrequency = ParseScNodeDouble("scStartFrequency", node);
            _scDefaultServoSpeed = ParseScNodeDouble("scDefaultServoSpeed", node);
            _scDefaultManualSpeed = ParseScNodeDouble("scDefaultManualSpeed", node);
            _scServoOnTimeout = ParseScNodeDouble("scServoOnTimeout", node);
            _scMoveTimeout = ParseScNodeDouble("scMoveTimeout", node);
            _scStopTimeout = ParseScNodeDouble("scStopTimeout", node);
            _scResetAlarmTimeout = ParseScNodeDouble("scResetAlarmTimeout", node);
            _scHomeTimeout = ParseScNodeDouble("scHomeTimeout", node);
            _scCcwLimitPosition = ParseScNodeDouble("scCcwLimitPosition", node);
            _scCwLimitPosition = ParseScNodeDouble("scCwLimitPosition", node);
            _scDefaultOriginSpeed = ParseScNodeDouble("scOriginSpeed", node);
            _scAccDecTime = ParseScNodeDouble("scAccDecTime", node);
        }

        /// <summary>
        /// Posts the message without checking state and always returns true. Only ServoOff has a
        /// ServoOn row.
        /// </summary>
        public bool ServoOn()
        {
            PostMsg(ServoMsg.ServoOn);
            return true;
        }

        /// <summary>
        /// True in every state except ServoOff, including Error, so it follows the state machine
        /// rather than the feedback input.
        /// </summary>
        public bool IsServoOnState()
        {
            return _fsm.State != (int)ServoState.ServoOff;
        }

        public bool IsHomedState()
        {
            return _fsm.State == (int)ServoState.Homed;
        }

        public bool InvokeStop()
        {
            PostMsg(ServoMsg.Stop);
            return true;
        }

        /// <summary>
        /// Rejected only in ServoOff and Error. The message itself has rows only in NotHomed, Homed
        /// and Moving. The state is read when the message is posted, and the message is handled
        /// later on the state machine thread.
        /// </summary>
        public bool Home(out string reason)
        {
            if (_fsm.State == (int)ServoState.ServoOff || _fsm.State == (int)ServoState.Error)
            {
                reason = String.Format("Can not home {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            reason = String.Format("{0} Home", Display);
            PostMsg(ServoMsg.Home);
            return true;
        }

        /// <summary>
        /// Always uses the configured default servo speed, unlike the MoveTo device operation,
        /// which takes the speed from its parameters. The position and speed are posted as boxed
        /// doubles, which DoMoveTo unboxes.
        /// </summary>
        public bool MoveTo(double position, out string reason)
        {
            if (_fsm.State != (int)ServoState.Homed)
            {
                reason = String.Format("Can not move {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            double velocity = _scDefaultServoSpeed.Value;
            reason = String.Format("{0} Move to {1} at speed {2}", Display, position, velocity);
            PostMsg(ServoMsg.MoveTo, velocity, position);
            return true;
        }

        /// <summary>
        /// If the output write fails, the method returns false and the timeout timer is not
        /// started.
        /// </summary>
        private bool DoServoOn(object[] objs)
        {
            string sError = string.Empty;
            if (!_doServoOn.SetValue(true, out sError))
                return false;

            _timerServoOn.Start(_scServoOnTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Runs in ServoOff. If the servo-on output is still raised when the timer expires, it
        /// drops the output and warns. Once the feedback input is on, it posts TrigServoOn.
        /// </summary>
        private bool MonitorServoOff(object[] objs)
        {
            if (_doServoOn.Value && _timerServoOn.IsTimeout())
            {
                _doServoOn.Value = false;
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not turn {0} servo on in {1} seconds", Display, _scServoOnTimeout.Value));
            }

            if (IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOn);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Raises the origin-search output. MonitorHoming watches for the origin input and this
        /// timer.
        /// </summary>
        private bool DoHome(object[] objs)
        {
            string sError = string.Empty;
            if (!_doLookingForOrigin.SetValue(true, out sError))
                return false;

            _timerHome.Start(_scHomeTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Drops the servo-on output and then the move-to-position output. The servo-off timer
        /// reuses the servo-on timeout setting. The state does not change until a Monitor handler
        /// sees the feedback go off.
        /// </summary>
        private bool DoServoOff(object[] objs)
        {
            string sError = string.Empty;
            if (!_doServoOn.SetValue(false, out sError))
            {
                LOG.Write(sError);
                return false;
            }

            if (!_doMoveToPosition.SetValue(false, out sError))
                return false;

            _timerServoOff.Start(_scServoOnTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// The first block re-raises the servo-on output with a warning when servo-off has not
        /// finished in time. The checks then run in order: feedback off, origin present, alarm. So
        /// an alarm only causes TrigError while the origin is absent.
        /// </summary>
        private bool MonitorNotHomed(object[] objs)
        {
            if (!_doServoOn.Value && _timerServoOff.IsTimeout())
            {
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not turn {0} servo off in {1} seconds", Display, _scServoOnTimeout.Value));
                _doServoOn.Value = true;
            }

            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }
            else if (!IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigHomed);
                return true;
            }
            else if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        private bool MonitorHoming(object[] objs)
        {
            if (!_doServoOn.Value && _timerServoOff.IsTimeout())
            {
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not turn {0} servo off in {1} seconds", Display, _scServoOnTimeout.Value));
                _doServoOn.Value = true;
            }

            // A search that times out clears the search output and warns, but stays in Homing
            // until feedback, origin or alarm changes.
            if (_doLookingForOrigin.Value && _timerHome.IsTimeout())
            {
                _doLookingForOrigin.Value = false;
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not home {0} in {1} seconds", Display, _scHomeTimeout.Value));
            }

            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }
            else if (!IsWithoutOrigin)
            {
                // For example, an origin input seen 400 ms after DoHome is ignored on that tick.
                // Seen at 1200 ms, it posts TrigHomed and clears the search output.
                if (_timerHome.GetElapseTime() < 1000) //避令有时没有提前找零，误判找零成功
                    return true;

                PostMsg(ServoMsg.TrigHomed);
                _doLookingForOrigin.Value = false;
                return true;
            }
            else if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Same checks as MonitorNotHomed, except that losing the origin posts TrigNotHomed.
        /// </summary>
        private bool MonitorHomed(object[] objs)
        {
            if (!_doServoOn.Value && _timerServoOff.IsTimeout())
            {
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not turn {0} servo off in {1} seconds", Display, _scServoOnTimeout.Value));
                _doServoOn.Value = true;
            }

            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }
            else if (IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigNotHomed);
                return true;
            }
            else if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Handles a move in three steps. DoMoveTo or DoMoveOffset writes the set points. Once the
        /// controller reports the same speed and position in its feedback points, the move output
        /// is raised and the move timer starts. The move ends when the pulse feedback equals the
        /// position set point and the pulse output input is off. The tolerances apply after scaling
        /// by 100, so 0.0001 is below one raw count.
        /// </summary>
        private bool MonitorMoving(object[] objs)
        {
            bool isSetPointMatched = Math.Abs(ServoSpeedSetPoint - ServoSpeedFeedback) < 0.0001 && Math.Abs(PositionSetPoint - PositionFeedback) < 0.0001;
            bool isStoppedAtPosition = Math.Abs(PositionSetPoint - PulseFeedback) < 0.0001;

            string sError = string.Empty;

            // This is checked before the command is sent. So a target equal to the current pulse
            // feedback, with pulse output off, ends the move at once without ever raising the move
            // output.
            if (isStoppedAtPosition && !_diPulseOutputOn.Value)
            {
                _doMoveToPosition.SetValue(false, out sError);
                PostMsg(ServoMsg.TrigAtPosition);
                LOG.Write(string.Format("{0} Moved to position {1}", Display, PositionSetPoint));
                return true;
            }

            if (isSetPointMatched && !_doMoveToPosition.Value)
            {
                _doMoveToPosition.SetValue(true, out sError);
                _timerMove.Start(_scMoveTimeout.Value * 1000);
                LOG.Write(string.Format("{0} Send moving command ", Display));
            }

            // A timeout drops the output and posts Error, which leaves Moving for Error.
            if (_doMoveToPosition.Value && _timerMove.IsTimeout())
            {
                _doMoveToPosition.SetValue(false, out sError);
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not move {0} to position in {1} seconds", Display, _scMoveTimeout.Value));
                PostMsg(ServoMsg.Error);
                return true;
            }

            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }
            else if (IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigNotHomed);
                return true;
            }
            else if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Both arguments must be boxed doubles, because a direct unboxing cast fails for any other
        /// type. MoveTo and OnMoveTo both post doubles. The values only become set points here;
        /// MonitorMoving sends the move command later.
        /// </summary>
        private bool DoMoveTo(object[] objs)
        {
            ServoSpeedSetPoint = (float)(double)objs[0];
            PositionSetPoint = (float)(double)objs[1];
            LOG.Write(string.Format("{0} Moving to {1}", Display, PositionSetPoint));
            return true;
        }

        private bool DoMoveOffset(object[] objs)
        {
            double speed = (double) objs[0];
            double offset = (double)objs[1];

            // Relative move from the current pulse feedback. For example, pulse 120.5 and offset
            // -20 give a target of 100.5.
            double targetPosition = PulseFeedback + offset;
            PositionSetPoint = (float) targetPosition;
            ServoSpeedSetPoint = (float) speed;

            return true;
        }

        private bool DoStop(object[] objs)
        {
            string error = string.Empty;
            _doMoveToPosition.SetValue(false, out error);
            return true;
        }
        
        /// <summary>
        /// Only watches for servo-off. Leaving Error for NotHomed depends on the state machine's
        /// TIMER row and this method's return value.
        /// </summary>
        private bool MonitorError(object[] objs)
        {
            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }

            return !IsAlarm;
        }

        /// <summary>
        /// If the reset output is still raised when its timer expires, it drops the output, warns
        /// and posts Error. Otherwise, on any tick where the servo is on and the alarm input is
        /// clear, it posts TrigRecovered and the state becomes NotHomed.
        /// </summary>
        private bool MonitorResetting(object[] objs)
        {
            if (_doAlarmReset.Value && _timerResetAlarm.IsTimeout())
            {
                string error;
                _doAlarmReset.SetValue(false, out error);
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not recover {0} in {1} seconds", Display, _scResetAlarmTimeout.Value));
                PostMsg(ServoMsg.Error);
                return true;
            }

            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }

            if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            PostMsg(ServoMsg.TrigRecovered);
            return true;
        }

        /// <summary>
        /// Raises the alarm reset output. MonitorResetting decides the result on later ticks.
        /// </summary>
        private bool DoReset(object[] objs)
        {
            string error;
            _doAlarmReset.SetValue(true, out error);
            _timerResetAlarm.Start(_scResetAlarmTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Writes the configured motion values first, so the outputs hold them before any move. It
        /// then publishes a snapshot built by a delegate each time the data is read, and registers
        /// the operations under "Name.Operation". Last, it starts the state machine loop on a new
        /// thread and spins until that thread is alive, so the loop is running when this returns.
        /// </summary>
        public bool Initialize()
        {
            this.Acceleration = (float)_scAcceleration.Value;
            this.Deceleration = (float)_scDeceleration.Value;
            this.StartFrequency = (float)_scStartFrequency.Value;
            this.ManualSpeedSetPoint = (float)_scDefaultManualSpeed.Value;
            this.ServoSpeedSetPoint = (float)_scDefaultServoSpeed.Value;

            DATA.Subscribe($"Device.{Module}.{Name}",
                          () => new AITServoMotorData
                          {
                              DeviceName = Name,
                              DeviceSchematicId = DeviceID,
                              DisplayName = Display,
                              IsServoOn = IsServoOn,
                              IsAlarm = IsAlarm,
                              IsWithoutOrigin = IsWithoutOrigin,
                              IsPulseOn = IsPulseOn,
                              PositionFeedback = PositionFeedback,
                              PositionSetPoint = PositionSetPoint,
                              PulseFeedback = PulseFeedback,
                              ManualSpeedSetPoint = ManualSpeedSetPoint,
                              ManualSpeedFeedback = ManualSpeedFeedback,
                              State = State,
                              ServoSpeedFeedback = ServoSpeedFeedback,
                              ServoSpeedSetPoint = ServoSpeedSetPoint
                          },
                          SubscriptionAttribute.FLAG.IgnoreSaveDB);

            DEVICE.Register($"{Name}.{"SetServoOn"}", OnSetServoOn);
            DEVICE.Register($"{Name}.{"Home"}", OnHome);
            DEVICE.Register($"{Name}.{"SetServoOff"}", OnSetServoOff);
            DEVICE.Register($"{Name}.{"MoveTo"}", OnMoveTo);
            DEVICE.Register($"{Name}.{"MoveOffset"}", OnMoveOffset);
            DEVICE.Register($"{Name}.{"Reset"}", OnReset);
            DEVICE.Register($"{Name}.{"Stop"}", OnStop);

            _fsm.Start();

            _thread = new Thread(_fsm.Loop);
            _thread.Name = _fsm.Name;
            _thread.Start();

            while (!_thread.IsAlive)
                Thread.Sleep(1);

            return true;
        }

        /// <summary>
        /// Asks the loop to stop and allows 100 ms for the thread to exit. If it is still alive, it
        /// aborts the thread, and any exception from the abort is logged rather than thrown.
        /// </summary>
        public void Terminate()
        {
            _fsm.Stop();

            if (_thread.IsAlive)
            {
                Thread.Sleep(100);

                if (_thread.IsAlive)
                {
                    try
                    {
                        _thread.Abort();
                    }
                    catch (Exception ex)
                    {
                        LOG.Error(string.Format("IoServoMotor terminate has exception."), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the configuration to the analog outputs on every call, so a changed setting takes
        /// effect at the next call. The servo speed is skipped while Moving, so the speed set by
        /// DoMoveTo or DoMoveOffset stays in place during the move.
        /// </summary>
        public void Monitor()
        {
            this.Acceleration = (float)_scAcceleration.Value;
            this.Deceleration = (float)_scDeceleration.Value;
            this.StartFrequency = (float)_scStartFrequency.Value;
            this.ManualSpeedSetPoint = (float)_scDefaultManualSpeed.Value;
            if (_fsm.State != (int)ServoState.Moving)
                this.ServoSpeedSetPoint = (float)_scDefaultServoSpeed.Value;

            _aoDefaultOriginSpeed.Value = (float)_scDefaultOriginSpeed.Value;
            _aoAccDecTime.Value = (float)_scAccDecTime.Value;
            _aoCwLimitPosition.Value = (float)_scCwLimitPosition.Value;
            _aoCcwLimitPosition.Value = (float)_scCcwLimitPosition.Value;


            // A code counts as active above 0.1. Because && binds tighter than ||, an event is
            // posted when Q is set, or when M is set and the code differs from the last one
            // reported by more than 0.1. For example, last 3 and now 5 gives a difference of 2, so
            // 5 is reported.
            _trigWarningCode.CLK = _aiWarningCode.Value>0.1;
            if (_trigWarningCode.Q|| _trigWarningCode.M && Math.Abs(_lastWarningCode- _aiWarningCode.Value)>0.1)
            {
                _lastWarningCode = _aiWarningCode.Value;
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} warning {1}", Display, _lastWarningCode));
            }

            _trigAlarmCode.CLK = _aiAlarmCode.Value > 0.1;
            if (_trigAlarmCode.Q || _trigAlarmCode.M && Math.Abs(_lastAlarmCode - _aiAlarmCode.Value) > 0.1)
            {
                _lastAlarmCode = _aiAlarmCode.Value;
                EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0} alarm {1}", Display, _lastAlarmCode));
            }

            _trigCCWLimit.CLK = _diCCWLimitSignal.Value;
            if (_trigCCWLimit.Q)
            {
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} in CCW Limit", Display));
            }

            _trigCWLimit.CLK = _diCWLimitSignal.Value;
            if (_trigCWLimit.Q)
            {
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} in CW Limit", Display));
            }

            // Only logs. The rising and falling flags of the pulse output input mark when motion
            // starts and stops.
            _trigPulseOutput.CLK = _diPulseOutputOn.Value;
            if (_trigPulseOutput.R)
            {
                LOG.Write(string.Format("{0} Moving", Display));
            }

            if (_trigPulseOutput.T)
            {
                LOG.Write(string.Format("{0} Stop Moving", Display));
            }
        }

        /// <summary>
        /// Besides posting Reset, which only the Error state handles, it sets RST on the code and
        /// limit triggers but not on _trigPulseOutput.
        /// </summary>
        public void Reset()
        {
            PostMsg(ServoMsg.Reset);

            _trigWarningCode.RST = true;
            _trigAlarmCode.RST = true;
            _trigCWLimit.RST = true;
            _trigCCWLimit.RST = true;
        }

        /// <summary>
        /// Uses a wider tolerance than MonitorMoving. For example, position 50 with pulse feedback
        /// 50.005 matches, provided the set point also matches, the pulse output is off and the
        /// state is Homed.
        /// </summary>
        public bool IsStoppedAtPosition(double position)
        {
            return Math.Abs(position - PulseFeedback) < 0.01 && Math.Abs(position - PositionSetPoint) < 0.01 && !_diPulseOutputOn.Value && IsHomedState();
        }

        /// <summary>
        /// Edge detector for the pulse output input, read only by Monitor for the moving and
        /// stopped log lines.
        /// </summary>
        private RD_TRIG _trigPulseOutput = new RD_TRIG();
        /// <summary>
        /// Device operation handlers registered in Initialize. Each sets reason on every path and
        /// returns false when the current state rules the command out. This one has no state check.
        /// </summary>
        private bool? OnSetServoOn(out string reason, int time, object[] param)
        {
            reason = $"{Display} Servo on";
            PostMsg(ServoMsg.ServoOn);
            return true;
        }
        private bool? OnHome(out string reason, int time, object[] param)
        {
            if (_fsm.State == (int)ServoState.ServoOff || _fsm.State == (int)ServoState.Error)
            {
                reason = string.Format("Can not home {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            reason = String.Format("{0} Home", Display);
            PostMsg(ServoMsg.Home);
            return true;
        }
        private bool? OnSetServoOff(out string reason, int time, object[] param)
        {
            reason = $"{Display} Servo off";
            PostMsg(ServoMsg.ServoOff);
            return true;
        }
        private bool? OnMoveTo(out string reason, int time, object[] param)
        {
            if (_fsm.State != (int)ServoState.Homed)
            {
                reason = string.Format("Can not move {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            double velocity = Convert.ToDouble(param[0]);
            double position = Convert.ToDouble(param[1]);
            reason = String.Format("{0} Move to {1} at speed {2}", Display, position, velocity);
            PostMsg(ServoMsg.MoveTo, velocity, position);
            return true;
        }
        /// <summary>
        /// The offset is added to the pulse feedback when DoMoveOffset runs on the state machine
        /// thread, not when the command is accepted here.
        /// </summary>
        private bool? OnMoveOffset(out string reason, int time, object[] param)
        {
            if (_fsm.State != (int)ServoState.Homed)
            {
                reason = string.Format("Can not move {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            double velocity = Convert.ToDouble(param[0]);
            double offset = Convert.ToDouble(param[1]);
            reason = String.Format("{0} Move offset {1} at speed {2}", Display, offset, velocity);
            PostMsg(ServoMsg.MoveOffset, velocity, offset);
            return true;
        }
        /// <summary>
        /// Accepted only in Error, the one state with a Reset row.
        /// </summary>
        private bool? OnReset(out string reason, int time, object[] param)
        {
            if (_fsm.State != (int)ServoState.Error)
            {
                reason = string.Format("Can not reset {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            reason = String.Format("{0} Reset", Display);
            PostMsg(ServoMsg.Reset);
            return true;
        }
        /// <summary>
        /// Accepted only in Moving, where Stop runs DoStop and returns to Homed.
        /// </summary>
        private bool? OnStop(out string reason, int time, object[] param)
        {
            if (_fsm.State != (int)ServoState.Moving)
            {
                reason = string.Format("Can not stop {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }

            reason = String.Format("{0} Stop move", Display);
            PostMsg(ServoMsg.Stop);
            return true;
        }
    }
}
