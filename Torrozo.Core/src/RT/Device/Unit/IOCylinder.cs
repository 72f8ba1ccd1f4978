/*
 * Drives a pneumatic cylinder through up/down and left/right digital output pairs and reads the
 * matching limit-switch inputs plus four alarm inputs. Every channel is optional and is read from
 * one XML node. A move command sets one output of its pair, clears the other, starts a 20000 timer
 * and records the commanded state in _operation. Monitor is polled and does four things: it posts
 * alarm-input events, drops all outputs if the feedback has not reached _operation by timeout, and
 * raises an alarm when outputs change outside a command while the timer is idle. It also clears
 * all outputs as soon as feedback matches the set point.
 */
using System;
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Device.Common;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Properties;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoCylinder : BaseDevice, IDevice
    {
        #region IO Declaractor
        // DI
        private DIAccessor _diUpPosition;
        private DIAccessor _diDownPosition;
        private DIAccessor _diLeftPosition;
        private DIAccessor _diRightPosition;
        /// <summary>
        /// These alarm inputs only feed the group trigger set up in Initialize; the position logic
        /// never reads them.
        /// </summary>
        private DIAccessor _diUpAlarm;
        private DIAccessor _diDownAlarm;
        private DIAccessor _diLeftAlarm;
        private DIAccessor _diRightAlarm;

        // DO
        private DOAccessor _doUpPosition;
        private DOAccessor _doDownPosition;
        private DOAccessor _doLeftPosition;
        private DOAccessor _doRightPosition;

        // AI

        // AO

        #endregion

        #region [Subscrible]
        [Subscription("UpPositionFeedback", 0, "")]
        public bool UpPositionFeedback { get { return _diUpPosition != null && _diUpPosition.Value; } }

        [Subscription("DownPositionFeedback", 0, "")]
        public bool DownPositionFeedback { get { return _diDownPosition != null && _diDownPosition.Value; } }

        [Subscription("LeftPositionFeedback", 0, "")]
        public bool LeftPositionFeedback { get { return _diLeftPosition != null && _diLeftPosition.Value; } }

        [Subscription("RightPositionFeedback", 0, "")]
        public bool RightPositionFeedback { get { return _diRightPosition != null && _diRightPosition.Value; } }

        /// <summary>
        /// Each setter skips the write when its output is not configured, and each getter reads
        /// false for a missing channel.
        /// </summary>
        [Subscription("UpPositionSetPoint", 0, "")]
        public bool UpPositionSetPoint { get { return _doUpPosition != null && _doUpPosition.Value; } set { if (_doUpPosition != null)_doUpPosition.Value = value; } }

        [Subscription("DownPositionSetPoint", 0, "")]
        public bool DownPositionSetPoint { get { return _doDownPosition != null && _doDownPosition.Value; } set { if (_doDownPosition != null) _doDownPosition.Value = value; } }

        [Subscription("LeftPositionSetPoint", 0, "")]
        public bool LeftPositionSetPoint { get { return _doLeftPosition != null && _doLeftPosition.Value; } set { if (_doLeftPosition != null) _doLeftPosition.Value = value; } }

        [Subscription("RightPositionSetPoint", 0, "")]
        public bool RightPositionSetPoint { get { return _doRightPosition != null && _doRightPosition.Value; } set { if (_doRightPosition != null) _doRightPosition.Value = value; } }
        #endregion

        /// <summary>
        /// Derives the commanded state from the outputs, checking the left/right pair before the
        /// up/down pair. A pair is skipped unless both of its outputs are configured, and both
        /// outputs on gives Error. For example, left off, right off, up on and down off falls
        /// through to the second pair and returns Up; all four off returns Unknown.
        /// </summary>
        public CylinderState SetPoint
        {
            get
            {
                if (_doLeftPosition != null && _doRightPosition != null)
                {
                    if (_doLeftPosition.Value && _doRightPosition.Value)
                        return CylinderState.Error;
                    if (_doLeftPosition.Value && !_doRightPosition.Value)
                        return CylinderState.Left;
                    if (!_doLeftPosition.Value && _doRightPosition.Value)
                        return CylinderState.Right;
                }
                if (_doUpPosition != null && _doDownPosition != null)
                {
                    if (_doUpPosition.Value && _doDownPosition.Value)
                        return CylinderState.Error;
                    if (_doUpPosition.Value && !_doDownPosition.Value)
                        return CylinderState.Up;
                    if (!_doUpPosition.Value && _doDownPosition.Value)
                        return CylinderState.Down;
                }
                return CylinderState.Unknown;
            }
        }

        /// <summary>
        /// Applies the same rule as SetPoint to the limit-switch inputs, so the two values can be
        /// compared directly in Monitor.
        /// </summary>
        public CylinderState Feedback
        {
            get
            {
                if (_diLeftPosition != null && _diRightPosition != null)
                {
                    if (_diLeftPosition.Value && _diRightPosition.Value)
                        return CylinderState.Error;
                    if (_diLeftPosition.Value && !_diRightPosition.Value)
                        return CylinderState.Left;
                    if (!_diLeftPosition.Value && _diRightPosition.Value)
                        return CylinderState.Right;
                }
                if (_diUpPosition != null && _diDownPosition != null)
                {
                    if (_diUpPosition.Value && _diDownPosition.Value)
                        return CylinderState.Error;
                    if (_diUpPosition.Value && !_diDownPosition.Value)
                        return CylinderState.Up;
                    if (!_diUpPosition.Value && _diDownPosition.Value)
                        return CylinderState.Down;
                }

                return CylinderState.Unknown;
            }
        }
        /// <summary>
        /// Holds the four alarm inputs and posts their events when Monitor calls it.
        /// </summary>
        private GroupDiTrigger _triggers = new GroupDiTrigger();
        /// <summary>
        /// Holds the last commanded state, or the state synced from SetPoint. Monitor compares it
        /// with Feedback on timeout and with SetPoint while the timer is idle.
        /// </summary>
        private CylinderState _operation;
        private DeviceTimer _timer = new DeviceTimer();

        /// <summary>
        /// Edge trigger on SetPoint differing from _operation while the timer is idle, so each
        /// unexpected output change alarms once.
        /// </summary>
        private R_TRIG _trigReset = new R_TRIG();
        private R_TRIG _trigError = new R_TRIG();
        public IoCylinder(string module, XmlElement node)
        {
            Module = node.GetAttribute("module");
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diUpPosition = ParseDiNode("diUp", node);
            _diDownPosition = ParseDiNode("diDown", node);
            _diLeftPosition = ParseDiNode("diLeft", node);
            _diRightPosition = ParseDiNode("diRight", node);
            _diUpAlarm = ParseDiNode("diUpAlarm", node);
            _diDownAlarm = ParseDiNode("diDownAlarm", node);
            _diLeftAlarm = ParseDiNode("diLeftAlarm", node);
            _diRightAlarm = ParseDiNode("diRightAlarm", node);

            _doUpPosition = ParseDoNode("doUp", node);
            _doDownPosition = ParseDoNode("doDown", node);
            _doLeftPosition = ParseDoNode("doLeft", node);
            _doRightPosition = ParseDoNode("doRight", node);
        }

        /// <summary>
        /// Must run before Monitor, because it fills the group trigger that Monitor polls and
        /// registers the four move operations.
        /// </summary>
        public bool Initialize()
        {
            _triggers.Module = Module;
            _triggers.ModuleDisplay = Display;
            // Each alarm text is the display name, a comma and a resource string.
            _triggers.Add(_diUpAlarm, Display + "," + Resources.IoCylinder_Initialize_MoveUpAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diDownAlarm, Display + "," + Resources.IoCylinder_Initialize_MoveDownAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diLeftAlarm, Display + "," + Resources.IoCylinder_Initialize_MoveLeftAlarm, EventEnum.DefaultAlarm, true);
            _triggers.Add(_diRightAlarm, Display + "," + Resources.IoCylinder_Initialize_MoveRightAlarm, EventEnum.DefaultAlarm, true);

            // Read on demand, so each snapshot shows current outputs and feedback under
            // Device.<module>.<name>.
            DATA.Subscribe(string.Format("Device.{0}.{1}", this.Module, this.Name), () =>
            {
                return new AITCylinderData()
                {
                    DeviceName = this.Name,
                    DeviceSchematicId = this.DeviceID,
                    DisplayName = this.Display,
                    UpPositionFeedback = this.UpPositionFeedback,
                    DownPositionSetPoint = this.DownPositionSetPoint,
                    UpPositionSetPoint = this.UpPositionSetPoint,
                    DownPositionFeedback = this.DownPositionFeedback,
                    LeftPositionFeedback = this.LeftPositionFeedback,
                    LeftPositionSetPoint = this.LeftPositionSetPoint,
                    RightPositionFeedback = this.RightPositionFeedback,
                    RightPositionSetPoint = this.RightPositionSetPoint,
                };

            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            // Commands are exposed as <name>.MoveUp, <name>.MoveDown, <name>.MoveLeft and
            // <name>.MoveRight.
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveUp"), device_CylinderUp_Enter);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveDown"), device_CylinderDown_Enter);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveLeft"), device_CylinderLeft_Enter);
            DEVICE.Register(string.Format("{0}.{1}", Name, "MoveRight"), device_CylinderRight_Enter);

            return true;
        }

        public void Terminate()
        {

        }

        public void Monitor()
        {
            // Alarm polling sits in its own try block, so an exception there is logged without
            // skipping the motion checks below.
            try
            {
                _triggers.Monitor();
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            try
            {
                // For example, after MoveUp the timer times out while Feedback still reads Down.
                // Because Down differs from _operation Up, an alarm is posted and all four outputs
                // are turned off.
                if (_timer.IsTimeout())
                {
                    _timer.Stop();
                    if (Feedback != _operation)
                    {
                        EV.PostMessage(Module, EventEnum.DefaultAlarm, "Move cylinder timeout, " + Display);
                        if (_doUpPosition != null)
                            _doUpPosition.Value = false;
                        if (_doDownPosition != null)
                            _doDownPosition.Value = false;
                        if (_doLeftPosition != null)
                            _doLeftPosition.Value = false;
                        if (_doRightPosition != null)
                            _doRightPosition.Value = false;
                    }
                    // After a timeout, _operation is synced to whatever the outputs now command,
                    // so the idle check starts from the current state.
                    _operation = SetPoint;
                }
                else if (_timer.IsIdle())
                {
                    // While no move is timing, any difference between the outputs and _operation
                    // means the outputs changed without a move command. The alarm fires once, and
                    // then _operation is synced.
                    _trigReset.CLK = SetPoint != _operation;
                    if (_trigReset.Q)
                    {
                        EV.PostMessage(Module, EventEnum.DefaultAlarm, "cylinder status error, " + Display);
                        _operation = SetPoint;
                    }
                }
                // Posts once when both switches of a pair first read on together.
                _trigError.CLK = Feedback == CylinderState.Error;
                if (_trigError.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0}, status error", Display));
                }
                // When the feedback reaches a definite commanded position, all outputs are
                // dropped. After that, SetPoint reads Unknown while the limit switches keep
                // reporting the position.
                if (SetPoint == Feedback && (SetPoint == CylinderState.Left || SetPoint == CylinderState.Right || SetPoint == CylinderState.Up || SetPoint == CylinderState.Down))
                {
                    if (_doUpPosition != null)
                        _doUpPosition.Value = false;
                    if (_doDownPosition != null)
                        _doDownPosition.Value = false;
                    if (_doLeftPosition != null)
                        _doLeftPosition.Value = false;
                    if (_doRightPosition != null)
                        _doRightPosition.Value = false;
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
        }
        /// <summary>
        /// Rearms the alarm inputs and both edge triggers, so conditions that are still present can
        /// be reported again.
        /// </summary>
        public void Reset()
        {
            _triggers.Reset();
            _trigReset.RST = true;
            _trigError.RST = true;
        }
        #region remote map interfaces
        /// <summary>
        /// Up is set before down is cleared. If either write fails, the handler returns false
        /// before the timer or _operation change, and any output already written stays written.
        /// </summary>
        private bool? device_CylinderUp_Enter(out string reason, int time, object[] param)
        {
            reason = string.Format("{0} Move up", Display);

            // Each SetValue call assigns reason through its out parameter, so the preset text
            // survives only when neither output is configured.
            if (_doUpPosition != null && !_doUpPosition.SetValue(true, out reason))
                return false;
            if (_doDownPosition != null && !_doDownPosition.SetValue(false, out reason))
                return false;
            // The timer starts before _operation is updated; both are read together by Monitor's
            // timeout branch.
            _timer.Start(20000);
            _operation = CylinderState.Up;
            return true;
        }
        /// <summary>
        /// Mirror of the up command: up is cleared first, then down is set, with the same early
        /// return on a failed write.
        /// </summary>
        private bool? device_CylinderDown_Enter(out string reason, int time, object[] param)
        {
            reason = string.Format("{0} Move down", Display);
            if (_doUpPosition != null && !_doUpPosition.SetValue(false, out reason))
                return false;
            if (_doDownPosition != null && !_doDownPosition.SetValue(true, out reason))
                return false;
            _timer.Start(20000);
            _operation = CylinderState.Down;
            return true;
        }
        /// <summary>
        /// Sets left, then clears right; the up/down outputs are not touched, so SetPoint is
        /// decided by the left/right pair.
        /// </summary>
        private bool? device_CylinderLeft_Enter(out string reason, int time, object[] param)
        {
            reason = string.Format("{0} Move left", Display);
            if (_doLeftPosition != null && !_doLeftPosition.SetValue(true, out reason))
                return false;
            if (_doRightPosition != null && !_doRightPosition.SetValue(false, out reason))
                return false;
            _timer.Start(20000);
            _operation = CylinderState.Left;
            return true;
        }
        /// <summary>
        /// Clears left, then sets right, starting the same timeout and recording Right for Monitor
        /// to compare against Feedback.
        /// </summary>
        private bool? device_CylinderRight_Enter(out string reason, int time, object[] param)
        {
            reason = string.Format("{0} Move right", Display);
            if (_doLeftPosition != null && !_doLeftPosition.SetValue(false, out reason))
                return false;
            if (_doRightPosition != null && !_doRightPosition.SetValue(true, out reason))
                return false;
            _timer.Start(20000);
            _operation = CylinderState.Right;
            return true;
        }
        #endregion
    }  
}
