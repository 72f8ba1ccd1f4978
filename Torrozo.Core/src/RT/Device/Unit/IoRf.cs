/*
 * Drives one RF generator and its match network through digital and analog I/O accessors that are
 * bound from an XML device node. The constructor binds the accessors and configuration items.
 * Initialize publishes a status snapshot and registers the operator commands, which write analog
 * set points and the power output. Monitor must then be called repeatedly to run edge-triggered
 * alarm checks. Monitor and SetPowerOnOff share state: _bRfOn holds the requested on state, a
 * dropout timer or the tolerance checkers switch power off through SetPowerOnOff on a fault, and
 * _bRfAlarm stays latched until Reset clears it.
 */
using System;
using System.Threading;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Tolerance;
using Torrozo.Core.Util;
using Torrozo.Platform;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoRf : BaseDevice, IDevice
    {
        /// <summary>
        /// Latched to true by any Monitor fault that switches power off; only Reset sets it back to
        /// false, and RfAlarm publishes it.
        /// </summary>
        private bool _bRfAlarm = false;
        /// <summary>
        /// Requested on state, written by SetPowerOnOff before its interlock check and cleared by
        /// Reset. Monitor uses it to tell an expected RF drop from an unexpected one.
        /// </summary>
        private bool _bRfOn = false;

        /// <summary>
        /// Written here only by Reset, which sets it to false.
        /// </summary>
        public bool timerStart = false;

        /// <summary>
        /// Dropout timer: started when RF feedback goes off while on is still requested, and
        /// stopped on the next RF on edge, on timeout or by Reset.
        /// </summary>
        private DeviceTimer timer = new DeviceTimer();

        #region internal member variables

        private DIAccessor _diStatus = null;
        private DIAccessor _diIntlk = null;
        private DIAccessor _diOffline = null;
        private DIAccessor _diOverTemp = null;
        private DIAccessor _diIArc;
        private DIAccessor _diVArc;
        private DIAccessor _diGeneratorOffline;
        private DIAccessor _diHighReflectPower;
        private DIAccessor _diMatchOnline;

        private DOAccessor _doPowerOn = null;

        private AIAccessor _aiReflectedPower = null;
        private AIAccessor _aiForwardPower = null;
        private AIAccessor _aiMatchPresetMode = null;
        private AIAccessor _aiMatchMode = null;
        private AIAccessor _aiMatchPositionC1 = null;
        private AIAccessor _aiMatchPositionC2 = null;

        private AOAccessor _aoPower = null;
        private AOAccessor _aoWorkMode = null;
        private AOAccessor _aoPulsingFrequency = null;
        private AOAccessor _aoPulsingDutyCycle = null;
        private AOAccessor _aoMatchPresetMode = null;
        private AOAccessor _aoMatchMode = null;
        private AOAccessor _aoMatchPositionC1 = null;
        private AOAccessor _aoMatchPositionC2 = null;

        private AOAccessor _aoCoefficient = null;

        private SCItem<int> _scMatchPresetMode = null;
        private SCItem<int> _scMatchMode = null;
        private SCItem<double> _scMatchPositionC1 = null;
        private SCItem<double> _scMatchPositionC2 = null;
        private SCItem<double> _scPowerAlarmRange = null;
        private SCItem<double> _scPowerAlarmTime = null;
        private SCItem<double> _scReflectPowerAlarmRange = null;
        private SCItem<double> _scReflectPowerAlarmTime = null;
        private SCItem<double> _scPowerRange = null;
        private SCItem<double> _scCoefficient = null;
        private SCItem<bool> _scEnablePulsingFunction = null;
        private SCItem<bool> _scEnableC1C2Position = null;
        private SCItem<bool> _scEnableReflectPower = null;
        private SCItem<bool> _scEnableVoltageCurrent = null;
        private SCItem<double> _scRegulationFactor;

        private AIAccessor _aiVoltage;
        private AIAccessor _aiCurrent;

        /// <summary>
        /// Each trigger is fed a signal through CLK once per Monitor pass, so the alarms fire on a
        /// change of that signal rather than on every pass while it holds. F_TRIG instances watch
        /// signals that drop, R_TRIG instances signals that rise.
        /// </summary>
        private F_TRIG _interlockTrig = new F_TRIG();
        private R_TRIG _rfOnTrigger = new R_TRIG();
        private F_TRIG _rfOffTrigger = new F_TRIG();
        private R_TRIG _trigOffline = new R_TRIG();
        private R_TRIG _trigOverTemp = new R_TRIG();
        private R_TRIG _trigHighReflectPower = new R_TRIG();
        private R_TRIG _trigMatchOffline = new R_TRIG();
        private R_TRIG _trigGeneratorOffline = new R_TRIG();

        #endregion

        #region constructor

        /// <summary>
        /// Binds every accessor and configuration item by its XML attribute name and reads identity
        /// from the id, display and schematicId attributes. Later code checks accessors such as
        /// _aoWorkMode or _aiVoltage for null, while _diIntlk, _doPowerOn, _aoPower and the high
        /// reflect, match online and generator offline inputs are used with no check and must be
        /// configured.
        /// </summary>
        public IoRf(string module, System.Xml.XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diStatus = this.ParseDiNode("diOnOffFeedback", node);
            _diOffline = this.ParseDiNode("diOffline", node);
            _diIntlk = this.ParseDiNode("diInterlock", node);
            _diOverTemp = this.ParseDiNode("diOverTemp", node);
            _diIArc = this.ParseDiNode("diIArc", node);
            _diVArc = this.ParseDiNode("diVArc", node);
            _diGeneratorOffline = this.ParseDiNode("diGeneratorOffline", node);
            _diHighReflectPower = this.ParseDiNode("diHighReflectPower", node);
            _diMatchOnline = this.ParseDiNode("diMatchOnline", node);

            _doPowerOn = this.ParseDoNode("doOnOff", node);

            _aiReflectedPower = this.ParseAiNode("aiReflectPower", node);
            _aiForwardPower = this.ParseAiNode("aiForwardPower", node);
            _aiMatchPresetMode = ParseAiNode("aiMatchPresetMode", node);
            _aiMatchMode = ParseAiNode("aiMatchMode", node);
            _aiMatchPositionC1 = ParseAiNode("aiMatchPositionC1", node);
            _aiMatchPositionC2 = ParseAiNode("aiMatchPositionC2", node);
            _aiVoltage = ParseAiNode("aiVoltage", node);
            _aiCurrent = ParseAiNode("aiCurrent", node);

            _aoPower = this.ParseAoNode("aoPower", node);
            _aoWorkMode = this.ParseAoNode("aoWorkMode", node);
            _aoPulsingFrequency = this.ParseAoNode("aoFrequency", node);
            _aoPulsingDutyCycle = this.ParseAoNode("aoDuty", node);
            _aoMatchPresetMode = this.ParseAoNode("aoMatchPresetMode", node);
            _aoMatchMode = this.ParseAoNode("aoMatchMode", node);
            _aoMatchPositionC1 = this.ParseAoNode("aoMatchPositionC1", node);
            _aoMatchPositionC2 = this.ParseAoNode("aoMatchPositionC2", node);
            _aoCoefficient = this.ParseAoNode("aoCoefficient", node);

            _scMatchPresetMode = this.ParseScNodeInteger("scMatchPresetMode", node);
            _scMatchMode = this.ParseScNodeInteger("scMatchMode", node);
            _scMatchPositionC1 = this.ParseScNodeDouble("scMatchPositionC1", node);
            _scMatchPositionC2 = this.ParseScNodeDouble("scMatchPositionC2", node);
            _scPowerAlarmRange = this.ParseScNodeDouble("scPowerAlarmRange", node);
            _scPowerAlarmTime = this.ParseScNodeDouble("scPowerAlarmTime", node);
            _scReflectPowerAlarmRange = this.ParseScNodeDouble("scReflectPowerAlarmRange", node);
            _scReflectPowerAlarmTime = this.ParseScNodeDouble("scReflectPowerAlarmTime", node);
            _scPowerRange = this.ParseScNodeDouble("scPowerRange", node);
            _scCoefficient = this.ParseScNodeDouble("scCoefficient", node);
            _scEnablePulsingFunction = this.ParseScNodeBool("scEnablePulsingFunction", node);
            _scEnableC1C2Position = this.ParseScNodeBool("scEnableC1C2Position", node);
            _scEnableReflectPower = this.ParseScNodeBool("scEnableReflectPower", node);
            _scEnableVoltageCurrent = this.ParseScNodeBool("scEnableVoltageCurrent", node);
            // The power regulation factor is read from the scPowerRegulationFactor attribute, not
            // from a name matching the field.
            _scRegulationFactor = this.ParseScNodeDouble("scPowerRegulationFactor", node);
        }

        #endregion

        #region IDevice implementation

        /// <summary>
        /// Publishes the live status snapshot, writes startup defaults to the work mode and match
        /// outputs, then registers one handler per operator command under
        /// "&lt;Name&gt;.&lt;operation&gt;". Every handler reads its arguments as strings from
        /// param, so a text that does not parse makes Convert or Enum.Parse throw.
        /// </summary>
        public bool Initialize()
        {
            // The delegate builds a new AITRfData from the current property values each time it
            // runs, so subscribers always get live readings rather than a copy taken here.
            DATA.Subscribe(String.Format("Device.{0}.{1}", Module, Name), () =>
            {
                return new AITRfData
                {
                    DeviceName = Name,
                    DeviceSchematicId = DeviceID,
                    DisplayName = this.Display,
                    ForwardPower = RFForwardPower,
                    ReflectPower = RFReflectPower,
                    IsInterlockOk = RFInterlock,
                    IsRfOn = IsRfOn,
                    PowerSetPoint = PowerSetPoint,
                    FrequencySetPoint = FrequencySetPoint,
                    DutySetPoint = DutySetPoint,
                    ScalePower = this.ScalePower,
                    ScaleDuty = this.ScaleDuty,
                    ScaleFrequency = this.ScaleFrequency,
                    UnitDuty = this.UnitDuty,
                    UnitFrequency = this.UnitFrequency,
                    UnitPower = this.UnitPower,
                    WorkMode = (int)this.WorkMode,
                    PowerOnElapsedTime = this.PowerOnTime,
                    EnablePulsing = this.EnablePulsing,
                    EnableC1C2Position = this.EnableC1C2Position,
                    EnableReflectPower = this.EnableReflectPower,
                    EnableVoltageCurrent = this.EnableVoltageCurrent,
                    MatchMode = (int)this.MatchMode,
                    MatchPresetMode = this.MatchProcessMode,
                    MatchPositionC1 = this.MatchPositionC1,
                    MatchPositionC2 = this.MatchPositionC2,
                    MatchPositionC1SetPoint = this.MatchPositionC1SetPoint,
                    MatchPositionC2SetPoint = this.MatchPositionC2SetPoint,
                    Voltage = this.Voltage,
                    Current = this.Current
                };

            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            // Startup always selects continuous wave mode; pulsing needs a SetMode command
            // afterwards.
            if (_aoWorkMode != null)
                _aoWorkMode.Value = (int)RfMode.ContinuousWaveMode;

            if (_aoMatchMode != null)
            {
                // The match mode comes from configuration when present, otherwise 0.
                _aoMatchMode.Value = this._scMatchMode != null ? this._scMatchMode.Value : 0;
            }

            if (_aoMatchPositionC1 != null)
            {
                // The C1 match position comes from configuration, narrowed to float, or 50 when
                // that item is missing; C2 below follows the same rule.
                _aoMatchPositionC1.Value = this._scMatchPositionC1 != null ? (float)this._scMatchPositionC1.Value : 50;
            }

            if (_aoMatchPositionC2 != null)
            {
                _aoMatchPositionC2.Value = _scMatchPositionC2 != null ? (float)_scMatchPositionC2.Value : 50;
            }

            // This command drives _doPowerOn directly rather than through SetPowerOnOff, so it
            // neither updates _bRfOn nor zeroes the power set point on off. With the interlock
            // unsatisfied it refuses off requests as well as on requests.
            DEVICE.Register(this.Name + "." + AITRfOperation.SetPowerOnOff, (out string reason, int time, object[] param) =>
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and throws on any other
                // text.
                bool isOn = Convert.ToBoolean((string)param[0]);
                if (isOn && !_diIntlk.Value)
                {
                    reason = string.Format("RF interlock is not satisfied,can not power on");
                    return false;
                }

                bool result = _doPowerOn.SetValue(isOn, out reason);
                if (result)
                    reason = string.Format("Set RF power " + (isOn ? "On" : "Off"));
                return result;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMode, (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;
                // The mode name is parsed ignoring case, and an unknown name throws.
                RfMode mode = (RfMode)Enum.Parse(typeof(RfMode), (string)param[0], true);

                if (this._aoWorkMode != null)
                {
                    // Continuous wave writes 1 and every other mode writes 2. The handler returns
                    // true even when no work mode output exists.
                    _aoWorkMode.Value = mode == RfMode.ContinuousWaveMode ? (int)RfMode.ContinuousWaveMode : (int)RfMode.PulsingMode;
                }
                reason = string.Format("Set RF work mode to " + mode);
                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetContinuousPower, (out string reason, int time, object[] param) =>
            {
                // The power is clamped to [0, ScalePower]: with ScalePower 1000, "1200" becomes
                // 1000 and "-5" becomes 0. Unlike SetPower, this handler leaves _setPoint
                // unchanged.
                var pw = (float)Convert.ToDouble((string)param[0]);
                pw = Math.Max(0, pw);
                pw = Math.Min(ScalePower, pw);

                _aoPower.Value = pw;
                reason = string.Format("RF set Power {0}", _aoPower.Value);
                return true;
            });

            // The argument order is power, frequency, duty. Frequency is clamped to [0, 1000] and
            // duty to [0, 100] through ScaleFrequency and ScaleDuty, and all three outputs are
            // written without null checks.
            DEVICE.Register(this.Name + "." + AITRfOperation.SetPulsingPower, (out string reason, int time, object[] param) =>
            {
                float freq = (float)Convert.ToDouble((string)param[1]);
                freq = Math.Max(0, freq);
                freq = Math.Min(ScaleFrequency, freq);
                _aoPulsingFrequency.Value = freq;

                float duty = (float)Convert.ToDouble((string)param[2]);
                duty = Math.Max(0, duty);
                duty = Math.Min(ScaleDuty, duty);
                _aoPulsingDutyCycle.Value = duty;

                var pw = (float)Convert.ToDouble((string)param[0]);
                pw = Math.Max(0, pw);
                pw = Math.Min(ScalePower, pw);
                _aoPower.Value = pw;

                reason = string.Format("RF set Frequency:{0}, Duty:{1}, Power:{2}", freq, duty, pw);
                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetPulsingFrequency, (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;
                // When no frequency output is configured, the handler still returns true, with an
                // empty reason.
                if (this._aoPulsingFrequency != null)
                {
                    float freq = (float)Convert.ToDouble((string)param[0]);
                    freq = Math.Max(0, freq);
                    freq = Math.Min(ScaleFrequency, freq);
                    _aoPulsingFrequency.Value = freq;
                    reason = string.Format("RF set Frequency:{0}", freq);
                }
                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetPulsingDuty, (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;
                // Like the frequency handler, a missing duty output yields true with an empty
                // reason.
                if (this._aoPulsingDutyCycle != null)
                {
                    float duty = (float)Convert.ToDouble((string)param[0]);
                    duty = Math.Max(0, duty);
                    duty = Math.Min(ScaleDuty, duty);
                    _aoPulsingDutyCycle.Value = duty;
                    reason = string.Format("RF set Duty:{0} ", duty);
                }
                return true;
            });

            // Besides writing the clamped power, this records it in _setPoint, which
            // RFForwardPower uses to cap the reported reading while the power output is off.
            DEVICE.Register(this.Name + "." + AITRfOperation.SetPower, (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;

                var pw = (float)Convert.ToDouble((string)param[0]);
                pw = Math.Max(0, pw);
                pw = Math.Min(ScalePower, pw);

                _aoPower.Value = pw;
                _setPoint = pw;

                reason = string.Format("RF set Power:{0}", pw);
                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMatchPositionC1, (out string reason, int time, object[] param) =>
            {
                float val = (float)Convert.ToDouble((string)param[0]);
                // C1 is clamped to the configured item's range limits. Math.Max and then Math.Min
                // means a value of 120 with limits [0, 100] becomes 100.
                val = Math.Max((float)this._scMatchPositionC1.RangeLowLimit, val);
                val = Math.Min((float)this._scMatchPositionC1.RangeUpLimit, val);

                _aoMatchPositionC1.Value = val;

                reason = string.Format("Set RF match position c1 :{0}", val);
                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMatchPositionC2, (out string reason, int time, object[] param) =>
            {
                float val = (float)Convert.ToDouble((string)param[0]);

                val = Math.Max((float)this._scMatchPositionC2.RangeLowLimit, val);
                val = Math.Min((float)this._scMatchPositionC2.RangeUpLimit, val);

                _aoMatchPositionC2.Value = val;

                reason = string.Format("Set RF match position c2 :{0}", val);

                return true;
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMatchPosition, (out string reason, int time, object[] param) =>
            {
                // The arguments are C1 then C2; the clamping and the reason text come from
                // SetMatchPosition.
                return this.SetMatchPosition(Convert.ToDouble((string)param[0]), Convert.ToDouble((string)param[1]), out reason);
            }
            );

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMatchMode, (out string reason, int time, object[] param) =>
            {
                return this.SetMatchMode(Convert.ToInt32((string)param[0]), out reason);
            });

            DEVICE.Register(this.Name + "." + AITRfOperation.SetMatchProcessMode, (out string reason, int time, object[] param) =>
            {
                // The preset mode name is parsed ignoring case, and its enum integer is written to
                // the preset mode output, which must be configured.
                RfMatchModeProcess mode = (RfMatchModeProcess)Enum.Parse(typeof(RfMatchModeProcess), (string)param[0], true);
                this._aoMatchPresetMode.Value = (int)mode;
                reason = string.Format("Match mode set to {0}", mode);
                return true;
            });
            return true;
        }

        /// <summary>
        /// Only the power set point is zeroed; the power on output keeps its state.
        /// </summary>
        public void Stop()
        {
            _aoPower.Value = 0;
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Runs one scan of all checks and is meant to be called repeatedly. Each trigger needs a
        /// CLK update on every pass to see changes, so the order is: refresh outputs, feed
        /// triggers, act on edges, then run the tolerance checks. Any exception is logged and
        /// rethrown to the caller.
        /// </summary>
        public void Monitor()
        {
            try
            {
                // The coefficient output is rewritten from configuration on every pass, so a
                // configuration change takes effect on the next scan.
                if (_aoCoefficient != null && _scCoefficient != null)
                {
                    _aoCoefficient.Value = (float)_scCoefficient.Value;
                }

                // The checkers are created on the first pass because they need the alarm time
                // items, which must be configured, or this line throws.
                if(_checkerPower == null)
                    _checkerPower = new ToleranceChecker(_scPowerAlarmTime.Value);
                if(_checkerReflectPower == null)
                    _checkerReflectPower = new ToleranceChecker(_scReflectPowerAlarmTime.Value);
                //Check if interlock state changed 
                _interlockTrig.CLK = _diIntlk.Value;
                if (_interlockTrig.Q)    //Interlock is changed fromt active 
                {
                    EV.PostMessage(Module, EventEnum.RFInterlockFailed);
                }
                // The same IsRfOn reading feeds both the on trigger and the off trigger, so one
                // pass sees at most one of the two edges.
                _rfOnTrigger.CLK = IsRfOn;

                _rfOffTrigger.CLK = IsRfOn;

                // On an RF on edge, any running dropout timer is cancelled, the start time for
                // PowerOnTime is recorded and both tolerance checkers restart with the current
                // alarm times.
                if (_rfOnTrigger.Q)
                {
                    timer.Stop();       // RF on ,stop the timer      
                    _powerOnStartTime = DateTime.Now;

                    _checkerPower.Reset(_scPowerAlarmTime.Value);
                    _checkerReflectPower.Reset(_scReflectPowerAlarmTime.Value);
                }

                // An off edge while on is still requested means the generator dropped on its own;
                // the timer starts with _scPowerAlarmTime.Value. A deliberate SetPowerOnOff(false)
                // clears _bRfOn first, so it starts no timer.
                if (_rfOffTrigger.Q && _bRfOn)
                {
                    timer.Start(_scPowerAlarmTime.Value);
                    
                }

                // If RF has not come back before the timer expires, the alarm is raised, latched,
                // and power is switched off. The call to SetPowerOnOff clears _bRfOn, so the check
                // does not repeat on the next pass.
                if (timer.IsTimeout() && _bRfOn)
                {
                    string reason = "The RF generator is Off";
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, reason);
                    _bRfAlarm = true;
                    SetPowerOnOff(false, out reason);
                    timer.Stop();
                }

                // Both tolerance checks run only while _rfOnTrigger.M is set, and their limits
                // follow PowerSetPoint as it is at each pass.
                if (_rfOnTrigger.M)
                {
                    // The forward power band is the set point plus or minus the alarm range: a set
                    // point of 500 with a range of 20 gives [480, 520]. When Trig is set, the
                    // alarm is posted with values formatted "0" (rounded to whole numbers),
                    // latched, and power is switched off.
                    _checkerPower.Monitor(RFForwardPower, PowerSetPoint - _scPowerAlarmRange.Value, PowerSetPoint + _scPowerAlarmRange.Value, _scPowerAlarmTime.Value);
                    if (_checkerPower.Trig)
                    {
                        EV.PostMessage(Module, EventEnum.ToleranceAlarm, Module, Display, string.Format("Forward power {3} out of range[{0},{1}] in {2} seconds", (PowerSetPoint - _scPowerAlarmRange.Value).ToString("0"), (PowerSetPoint + _scPowerAlarmRange.Value).ToString("0"), _scPowerAlarmTime.Value.ToString("0"), RFForwardPower.ToString("0")));
                        _bRfAlarm = true;
                        string reason;
                        SetPowerOnOff(false, out reason);
                    }

                    // Passing double.MinValue as the lower bound leaves only the upper limit. With
                    // a range of 50, a reflected power of 60 counts as out of range and 10 never
                    // does.
                    _checkerReflectPower.Monitor(RFReflectPower, double.MinValue, _scReflectPowerAlarmRange.Value, _scReflectPowerAlarmTime.Value);
                    if (_checkerReflectPower.Trig)
                    {
                        EV.PostMessage(Module, EventEnum.ToleranceAlarm, Module, Display, string.Format("Reflect power {2} out of range[0,{0}] in {1} seconds", _scReflectPowerAlarmRange.Value.ToString("0"), _scReflectPowerAlarmTime.Value.ToString("0"), RFReflectPower.ToString("0")));
                        _bRfAlarm = true;
                        string reason;
                        SetPowerOnOff(false, out reason);
                    }
                }

                // IsOffline reads RawData rather than Value, and it reports false when no offline
                // input is configured.
                _trigOffline.CLK = IsOffline;
                if (_trigOffline.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, "The RF generator is offline");
                }

                _trigOverTemp.CLK = IsOverTemp;
                if (_trigOverTemp.Q)
                {
                    EV.PostMessage(Module, EventEnum.RfOverTemp);
                }

                _trigHighReflectPower.CLK = _diHighReflectPower.Value;

                if (_trigHighReflectPower.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, "RF trig high reflect power");
                }

                // The match online input is inverted, so the alarm fires when the match goes from
                // online to not online.
                _trigMatchOffline.CLK = !_diMatchOnline.Value;
                if (_trigMatchOffline.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, Torrozo.Core.Properties.Resources.IoRf_Monitor_RFTrigMatchNotCommunicateWithGenerator);
                }

                _trigGeneratorOffline.CLK = _diGeneratorOffline.Value;
                if (_trigGeneratorOffline.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, Torrozo.Core.Properties.Resources.IoRf_Monitor_RFTrigGeneratorCommunicateOffline);
                }

            }
            catch (Exception ex)
            {
                LOG.Write(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Clears the latched alarm, the requested on flag and the dropout timer, and sets RST on
        /// the edge triggers. The RF on and off triggers are not reset, so on/off edge tracking
        /// carries on across a reset.
        /// </summary>
        public void Reset()
        {
            timerStart = false;
            timer.Stop();
            _bRfAlarm = false;
            _bRfOn = false;
            _interlockTrig.RST = true;
            _trigOffline.RST = true;
            _trigOverTemp.RST = true;
            _trigMatchOffline.RST = true;
            _trigGeneratorOffline.RST = true;
            _trigHighReflectPower.RST = true;
        }

        /// <summary>
        /// _bRfOn is written first, so it records the request even when the interlock check returns
        /// false. Only an accepted off request zeroes PowerSetPoint; the final result and reason
        /// come from the power output's SetValue.
        /// </summary>
        public bool SetPowerOnOff(bool isOn, out string reason)
        {
            _bRfOn = isOn;
            if (isOn && !_diIntlk.Value)
            {
                reason = string.Format("RF interlock is not satisfied,can not be on");
                return false;
            }

            if (!isOn)
            {
                PowerSetPoint = 0;
            }

            return _doPowerOn.SetValue(isOn, out reason);
        }

        /// <summary>
        /// Returns false with a reason only when no match mode output exists; any integer is
        /// written without a range check.
        /// </summary>
        public bool SetMatchMode(int mode, out string reason)
        {
            if (_aoMatchMode == null)
            {
                reason = "System do not support setting match mode.";
                return false;
            }

            _aoMatchMode.Value = mode;

            reason = string.Format("Match mode set to {0}  ", mode);
            return true;
        }

        /// <summary>
        /// Each position is clamped to its own configured range, Math.Min first and then Math.Max,
        /// so when the low limit exceeds the high limit the low limit wins. A side whose
        /// configuration item or output is missing is skipped, and the result is true even when
        /// both sides are skipped.
        /// </summary>
        public bool SetMatchPosition(double c1, double c2, out string reason)
        {
            reason = string.Empty;

            if (_scMatchPositionC1 != null && _aoMatchPositionC1 != null)
            {
                double val = c1;
                val = Math.Min(_scMatchPositionC1.RangeUpLimit, val);
                val = Math.Max(_scMatchPositionC1.RangeLowLimit, val);

                _aoMatchPositionC1.Value = (float)val;
                reason = string.Format("Match position C1 set to {0} ", val);
            }

            if (_scMatchPositionC2 != null && _aoMatchPositionC2 != null)
            {
                double val = c2;
                val = Math.Min(_scMatchPositionC2.RangeUpLimit, val);
                val = Math.Max(_scMatchPositionC2.RangeLowLimit, val);

                _aoMatchPositionC2.Value = (float)val;
                // The C2 text is appended to the C1 text with no separator, or stands alone when
                // C1 was skipped.
                reason += string.Format("Match position C2 set to {0}", val);
            }

            return true;
        }

        #endregion

        #region properties

        public bool IsOffline
        {
            get { return _diOffline != null && _diOffline.RawData; }
        }

        public float ScalePower
        {
            // Used as the upper clamp for every power command; 99999 applies when no range item is
            // configured.
            get { return _scPowerRange == null ? 99999f : (float)_scPowerRange.Value; }
        }

        public float ScaleFrequency
        {
            get { return 1000f; }
        }

        public float ScaleDuty
        {
            get { return 100f; }
        }

        public string UnitPower
        {
            get { return "w"; }
        }

        public string UnitFrequency
        {
            get { return "Hz"; }
        }

        public string UnitDuty
        {
            get { return "%"; }
        }

        [Subscription("RfAlarm", 0)]
        public bool RfAlarm
        {
            get { return _bRfAlarm; }
        }

        [Subscription("IsOverTemp", 0)]
        public bool IsOverTemp
        {
            get { return _diOverTemp != null && _diOverTemp.Value; }
        }

        [Subscription("RFEnable", 0)]
        public bool IsRfOn
        {
            // Reports the on/off feedback input when one is configured; otherwise it falls back to
            // the commanded state of the power output.
            get
            {
                if (_diStatus != null)
                    return _diStatus.Value;
                else
                    return _doPowerOn.Value;
            }
        }

        [Subscription("RFSetPoint", 0)]
        public float PowerSetPoint
        {
            // Reads and writes the analog power output directly, so the get returns the last
            // commanded value, not a measurement.
            get { return _aoPower.Value; }
            set { _aoPower.Value = value; }
        }

        [Subscription("RFDuty", 0)]
        public float DutySetPoint
        {
            get { return _aoPulsingDutyCycle == null ? 0 : _aoPulsingDutyCycle.Value; }
        }

        [Subscription("RFFrequency", 0)]
        public float FrequencySetPoint
        {
            get { return _aoPulsingFrequency == null ? 0 : _aoPulsingFrequency.Value; }
        }

        [Subscription("RFForwardPower", 0)]
        public float RFForwardPower
        {
            // The raw reading is divided by the regulation factor only when that factor is
            // positive: 1000 with a factor of 2 reports 500. While the power output is off, a
            // reading above 3 and above _setPoint is reported as _setPoint; for example 350 with a
            // _setPoint of 300 reports 300. _setPoint changes only through the SetPower command
            // and starts at 0.
            get
            {
                if (_aiForwardPower == null)
                    return 0;
                float forwardPower = (_scRegulationFactor != null && _scRegulationFactor.Value > 0) ?
                        (float)(_aiForwardPower.Value / _scRegulationFactor.Value) : _aiForwardPower.Value;
                if (!_doPowerOn.Value && forwardPower > 3 && forwardPower > _setPoint)
                {
                    return _setPoint;
                }
                return forwardPower;
            }
        }

        [Subscription("RFReflectPower", 0)]
        public float RFReflectPower
        {
            get { return _aiReflectedPower == null ? 0 : _aiReflectedPower.Value; }
        }

        [Subscription("RFInterlock", 0)]
        public bool RFInterlock
        {
            // Reports true when no interlock input is configured.
            get { return _diIntlk == null || _diIntlk.Value; }
        }

        [Subscription("RFMode", 0)]
        public RfMode WorkMode
        {
            get
            {
                if (_aoWorkMode == null)
                    return RfMode.ContinuousWaveMode;


                // A value within 0.1 of the PulsingMode enum's integer is read as pulsing; every
                // other value, including the 1 that SetMode writes for continuous wave, is read as
                // continuous wave.
                return Math.Abs(_aoWorkMode.Value - (int)RfMode.PulsingMode) < 0.1 ? RfMode.PulsingMode : RfMode.ContinuousWaveMode;
            }
        }

        public float MatchMode
        {
            // Prefers the match mode feedback input, falls back to the commanded output, and gives
            // 0 when neither exists.
            get
            {
                if (_aiMatchMode != null)
                    return _aiMatchMode.Value;

                return _aoMatchMode == null ? 0 : _aoMatchMode.Value;
            }
        }

        public int MatchProcessMode
        {
            get
            {
                //query match process mode to see whether it is process working mode
                return _aiMatchPresetMode == null ? 0 : (int)_aiMatchPresetMode.Value;
            }
        }

        [Subscription("RFMatchPositionC1Feedback", 0)]
        public float MatchPositionC1
        {
            get
            {
                if (_aiMatchPositionC1 != null)
                    return _aiMatchPositionC1.Value;

                return 0;
            }
        }

        [Subscription("RFMatchPositionC2Feedback", 0)]
        public float MatchPositionC2
        {
            get
            {
                if (_aiMatchPositionC2 != null)
                    return _aiMatchPositionC2.Value;

                return 0;
            }
        }
        [Subscription("RFMatchPositionC1SetPoint", 0)]
        public float MatchPositionC1SetPoint
        {
            get
            {
                if (_aoMatchPositionC1 != null)
                    return _aoMatchPositionC1.Value;
                return 0;
            }
        }
        [Subscription("RFMatchPositionC2SetPoint", 0)]
        public float MatchPositionC2SetPoint
        {
            get
            {
                if (_aoMatchPositionC2 != null)
                    return _aoMatchPositionC2.Value;
                return 0;
            }
        }

        [Subscription("Voltage", 0)]
        public float Voltage
        {
            get { return _aiVoltage == null ? 0 : _aiVoltage.Value; }
        }

        [Subscription("Current", 0)]
        public float Current
        {
            get { return _aiCurrent == null ? 0 : _aiCurrent.Value; }
        }
        private DateTime _powerOnStartTime;
        private TimeSpan _powerOnElapsedTime;
        public string PowerOnTime
        {
            // The elapsed span is refreshed only while RF is on, so after RF goes off the last on
            // duration stays frozen. Before the first on edge it remains zero and shows
            // "00:00:00". Hours come from TotalHours, so a span over a day shows as 25 hours or
            // more, not as days.
            get
            {
                if (IsRfOn)
                    _powerOnElapsedTime = DateTime.Now - _powerOnStartTime;
                return $"{((int)_powerOnElapsedTime.TotalHours).ToString("00")}:{_powerOnElapsedTime.Minutes.ToString("00")}:{_powerOnElapsedTime.Seconds.ToString("00")}";
            }
        }

        public bool EnablePulsing
        {
            // Each enable flag defaults to true when its configuration item is missing.
            get { return (_scEnablePulsingFunction == null) || _scEnablePulsingFunction.Value; }
        }

        public bool EnableC1C2Position
        {
            get { return (_scEnableC1C2Position == null) || _scEnableC1C2Position.Value; }
        }

        public bool EnableReflectPower
        {
            get { return (_scEnableReflectPower == null) || _scEnableReflectPower.Value; }
        }

        public bool EnableVoltageCurrent
        {
            get { return (_scEnableVoltageCurrent == null) || _scEnableVoltageCurrent.Value; }
        }

        public int Elapsed
        {
            // The timer's elapsed value is divided by 1000 with integer truncation.
            get { return (int)(this.timer.GetElapseTime() / 1000); }
        }
        #endregion

        #region device function
        /// <summary>
        /// Last power accepted by the SetPower command, used only by RFForwardPower.
        /// </summary>
        float _setPoint;
        /// <summary>
        /// Created on the first Monitor pass and reset on each RF on edge; they hold the
        /// out-of-range timing for forward and reflected power.
        /// </summary>
        private ToleranceChecker _checkerPower;
        private ToleranceChecker _checkerReflectPower;


        #endregion
    }
}
