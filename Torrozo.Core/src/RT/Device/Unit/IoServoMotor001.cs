/*
 * Drives one I/O-mapped servo axis. The constructor binds digital and analog channels and
 * configuration items from an XML node, then builds a state machine over ServoState: ServoOff,
 * NotHomed, Homing, Homed, Moving and Error. Initialize writes the configured parameters to analog
 * outputs, registers the alarm inputs, publishes a data snapshot and named operation handlers, and
 * starts the state machine loop on its own thread. Public calls and operation handlers either post
 * messages to the machine or write outputs directly. Each state's TIMER handler reads feedback and
 * posts Trig* messages that move the machine between states, while Monitor is called separately to
 * refresh parameters, finish output handshakes and report warning and alarm codes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Xml;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.Device.Common;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.Properties;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Channels checked for null before use (brake relay, jog, slot and most analog channels) are
    /// optional. Others are read directly, such as _diAlarm, _diServoOnFeedback, _doServoOn,
    /// _doLookingForOrigin and the AO channels written in MonitorSetScValue, so their XML bindings
    /// must be present.
    /// </summary>
    public class IoServoMotor001 : BaseDevice, IDevice
    {
        /// <summary>
        /// Every analog property divides reads by Scale and multiplies writes by it. At 1 values
        /// pass through unchanged; changing it rescales all set points and feedbacks in both
        /// directions together.
        /// </summary>
        private const int Scale = 1;

        #region I/O

        #region DI

        private DIAccessor _diOriginSignal;
        private DIAccessor _diCWLimitSignal;
        private DIAccessor _diCCWLimitSignal;
        private DIAccessor _diLocationComplete;  //位置决定的End Signal
        private DIAccessor _diAlarm;
        /// <summary>
        /// Backs IsPulseOn. MonitorMoving requires it to be low before it accepts arrival, and the
        /// edge trigger in Monitor uses it to log the start and end of motion.
        /// </summary>
        private DIAccessor _diPulseOutputOn;  //位置决定Pulse输出中
        private DIAccessor _diPulseOutputComplete;  //位置决定线路的End Signal
        /// <summary>
        /// Backs IsServoOn. Nearly every state monitor checks it and posts TrigServoOff when it
        /// drops.
        /// </summary>
        private DIAccessor _diServoOnFeedback;
        /// <summary>
        /// IsWithoutOrigin inverts this input. When high, it moves NotHomed and Homing to Homed;
        /// when low, it moves Homed to NotHomed and Moving to Error.
        /// </summary>
        private DIAccessor _diWithOrigin;
        private DIAccessor _diAlarmSW;
        private DIAccessor _diAlarmHW;  //error
        /// <summary>
        /// Handshake input for _doStopMove. Monitor lowers the output once this input reads high.
        /// </summary>
        private DIAccessor _diStopMoveFeedback;
        private DIAccessor _diCWLimitAlarm;
        private DIAccessor _diCCWLimitAlarm;
        private DIAccessor _diOriginFailAlarm;
        private DIAccessor _diAbsFailAlarm;
        private DIAccessor _diLostOriginAlarm;
        /// <summary>
        /// Handshake inputs for _doToSlot and _doLookingForOrigin. Monitor lowers each output once
        /// its feedback reads high.
        /// </summary>
        private DIAccessor _diToSlotFeedback;
        private DIAccessor _diLookingForOriginFeedback;


        #endregion

        #region DO

        /// <summary>
        /// Optional output. When it is unbound, IsBrakeRelayOn reads false and the brake relay
        /// handlers do nothing.
        /// </summary>
        private DOAccessor _doBreakRelay;  //Inductance load break relay
        /// <summary>
        /// Raised by DoServoOn and lowered by DoServoOff. The state monitors compare it with
        /// IsServoOn and the servo on/off timers to detect a command that was not followed.
        /// </summary>
        private DOAccessor _doServoOn;
        /// <summary>
        /// Manual jog outputs are optional. The jog handlers check them for null, and the data
        /// snapshot reports whether both of each pair are bound.
        /// </summary>
        private DOAccessor _doMoveUp;  //Manual control
        private DOAccessor _doMoveDown;  //Manual control
        private DOAccessor _doStopMoveUp;  //Manual control
        private DOAccessor _doStopMoveDown;  //Manual control
        private DOAccessor _doMoveLeft;
        private DOAccessor _doMoveRight;
        private DOAccessor _doStopMoveLeft;
        private DOAccessor _doStopMoveRight;
        /// <summary>
        /// Start command for a positioning move. MonitorMoving raises it once the set points are
        /// confirmed, and lowers it on arrival or timeout; DoStop and DoServoOff also lower it.
        /// </summary>
        private DOAccessor _doMoveToPosition;
        private DOAccessor _doDeviationCounterReset;
        /// <summary>
        /// Homing command. DoHome and ExecServoHome raise it. MonitorHoming, MonitorError and
        /// Monitor's handshake can each lower it.
        /// </summary>
        private DOAccessor _doLookingForOrigin;
        /// <summary>
        /// Raised only by the Stop operation handler and lowered by Monitor once
        /// _diStopMoveFeedback is high.
        /// </summary>
        private DOAccessor _doStopMove;
        /// <summary>
        /// Slot-move command, used only when it, _diToSlotFeedback and _aoToSlotNumber are all
        /// bound (the IsForSlot flag in the snapshot).
        /// </summary>
        private DOAccessor _doToSlot;
        #endregion

        #region AO

        /// <summary>
        /// DoMoveTo and DoMoveOffset write the move speed here. Outside the Moving state,
        /// MonitorSetScValue overwrites it on each pass with _scDefaultServoSpeed.
        /// </summary>
        private AOAccessor _aoServoSpeedSetPoint;
        private AOAccessor _aoManualSpeedSetPoint;
        private AOAccessor _aoAcceleration;
        private AOAccessor _aoDeceleration;
        private AOAccessor _aoStartFrequency;
        /// <summary>
        /// Target position for a move, compared against position and pulse feedback in
        /// MonitorMoving.
        /// </summary>
        private AOAccessor _aoPositionSetPoint;
        /// <summary>
        /// Software limit positions, copied from their configuration items on every Monitor pass.
        /// </summary>
        private AOAccessor _aoCcwLimitPosition;
        private AOAccessor _aoCwLimitPosition;
        private AOAccessor _aoDefaultOriginSpeed;
        private AOAccessor _aoAccDecTime;
        private AOAccessor _aoCorrectionValue;
        /// <summary>
        /// Slot number written by the MoveTo operation handler before it raises _doToSlot.
        /// </summary>
        private AOAccessor _aoToSlotNumber;


        #endregion

        #region AI

        /// <summary>
        /// Treated as the current position. DoMoveOffset adds the offset to it, and MonitorMoving
        /// compares it with PositionSetPoint to detect arrival.
        /// </summary>
        private AIAccessor _aiPulseFeedback;
        private AIAccessor _aiServoSpeedFeedback;
        private AIAccessor _aiManualSpeedFeedback;
        private AIAccessor _aiPositionFeedback;
        private AIAccessor _aiAccelerationFeedback;
        private AIAccessor _aiDecelerationFeedback;
        private AIAccessor _aiStartFrequencyFeedback;
        private AIAccessor _aiCommandPosition;

        /// <summary>
        /// Codes read in Monitor: any value above 0.1 counts as present. Monitor reads them without
        /// a null check, although ErrorCode guards the alarm code.
        /// </summary>
        private AIAccessor _aiServoWarningCode;
        private AIAccessor _aiServoAlarmCode;

        #endregion

        #endregion

        #region SC

        /// <summary>
        /// Written to _aoCorrectionValue on every Monitor pass.
        /// </summary>
        private SCItem<double> _scCorrectionValue; //机械方式补偿


        #endregion

        #region local variables

        /// <summary>
        /// Last warning and alarm codes that were reported. Monitor compares them with the live
        /// codes so that a changed nonzero code is reported again.
        /// </summary>
        private float _lastWarningCode;
        private float _lastAlarmCode;

        #endregion

        #region FSM

        /// <summary>
        /// Created in the constructor and looped on _thread after Initialize. Every FsmFunc below
        /// runs on that loop, not on the caller of Monitor.
        /// </summary>
        private IStateMachine _fsm;
        /// <summary>
        /// Converts enum state and message values to their underlying integers for the int-based
        /// table. The Debug.Assert only runs in debug builds, so release builds accept non-enum
        /// types as long as Convert.ToInt32 can convert them.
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
        /// <summary>
        /// The int forms forward straight to _fsm; the generic forms only convert enum members
        /// first.
        /// </summary>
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
        /// A null msg is registered as FSM_MSG.NONE. The struct constraint lets callers pass a
        /// nullable enum.
        /// </summary>
        protected void EnterExitTransition<T, V>(T state, FsmFunc enter, V? msg, FsmFunc exit) where V : struct
        {
            Debug.Assert(typeof(T).IsEnum && (!msg.HasValue || typeof(V).IsEnum));

            int stateInt = Convert.ToInt32(state);
            int msgInt = !msg.HasValue ? (int)FSM_MSG.NONE : Convert.ToInt32(msg);

            EnterExitTransition(stateInt, enter, msgInt, exit);
        }

        protected void EnterExitTransition(int state, FsmFunc enter, int msg, FsmFunc exit)
        {
            _fsm.EnterExitTransition(state, enter, msg, exit);
        }

        /// <summary>
        /// args reach the handler as its objs array in the same order. For example, MoveTo posts
        /// (speed, position) and DoMoveTo reads objs[0] as speed and objs[1] as position.
        /// </summary>
        public void PostMsg<T>(T msg, params object[] args) where T : struct
        {
            Debug.Assert(typeof(T).IsEnum);

            int msgInt = Convert.ToInt32(msg);

            PostMsg(msgInt, args);
        }

        public void PostMsg(int msg, params object[] args)
        {
            _fsm.PostMsg(msg, args);
        }

        #endregion

        /// <summary>
        /// Integer value of the current ServoState; IsHomedState and the guard checks cast it back
        /// to ServoState.
        /// </summary>
        public int State
        {
            get
            {
                return _fsm.State;
            }
        }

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
        /// Reads false when the relay output is not bound, rather than failing.
        /// </summary>
        public bool IsBrakeRelayOn
        {
            get
            {
                return _doBreakRelay != null && _doBreakRelay.Value;
            }
        }

        /// <summary>
        /// True while _diWithOrigin is low, meaning no origin has been established.
        /// </summary>
        public bool IsWithoutOrigin
        {
            get
            {
                return !_diWithOrigin.Value;
            }
        }

        /// <summary>
        /// This and the following analog properties read 0 when their channel is unbound, and their
        /// setters silently do nothing.
        /// </summary>
        public float Acceleration
        {
            get
            {
                return _aoAcceleration == null ? 0f : _aoAcceleration.Value / Scale;
            }
            set
            {
                if (_aoAcceleration != null) _aoAcceleration.Value = value * Scale;
            }
        }

        public float Deceleration
        {
            get
            {
                return _aoDeceleration == null ? 0f : _aoDeceleration.Value / Scale;
            }
            set
            {
                if (_aoDeceleration != null) _aoDeceleration.Value = value * Scale;
            }
        }

        public float StartFrequency
        {
            get
            {
                return _aoStartFrequency == null ? 0f : _aoStartFrequency.Value / Scale;
            }
            set
            {
                if (_aoStartFrequency != null) _aoStartFrequency.Value = value * Scale;
            }
        }

        public float ServoSpeedSetPoint
        {
            get
            {
                return _aoServoSpeedSetPoint == null ? 0f : _aoServoSpeedSetPoint.Value / Scale;
            }
            set
            {
                if (_aoServoSpeedSetPoint != null) _aoServoSpeedSetPoint.Value = value * Scale;
            }
        }

        public float ManualSpeedSetPoint
        {
            get
            {
                return _aoManualSpeedSetPoint == null ? 0f : _aoManualSpeedSetPoint.Value / Scale;
            }
            set
            {
                if (_aoManualSpeedSetPoint != null) _aoManualSpeedSetPoint.Value = value * Scale;
            }
        }

        public float PositionSetPoint
        {
            get
            {
                return _aoPositionSetPoint == null ? 0f : _aoPositionSetPoint.Value / Scale;
            }
            set
            {
                if (_aoPositionSetPoint != null) _aoPositionSetPoint.Value = value * Scale;
            }
        }

        /// <summary>
        /// Feedback properties have no setter; they only read the bound input, scaled.
        /// </summary>
        public float PulseFeedback
        {
            get
            {
                return _aiPulseFeedback == null ? 0f : _aiPulseFeedback.Value / Scale;
            }
        }

        public float ServoSpeedFeedback
        {
            get
            {
                return _aiServoSpeedFeedback == null ? 0f : _aiServoSpeedFeedback.Value / Scale;
            }
        }

        public float ManualSpeedFeedback
        {
            get
            {
                return _aiManualSpeedFeedback == null ? 0f : _aiManualSpeedFeedback.Value / Scale;
            }
        }

        public float PositionFeedback
        {
            get
            {
                return _aiPositionFeedback == null ? 0f : _aiPositionFeedback.Value / Scale;
            }
        }

        /// <summary>
        /// Raw alarm code, not divided by Scale, and 0 when the channel is unbound.
        /// </summary>
        public float ErrorCode => _aiServoAlarmCode == null ? 0f : _aiServoAlarmCode.Value;

        #region TIMER

        /// <summary>
        /// Started with milliseconds: each timeout item is in seconds and is multiplied by 1000, so
        /// a servo-on timeout of 5 starts the timer at 5000.
        /// </summary>
        private DeviceTimer _timerServoOn = new DeviceTimer();
        private DeviceTimer _timerServoOff = new DeviceTimer();
        /// <summary>
        /// MonitorHoming also uses this timer's elapsed time as a 1000 ms settle window after
        /// homing starts.
        /// </summary>
        private DeviceTimer _timerHome = new DeviceTimer();
        private DeviceTimer _timerResetAlarm = new DeviceTimer();
        private DeviceTimer _timerMove = new DeviceTimer();
        private DeviceTimer _timerStop = new DeviceTimer();

        #endregion

        #region Sub Parameters

        /// <summary>
        /// Timeouts are in seconds, as the warning texts that print them show. _scServoOnTimeout
        /// bounds both switching the servo on and switching it off.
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

        #endregion

        #region local variables

        /// <summary>
        /// Alarm inputs are added in Initialize, polled in Monitor and cleared by Reset.
        /// </summary>
        private GroupDiTrigger _triggers = new GroupDiTrigger();
        /// <summary>
        /// Edge triggers on "code present" (value above 0.1). Q marks the pass where the code
        /// appears, and M lets a changed code that is still present be reported again.
        /// </summary>
        private R_TRIG _trigWarningCode = new R_TRIG();
        private R_TRIG _trigAlarmCode = new R_TRIG();
        protected Thread _thread = null;


        #endregion

        /// <summary>
        /// Its R and T outputs mark the rising and falling edges of _diPulseOutputOn, which Monitor
        /// logs as start and stop of motion.
        /// </summary>
        private RD_TRIG _trigPulseOutput = new RD_TRIG();

        /// <summary>
        /// Builds the transition table before reading any XML, so _fsm exists before any field is
        /// bound. Nothing here starts the loop; that happens in Initialize.
        /// </summary>
        public IoServoMotor001(string module, XmlElement node)
        {
            // The machine starts in ServoOff, whatever the hardware state. MonitorServoOff moves
            // it to NotHomed on the first pass if the servo feedback is already on.
            _fsm = new StateMachine<IoServoMotor001>("ServoMotorFSM", (int)ServoState.ServoOff, 500);

            // A pattern shared by all states: command messages run a handler that writes outputs
            // and keep the state, and the Trig* messages posted by the TIMER monitors change the
            // state with no handler.
            Transition(ServoState.ServoOff, FSM_MSG.TIMER, MonitorServoOff, ServoState.ServoOff);
            Transition(ServoState.ServoOff, ServoMsg.ServoOn, DoServoOn, ServoState.ServoOff);
            Transition(ServoState.ServoOff, ServoMsg.TrigServoOn, null, ServoState.NotHomed);

            // NotHomed leaves on servo feedback loss, origin present, or alarm. Home is the only
            // command here that changes state directly, to Homing.
            Transition(ServoState.NotHomed, FSM_MSG.TIMER, MonitorNotHomed, ServoState.NotHomed);
            Transition(ServoState.NotHomed, ServoMsg.Home, DoHome, ServoState.Homing);
            Transition(ServoState.NotHomed, ServoMsg.ServoOff, DoServoOff, ServoState.NotHomed);
            Transition(ServoState.NotHomed, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.NotHomed, ServoMsg.TrigHomed, null, ServoState.Homed);
            Transition(ServoState.NotHomed, ServoMsg.TrigError, null, ServoState.Error);

            // Homing has no Home row, so a second Home message has no transition while homing is
            // in progress.
            Transition(ServoState.Homing, FSM_MSG.TIMER, MonitorHoming, ServoState.Homing);
            Transition(ServoState.Homing, ServoMsg.ServoOff, DoServoOff, ServoState.Homing);
            Transition(ServoState.Homing, ServoMsg.Error, null, ServoState.Error);
            Transition(ServoState.Homing, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Homing, ServoMsg.TrigHomed, null, ServoState.Homed);
            Transition(ServoState.Homing, ServoMsg.TrigError, null, ServoState.Error);

            // Homed is the only state with rows for MoveTo and MoveOffset, and both enter Moving
            // at once. The public guards check for this state before posting.
            Transition(ServoState.Homed, FSM_MSG.TIMER, MonitorHomed, ServoState.Homed);
            Transition(ServoState.Homed, ServoMsg.ServoOff, DoServoOff, ServoState.Homed);
            Transition(ServoState.Homed, ServoMsg.MoveTo, DoMoveTo, ServoState.Moving);
            Transition(ServoState.Homed, ServoMsg.MoveOffset, DoMoveOffset, ServoState.Moving);
            Transition(ServoState.Homed, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Homed, ServoMsg.TrigNotHomed, null, ServoState.NotHomed);
            Transition(ServoState.Homed, ServoMsg.TrigError, null, ServoState.Error);
            Transition(ServoState.Homed, ServoMsg.Home, DoHome, ServoState.Homing);

            // In Moving, Stop runs DoStop and returns to Homed without waiting for motion to end.
            // Losing the origin goes to Error rather than NotHomed.
            Transition(ServoState.Moving, ServoMsg.Home, DoHome, ServoState.Homing);
            Transition(ServoState.Moving, FSM_MSG.TIMER, MonitorMoving, ServoState.Moving);
            Transition(ServoState.Moving, ServoMsg.Stop, DoStop, ServoState.Homed);
            Transition(ServoState.Moving, ServoMsg.ServoOff, DoServoOff, ServoState.Moving);
            Transition(ServoState.Moving, ServoMsg.Error, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigServoOff, null, ServoState.ServoOff);
            Transition(ServoState.Moving, ServoMsg.TrigNotHomed, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigError, null, ServoState.Error);
            Transition(ServoState.Moving, ServoMsg.TrigAtPosition, null, ServoState.Homed);

            // The only TIMER row whose target differs from its source: Error is left for NotHomed
            // through MonitorError.
            Transition(ServoState.Error, FSM_MSG.TIMER, MonitorError, ServoState.NotHomed);
            Transition(ServoState.Error, ServoMsg.ServoOff, DoServoOff, ServoState.Error);
            Transition(ServoState.Error, ServoMsg.TrigServoOff, null, ServoState.ServoOff);

            // Module is taken from the node's "module" attribute; the module constructor argument
            // is not used.
            Module = node.GetAttribute("module");
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            // Each Parse* call looks up the named attribute on the same node. The XML keys match
            // the field names without the leading underscore, with the exceptions noted below.
            _diOriginSignal = ParseDiNode("diOriginSignal", node);
            _diCWLimitSignal = ParseDiNode("diCWLimitSignal", node);//固高没有左右极限报警信号
            _diCCWLimitSignal = ParseDiNode("diCCWLimitSignal", node);
            _diLocationComplete = ParseDiNode("diLocationComplete", node);
            _diAlarm = ParseDiNode("diAlarm", node);
            _diPulseOutputOn = ParseDiNode("diPulseOutputOn", node);
            _diPulseOutputComplete = ParseDiNode("diPulseOutputComplete", node);
            _diServoOnFeedback = ParseDiNode("diServoOnFeedback", node);
            _diWithOrigin = ParseDiNode("diWithOrigin", node);
            _diAlarmSW = ParseDiNode("diAlarmSW", node);
            _diAlarmHW = ParseDiNode("diAlarmHW", node);
            _diStopMoveFeedback = ParseDiNode("diStopMoveFeedback", node);
            _diCWLimitAlarm = ParseDiNode("diCWLimitAlarm", node);
            _diCCWLimitAlarm = ParseDiNode("diCCWLimitAlarm", node);
            _diOriginFailAlarm = ParseDiNode("diOriginFailAlarm", node);
            _diAbsFailAlarm = ParseDiNode("diAbsFailAlarm", node);
            _diLostOriginAlarm = ParseDiNode("diLostOriginAlarm", node);
            _diToSlotFeedback = ParseDiNode("diToSlotFeedback", node);
            _diLookingForOriginFeedback = ParseDiNode("diLookingForOriginFeedback", node);

            _doBreakRelay = ParseDoNode("doBreakRelay", node);
            _doServoOn = ParseDoNode("doServoOn", node);
            _doMoveUp = ParseDoNode("doMoveUp", node);
            _doMoveDown = ParseDoNode("doMoveDown", node);
            _doStopMoveUp = ParseDoNode("doStopMoveUp", node);
            _doStopMoveDown = ParseDoNode("doStopMoveDown", node);
            _doMoveLeft = ParseDoNode("doMoveLeft", node);
            _doMoveRight = ParseDoNode("doMoveRight", node);
            _doStopMoveLeft = ParseDoNode("doStopMoveLeft", node);
            _doStopMoveRight = ParseDoNode("doStopMoveRight", node);
            _doMoveToPosition = ParseDoNode("doMoveToPosition", node);
            _doDeviationCounterReset = ParseDoNode("doDeviationCounterReset", node);
            _doLookingForOrigin = ParseDoNode("doLookingForOrigin", node);
            _doStopMove = ParseDoNode("doStopMove", node);
            _doToSlot = ParseDoNode("doToSlot", node);

            _aoServoSpeedSetPoint = ParseAoNode("aoServoSpeedSetPoint", node);
            _aoManualSpeedSetPoint = ParseAoNode("aoManualSpeedSetPoint", node);
            _aoAcceleration = ParseAoNode("aoAcceleration", node);
            _aoDeceleration = ParseAoNode("aoDeceleration", node);
            _aoStartFrequency = ParseAoNode("aoStartFrequency", node);
            _aoPositionSetPoint = ParseAoNode("aoPositionSetPoint", node);
            _aoCcwLimitPosition = ParseAoNode("aoCcwLimitPosition", node);
            _aoCwLimitPosition = ParseAoNode("aoCwLimitPosition", node);
            // The XML key is "aoOriginSpeed", and for the configuration item below it is
            // "scOriginSpeed", not the field names' DefaultOriginSpeed.
            _aoDefaultOriginSpeed = ParseAoNode("aoOriginSpeed", node);
            _aoAccDecTime = ParseAoNode("aoAccDecTime", node);
            _aoCorrectionValue = ParseAoNode("aoCorrectionValue", node);
            _aoToSlotNumber = ParseAoNode("aoToSlotNumber", node);

            _aiPulseFeedback = ParseAiNode("aiPulseFeedback", node);
            _aiServoSpeedFeedback = ParseAiNode("aiServoSpeedFeedback", node);
            _aiManualSpeedFeedback = ParseAiNode("aiManualSpeedFeedback", node);
            _aiPositionFeedback = ParseAiNode("aiPositionFeedback", node);
            _aiAccelerationFeedback = ParseAiNode("aiAccelerationFeedback", node);
            _aiDecelerationFeedback = ParseAiNode("aiDecelerationFeedback", node);
            _aiStartFrequencyFeedback = ParseAiNode("aiStartFrequencyFeedback", node);
            _aiCommandPosition = ParseAiNode("aiCommandPosition", node);
            _aiServoWarningCode = ParseAiNode("aiServoWarningCode", node);
            _aiServoAlarmCode = ParseAiNode("aiServoAlarmCode", node);

            // Several of these items are read without a null check in MoveTo, the timer starts,
            // Initialize and MonitorSetScValue, so they must resolve.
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
            _scCorrectionValue = ParseScNodeDouble("scCorrectionValue", node);
        }

        #region IDevice Members

        /// <summary>
        /// Moving does not count as homed here, even though it can only be entered from Homed.
        /// </summary>
        public bool IsHomedState()
        {
            return _fsm.State == (int)ServoState.Homed;
        }

        /// <summary>
        /// Only the Moving state has a row for Stop. The method returns true as soon as the message
        /// is posted, whatever the current state.
        /// </summary>
        public bool InvokeStop()
        {
            PostMsg(ServoMsg.Stop);
            return true;
        }

        /// <summary>
        /// Rejects only ServoOff and Error. A true result means the Home message was posted, not
        /// that homing finished; from Homing there is no Home row to act on it.
        /// </summary>
        public bool Home(out string reason)
        {
            if (_fsm.State == (int)ServoState.ServoOff || _fsm.State == (int)ServoState.Error)
            {
                reason = string.Format("Can not home {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }
            reason = string.Format("{0} Home", Display);
            PostMsg(ServoMsg.Home);
            return true;
        }

        /// <summary>
        /// Accepts only Homed and always uses the configured default speed. For example, position
        /// 120.5 with a default speed of 50 posts (50.0, 120.5); DoMoveTo then writes 50 to the
        /// speed set point and 120.5 to the target.
        /// </summary>
        public bool MoveTo(double position, out string reason)
        {
            if (_fsm.State != (int)ServoState.Homed)
            {
                reason = string.Format("Can not move {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }
            double speed = _scDefaultServoSpeed.Value;
            reason = string.Format("{0} Move to {1} at speed {2}", Display, position, speed);
            // Both arguments are boxed doubles, which DoMoveTo's (double) casts require.
            PostMsg(ServoMsg.MoveTo, speed, position);
            return true;
        }

        #endregion

        #region FSM Engine

        /// <summary>
        /// If the output write is refused, it returns false without starting the timer, so
        /// MonitorServoOff's timeout check stays idle.
        /// </summary>
        private bool DoServoOn(object[] objs)
        {
            string reason = string.Empty;
            if (!_doServoOn.SetValue(true, out reason))
            {
                return false;
            }
            _timerServoOn.Start(_scServoOnTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Runs every TIMER pass in ServoOff. If the on command is still high after the timeout
        /// without feedback, it drops the command and warns. Once feedback arrives it posts
        /// TrigServoOn, which moves the machine to NotHomed.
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
        /// Raises the homing command and arms the home timeout. Monitor may lower the command again
        /// as soon as _diLookingForOriginFeedback confirms it, so the command acts as a handshake
        /// pulse.
        /// </summary>
        private bool DoHome(object[] objs)
        {
            string reason = string.Empty;
            if (!_doLookingForOrigin.SetValue(true, out reason))
            {
                return false;
            }
            _timerHome.Start(_scHomeTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Lowers servo-on first, then the move command. If the first write is refused, the reason
        /// is logged and the second is skipped. The servo-off timer reuses the servo-on timeout,
        /// and the state does not change until a monitor sees the feedback drop.
        /// </summary>
        private bool DoServoOff(object[] objs)
        {
            string reason = string.Empty;
            if (!_doServoOn.SetValue(false, out reason))
            {
                LOG.Write(reason);
                return false;
            }
            if (!_doMoveToPosition.SetValue(false, out reason))
            {
                return false;
            }
            _timerServoOff.Start(_scServoOnTimeout.Value * 1000);
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first match posts and returns, so at most one Trig
        /// message is posted per pass. With origin and alarm both present, TrigHomed wins;
        /// MonitorHomed then posts TrigError on its next pass.
        /// </summary>
        private bool MonitorNotHomed(object[] objs)
        {
            // If the off command is still unconfirmed after the timeout, the servo is switched
            // back on and a warning is raised, so the output again matches the feedback.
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
            if (!IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigHomed);
                return true;
            }
            if (IsAlarm)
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
            // A homing timeout only drops the command and warns. The machine stays in Homing until
            // servo loss, origin or alarm is seen.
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
            if (!IsWithoutOrigin)
            {
                // Within the first 1000 ms after DoHome, a With-origin input that is already high
                // does not end Homing. After that, the command is lowered as TrigHomed is posted.
                if (_timerHome.GetElapseTime() < 1000)
                {
                    return true;
                }

                PostMsg(ServoMsg.TrigHomed);
                _doLookingForOrigin.Value = false;
                return true;
            }
            if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Same order as MonitorNotHomed, but losing the origin posts TrigNotHomed instead of
        /// confirming homing.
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
            if (IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigNotHomed);
                return true;
            }
            if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Each pass: confirm arrival; otherwise send the move command once the set points are
        /// echoed; enforce the move timeout; then check servo, origin and alarm. Arrival is tested
        /// before those checks, so a move that has reached its target ends in Homed on that pass.
        /// </summary>
        private bool MonitorMoving(object[] objs)
        {
            // Each flag is true when the two values differ by less than 0.0001. For example, a
            // target of 120.5 with a feedback of 120.50005 differs by 0.00005 and counts as equal.
            bool bsSpeed = Math.Abs(ServoSpeedSetPoint - ServoSpeedFeedback) < 1E-04;
            bool bsPos = Math.Abs(PositionSetPoint - PositionFeedback) < 1E-04;
            bool bsPulseCMD = Math.Abs(PositionSetPoint - PulseFeedback) < 1E-04;
            string reason = string.Empty;
            // Arrival requires the pulse feedback to reach the target and the pulse output to be
            // off. The move command is lowered before TrigAtPosition returns the machine to Homed.
            if (bsPulseCMD && !_diPulseOutputOn.Value)
            {
                _doMoveToPosition.SetValue(false, out reason);
                PostMsg(ServoMsg.TrigAtPosition);
                LOG.Write(string.Format("{0} Moved to position {1}", Display, PositionSetPoint));
                return true;
            }
            // The move command is sent only after the speed and position feedback agree with the
            // values written by DoMoveTo or DoMoveOffset. Requiring the command to be low means it
            // is sent and timed only once per move.
            if (bsSpeed && bsPos && !_doMoveToPosition.Value)
            {
                _doMoveToPosition.SetValue(true, out reason);

                _timerMove.Start(_scMoveTimeout.Value * 1000);
                LOG.Write(string.Format("{0} Send moving command ", Display));
            }
            if (_doMoveToPosition.Value && _timerMove.IsTimeout())
            {
                _doMoveToPosition.SetValue(false, out reason);
                EV.PostMessage("System", EventEnum.DefaultWarning, string.Format("Can not move {0} to position in {1} seconds", Display, _scMoveTimeout.Value));
                // A timeout lowers the command and posts Error, which the Moving table sends to
                // the Error state.
                PostMsg(ServoMsg.Error);
                return true;
            }
            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return true;
            }
            if (IsWithoutOrigin)
            {
                PostMsg(ServoMsg.TrigNotHomed);
                return true;
            }
            if (IsAlarm)
            {
                PostMsg(ServoMsg.TrigError);
                return true;
            }

            return true;
        }
        /// <summary>
        /// Expects objs[0] as speed and objs[1] as position, both boxed doubles, narrowed to float
        /// for the analog set points.
        /// </summary>
        private bool DoMoveTo(object[] objs)
        {
            ServoSpeedSetPoint = (float)((double)objs[0]);
            PositionSetPoint = (float)((double)objs[1]);
            LOG.Write(string.Format("{0} Moving to {1}", Display, PositionSetPoint));
            return true;
        }

        /// <summary>
        /// The offset is relative to the pulse feedback at the time the message is handled, not
        /// when it was posted. For example, pulse 200 with offset -15 sets a target of 185.
        /// </summary>
        private bool DoMoveOffset(object[] objs)
        {
            double speed = (double)objs[0];
            double offset = (double)objs[1];

            double position = PulseFeedback + offset;
            PositionSetPoint = (float)position;
            ServoSpeedSetPoint = (float)speed;
            return true;
        }

        /// <summary>
        /// Only lowers the move command; it does not raise _doStopMove. The Stop row returns to
        /// Homed regardless of the result of the write.
        /// </summary>
        private bool DoStop(object[] objs)
        {
            string reason = string.Empty;
            _doMoveToPosition.SetValue(false, out reason);
            return true;
        }

        /// <summary>
        /// On every pass in Error it lowers the homing command. While servo feedback is off it
        /// posts TrigServoOff and returns false; otherwise it returns whether the alarm input is
        /// clear, and the TIMER row for this handler targets NotHomed.
        /// </summary>
        private bool MonitorError(object[] objs)
        {
            if (!IsServoOn)
            {
                PostMsg(ServoMsg.TrigServoOff);
                return false;
            }
            _doLookingForOrigin.Value = false;
            return !IsAlarm;
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Must run after construction and before Terminate, which relies on _thread. The set
        /// points are written before the loop starts, so the first move uses the configured rates.
        /// </summary>
        public bool Initialize()
        {
            Acceleration = (float)_scAcceleration.Value;
            Deceleration = (float)_scDeceleration.Value;
            StartFrequency = (float)_scStartFrequency.Value;
            ManualSpeedSetPoint = (float)_scDefaultManualSpeed.Value;
            ServoSpeedSetPoint = (float)_scDefaultServoSpeed.Value;
            _triggers.Module = Module;
            // Each alarm input is raised as a DefaultAlarm event with the display name prefixed to
            // its resource text.
            _triggers.Add(_diAlarmSW, Display + Resources.IoServoMotor001_Initialize_ErrorSWAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diAlarmHW, Display + Resources.IoServoMotor001_Initialize_ErrorHWAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diCWLimitAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorCWLimitAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diCCWLimitAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorCCWLimitAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diOriginFailAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorOriginFailAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diAbsFailAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorAbsFailAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diLostOriginAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorLostOriginAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diAlarm, Display + Resources.IoServoMotor001_Initialize_ErrorMotorAlarm, EventEnum.DefaultAlarm, true);
            DATA.Subscribe(string.Format("Device.{0}.{1}", Module, Name), () =>
            {
                return new AITServoMotorData()
                {
                    DeviceName = Name,
                    DeviceSchematicId = DeviceID,
                    DisplayName = Display,
                    IsServoOn = IsServoOn,
                    IsAlarm = IsAlarm,
                    IsWithoutOrigin = IsWithoutOrigin,
                    IsPulseOn = IsPulseOn,
                    IsBrakeRelayOn = IsBrakeRelayOn,
                    IsEnableBrakeRelay = _doBreakRelay != null,
                    IsEnableUpDown = _doMoveUp != null && _doMoveDown != null,
                    IsMoveUp = _doMoveUp != null && _doMoveUp.Value,
                    IsMoveDown = _doMoveDown != null && _doMoveDown.Value,
                    IsEnableLeftRight = _doMoveLeft != null && _doMoveRight != null,
                    IsMoveLeft = _doMoveLeft != null && _doMoveLeft.Value,
                    IsMoveRight = _doMoveRight != null && _doMoveRight.Value,
                    IsForSlot = _doToSlot != null && _diToSlotFeedback != null && _aoToSlotNumber != null,

                    ErrorCode = this.ErrorCode,
                    PositionFeedback = PositionFeedback,
                    PositionSetPoint = PositionSetPoint,
                    PulseFeedback = PulseFeedback,
                    ManualSpeedSetPoint = ManualSpeedSetPoint,
                    ManualSpeedFeedback = ManualSpeedFeedback,
                    State = State,
                    ServoSpeedFeedback = ServoSpeedFeedback,
                    ServoSpeedSetPoint = ServoSpeedSetPoint
                };
            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            // Operation keys are "{Name}.{Operation}", so an axis named Axis1 exposes
            // "Axis1.Home". Some of these handlers write outputs directly instead of posting state
            // machine messages.
            DEVICE.Register(string.Format("{0}.{1}", Name, "SetServoOn"), ExecServoSetServoOn);
            DEVICE.Register(string.Format("{0}.{1}", Name, "Home"), ExecServoHome);
            DEVICE.Register(string.Format("{0}.{1}", Name, "SetServoOff"), ExecServoSetServoOff);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveTo"), ExecServoMoveTo);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveOffset"), ExecServoMoveOffset);
            DEVICE.Register(string.Format("{0}.{1}", Name, "Stop"), ExecServoExecCmdStop);
            DEVICE.Register(string.Format("{0}.{1}", Name, "SetBrakeRelayOn"), ExecServoSetBrakeRelayOn);
            DEVICE.Register(string.Format("{0}.{1}", Name, "SetBrakeRelayOff"), ExecServoSetBrakeRelayOff);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveLeft"), ExecServoMoveLeft);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveLeftStop"), ExecServoMoveLeftStop);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveRight"), ExecServoMoveRight);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveRightStop"), ExecServoMoveRightStop);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveUp"), ExecServoMoveUp);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveUpStop"), ExecServoMoveUpStop);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveDown"), ExecServoMoveDown);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveDownStop"), ExecServoMoveDownStop);

            // The loop runs on a dedicated thread named after the machine. The spin-wait ensures
            // Initialize returns only after that thread is running.
            _fsm.Start();
            _thread = new Thread(_fsm.Loop);
            _thread.Name = _fsm.Name;
            _thread.Start();
            while (!_thread.IsAlive) Thread.Sleep(1);

            return true;
        }

        /// <summary>
        /// Asks the loop to stop and allows it 100 ms before aborting the thread. An exception from
        /// Abort is logged, not rethrown.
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
                    catch (Exception e)
                    {
                        LOG.Error(string.Format("IoServoMotor terminate has exception."), e);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on its caller's thread, not the state machine loop. It shares outputs with the
        /// handlers: _doLookingForOrigin is lowered here and in the homing handlers, and
        /// ServoSpeedSetPoint is written both here and by DoMoveTo.
        /// </summary>
        public void Monitor()
        {
            _triggers.Monitor();

            // Refreshed every pass, so a parameter change takes effect on the next Monitor call
            // without a restart.
            MonitorSetScValue();

            // Completes the stop handshake: the command stays high only until the controller
            // acknowledges it.
            if (_doStopMove.Value && _diStopMoveFeedback.Value) //固高里清除不用给初始化为0
            {
                _doStopMove.Value = false;
            }

            // Same handshake for a slot move, skipped when either slot channel is unbound.
            if (_doToSlot != null && _doToSlot.Value && _diToSlotFeedback != null && _diToSlotFeedback.Value)
            {
                _doToSlot.Value = false;
            }

            if (_doLookingForOrigin.Value && _diLookingForOriginFeedback.Value) //固高里清除不用给初始化为0
            {
                _doLookingForOrigin.Value = false;
            }

            // For example, a code going 0, 12, 12, 15 reports 12 on the rising pass, nothing while
            // it stays 12, and 15 when it changes by more than 0.1.
            _trigWarningCode.CLK = _aiServoWarningCode.Value > 0.1;
            if (_trigWarningCode.Q || (_trigWarningCode.M && Math.Abs(_lastWarningCode - _aiServoWarningCode.Value) > 0.1))
            {
                _lastWarningCode = _aiServoWarningCode.Value;
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} warning {1}", Display, _lastWarningCode));
            }

            // Same logic for the alarm code, but raised as DefaultAlarm against the module.
            _trigAlarmCode.CLK = _aiServoAlarmCode.Value > 0.1;
            if (_trigAlarmCode.Q || (_trigAlarmCode.M && Math.Abs(_lastAlarmCode - _aiServoAlarmCode.Value) > 0.1))
            {
                _lastAlarmCode = _aiServoAlarmCode.Value;
                EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0} alarm {1}", Display, _lastAlarmCode));
            }

            // Only logs; the state machine does not use these edges.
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
        /// Overwrites the analog outputs from configuration on every pass, so values written
        /// elsewhere do not last. The manual speed always reverts, and the servo speed reverts only
        /// outside Moving, which lets a commanded move speed hold until the move ends.
        /// </summary>
        private void MonitorSetScValue()
        {
            //service speed move  自动移动速度
            //maual  代表手动
            //origin speed Home回零速度
            //acc dec 加减速时间
            //cw limit 正方向软件限位 “＋”
            //ccw limit 负方向软件限位 “－”
            //correction value 补偿值（线性补偿值）
            ManualSpeedSetPoint = (float)_scDefaultManualSpeed.Value;
            if (_fsm.State != (int)ServoState.Moving)
                ServoSpeedSetPoint = (float)_scDefaultServoSpeed.Value;
            // These outputs are written without a null check, so their channels must be bound.
            _aoDefaultOriginSpeed.Value = (float)_scDefaultOriginSpeed.Value;
            _aoAccDecTime.Value = (float)_scAccDecTime.Value;
            _aoCwLimitPosition.Value = (float)_scCwLimitPosition.Value;
            _aoCcwLimitPosition.Value = (float)_scCcwLimitPosition.Value;
            _aoCorrectionValue.Value = (float)_scCorrectionValue.Value;
        }

        /// <summary>
        /// Clears the code edge triggers and the alarm group only. It posts nothing to the state
        /// machine, so leaving Error still depends on MonitorError.
        /// </summary>
        public void Reset()
        {
            _trigWarningCode.RST = true;
            _trigAlarmCode.RST = true;
            _triggers.Reset();
        }
        #endregion

        /// <summary>
        /// Only ServoOff has a row for ServoOn. The handler reports success once the message is
        /// posted.
        /// </summary>
        private bool? ExecServoSetServoOn(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} Servo on", Display);
            PostMsg(ServoMsg.ServoOn);
            return true;
        }

        /// <summary>
        /// Checks servo feedback and alarm, then raises the homing command directly, bypassing the
        /// state machine. The state stays NotHomed or Homed, no home timer is started, and
        /// MonitorNotHomed posts TrigHomed once the origin input goes high.
        /// </summary>
        private bool? ExecServoHome(out string reason, int time, params object[] param)
        {
            if (!IsServoOn)
            {
                reason = string.Format("Can not home {0}, servo not on.", Display);
                return false;
            }
            else if (IsAlarm)
            {
                reason = string.Format("Can not home {0}, servo has error", Display);
                return false;
            }

            reason = string.Format("{0} Home", Display);
            _doLookingForOrigin.Value = true;
            return true;
        }

        private bool? ExecServoSetServoOff(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} Servo off", Display);
            PostMsg(ServoMsg.ServoOff);
            return true;
        }

        /// <summary>
        /// Treats param[0] as a slot number, not a position. For example, "3" converts to 3.0, is
        /// written to the slot channel, and _doToSlot is raised until Monitor sees its feedback.
        /// Without both slot channels it writes nothing and still returns true.
        /// </summary>
        private bool? ExecServoMoveTo(out string reason, int time, params object[] param)
        {
            reason = string.Format("Move to slot");
            if (_doToSlot != null && _aoToSlotNumber != null)
            {
                double slot = Convert.ToDouble(param[0]);
                reason = string.Format(Resources._0MoveTo1, Display, slot);
                _aoToSlotNumber.Value = (float)slot;
                _doToSlot.Value = true;
            }
            return true;
        }

        private bool? ExecServoMoveOffset(out string reason, int time, params object[] param)
        {
            if (_fsm.State != (int)ServoState.Homed)
            {
                reason = string.Format("Can not move {0} while in {1} status.", Display, (ServoState)_fsm.State);
                return false;
            }
            double speed = Convert.ToDouble(param[0]);
            double offset = Convert.ToDouble(param[1]);
            reason = string.Format("{0} Move offset {1} at speed {2}", Display, offset, speed);
            PostMsg(ServoMsg.MoveOffset, speed, offset);
            return true;
        }

        /// <summary>
        /// Raises the hardware stop command directly, unlike InvokeStop, which posts Stop to the
        /// state machine. Monitor lowers it when _diStopMoveFeedback confirms.
        /// </summary>
        private bool? ExecServoExecCmdStop(out string reason, int time, params object[] param)
        {
            _doStopMove.Value = true;
            reason = string.Format(Resources._0StopMove, Display);
            return true;
        }


        /// <summary>
        /// Brake relay writes are skipped when the relay output is unbound, yet the handler still
        /// reports success.
        /// </summary>
        private bool? ExecServoSetBrakeRelayOn(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} Brake relay on", Display);
            if (_doBreakRelay != null) _doBreakRelay.Value = true;
            return true;
        }

        private bool? ExecServoSetBrakeRelayOff(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} Brake relay off", Display);
            if (_doBreakRelay != null) _doBreakRelay.Value = false;
            return true;
        }

        /// <summary>
        /// Starting one jog direction lowers the opposite one in the same call, so the two outputs
        /// are never both raised by these handlers. The stop handlers lower only their own
        /// direction.
        /// </summary>
        private bool? ExecServoMoveLeft(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} move left", Display);
            if (_doMoveLeft != null) _doMoveLeft.Value = true;
            if (_doMoveRight != null) _doMoveRight.Value = false;
            return true;
        }

        private bool? ExecServoMoveLeftStop(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} stop move left", Display);
            if (_doMoveLeft != null) _doMoveLeft.Value = false;
            return true;
        }

        private bool? ExecServoMoveRight(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} move right", Display);
            if (_doMoveLeft != null) _doMoveLeft.Value = false;
            if (_doMoveRight != null) _doMoveRight.Value = true;
            return true;
        }

        private bool? ExecServoMoveRightStop(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} stop move right", Display);
            if (_doMoveRight != null) _doMoveRight.Value = false;
            return true;
        }

        /// <summary>
        /// Same exclusive pairing for the vertical jog outputs as for left and right.
        /// </summary>
        private bool? ExecServoMoveUp(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} move up", Display);
            if (_doMoveUp != null) _doMoveUp.Value = true;
            if (_doMoveDown != null) _doMoveDown.Value = false;
            return true;
        }

        private bool? ExecServoMoveUpStop(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} stop move up", Display);
            if (_doMoveUp != null) _doMoveUp.Value = false;
            return true;
        }

        private bool? ExecServoMoveDown(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} move down", Display);
            if (_doMoveUp != null) _doMoveUp.Value = false;
            if (_doMoveDown != null) _doMoveDown.Value = true;
            return true;
        }

        private bool? ExecServoMoveDownStop(out string reason, int time, params object[] param)
        {
            reason = string.Format("{0} stop move down", Display);
            if (_doMoveDown != null) _doMoveDown.Value = false;
            return true;
        }
    }
}
