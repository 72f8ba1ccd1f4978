/*
 * Runs a dry pump from digital and analog I/O channels and system-config (SC) items that are named
 * in an XML element. The constructor binds each channel and SC item by attribute name. Initialize
 * publishes a data snapshot and registers the on/off operation. Monitor is the repeated pass: it
 * copies SC limits to analog outputs, runs the N2-pressure and water-flow tolerance checks, and
 * posts an event whenever an edge trigger on a pump status input fires. Reset writes RST on those
 * triggers and checkers, and it pulses the reset output while a warning or error is active. Most
 * getters treat a missing channel as false or 0.
 */
using System;
using System.Xml;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Tolerance;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Pump device whose state is read through DI/AI accessors and driven through DO/AO accessors.
    /// Alarm limits come from SC items, and Monitor keeps the outputs in step with them.
    /// </summary>
    public class IoPump: BaseDevice, IDevice
    {
        #region IO

        /// <summary>
        /// Bound from the "diOverloadAlarm" attribute. Together with the pump temperature alarm, it
        /// is one of the two inputs that make up HasError.
        /// </summary>
        private DIAccessor _diOverloadAlarm;

        /// <summary>
        /// Used by IsRunning only when no "diRunning" input is configured.
        /// </summary>
        private DIAccessor _diPowerOn;
        private DIAccessor _diStart;
        private DIAccessor _diStop;
        private DIAccessor _diError;
        private DIAccessor _diWarning;
        private DIAccessor _diWaterFlowAlarm;
        private DIAccessor _diN2Warning;
        private DIAccessor _diN2Alarm;
        private DIAccessor _diExhaustPressureWarning;
        private DIAccessor _diExhaustPressureAlarm;
        private DIAccessor _diLogicWaterFlowAlarm;
        private DIAccessor _diLogicN2PressureAlarm;
        private DIAccessor _diPumpType;
        private DIAccessor _dipump2RemoteMode;
        private DIAccessor _dipump2Warning;

        /// <summary>
        /// Bound from the "doStartStop" attribute. InvokeSetOnOff writes the requested on/off state
        /// here, and it refuses the request when this output is absent.
        /// </summary>
        private DOAccessor _doStart;
        private DOAccessor _doLocalRemote;
        private DOAccessor _doWarningReset;
        private DOAccessor _doWaterFlowAlarm;
        private DOAccessor _doN2PressureAlarm;

        /// <summary>
        /// Analog outputs that receive SC values on every Monitor pass, each cast from double to
        /// float. The first six are written directly in Monitor, and the four water/N2 min/max
        /// outputs are written by SetConfigValue.
        /// </summary>
        private AOAccessor _aoH2OSensorMassWarningThreshold;
        private AOAccessor _aoH2OSensorMassWarningTime;
        private AOAccessor _aoN2PurgeFlowWarning;
        private AOAccessor _aoN2PurgeFlowWarningTime;
        private AOAccessor _aoExhaustPressurePreWarningThreshold;
        private AOAccessor _aoExhaustPressurePreWarningTime;
        private AOAccessor _aoWaterFlowAlarmMinValue;
        private AOAccessor _aoWaterFlowAlarmMaxValue;
        private AOAccessor _aoN2PressureAlarmMinValue;
        private AOAccessor _aoN2PressureAlarmMaxValue;

        /// <summary>
        /// Analog inputs read back from the pump. The warning-threshold and warning-time inputs are
        /// what the matching property getters return, even though those properties' setters write
        /// the SC items instead.
        /// </summary>
        private AIAccessor _aiWaterFlow;
        private AIAccessor _aiN2Pressure;
        private AIAccessor _aiH2OSensorMassWarningThreshold;
        private AIAccessor _aiH2OSensorMassWarningTime;
        private AIAccessor _aiN2PurgeFlow;
        private AIAccessor _aiN2PurgeFlowWarningThreshold;
        private AIAccessor _aiN2PurgeFlowWarningTime;
        private AIAccessor _aiExhaustPressure;
        private AIAccessor _aiExhaustPressurePreWarningThreshold;
        private AIAccessor _aiExhaustPressurePreWarningTime;
        #endregion

        #region SC
        /// <summary>
        /// Editable limits whose setters clamp new values to each item's
        /// RangeLowLimit..RangeUpLimit. Monitor forwards these items to the matching AO channels.
        /// </summary>
        private SCItem<double> _scH2OSensorMassWarningThreshold;
        private SCItem<double> _scH2OSensorMassWarningTime;
        private SCItem<double> _scN2PurgeFlowWarning;
        private SCItem<double> _scN2PurgeFlowWarningTime;
        private SCItem<double> _scExhaustPressurePreWarningThreshold;
        private SCItem<double> _scExhaustPressurePreWarningTime;

        /// <summary>
        /// Water-flow check settings. Only the enable flag is tested before checking, so a missing
        /// min, max or time item reads as 0 in the check.
        /// </summary>
        private SCItem<bool> _scEnableWaterFlow;
        private SCItem<double> _scWaterFlowMinValue;
        private SCItem<double> _scWaterFlowMaxValue;
        private SCItem<double> _scWaterFlowOutOfToleranceWarningTime;
        private SCItem<double> _scWaterFlowOutOfToleranceAlarmTime;

        /// <summary>
        /// N2-pressure check settings. EnableN2Pressure requires all five of these items to be
        /// present before the check runs.
        /// </summary>
        private SCItem<bool> _scEnableN2Pressure;
        private SCItem<double> _scN2PressureMinValue;
        private SCItem<double> _scN2PressureMaxValue;
        private SCItem<double> _scN2PressureOutOfToleranceWarningTime;
        private SCItem<double> _scN2PressureOutOfToleranceAlarmTime;

        /// <summary>
        /// Master switch for both tolerance checks. When this item is absent, IsDryPumpEnabled
        /// reports true.
        /// </summary>
        private SCItem<bool> _scEnableDryPump;
        #endregion

        #region Subscript
        /// <summary>
        /// Each [Subscription] property here is published under its attribute key. The published
        /// values are read each time a subscriber asks for them.
        /// </summary>
        [Subscription("EnableDryPump")]
        public bool IsDryPumpEnabled
        {
            get
            {
                // With no SC item configured, the pump counts as enabled, so MonitorN2Pressure and
                // MonitorWaterFlow still run as long as their own enable flags allow.
                if (_scEnableDryPump == null)
                {
                    return true;
                }

                return _scEnableDryPump.Value;
            }
        }

        [Subscription("EnableWaterFlow")]
        public bool EnableWaterFlow
        {
            get
            {
                return _scEnableWaterFlow != null && _scEnableWaterFlow.Value;
            }
        }

        /// <summary>
        /// Reports the Result of the warning checker from the last MonitorWaterFlow pass. It stays
        /// at whatever the checker last held while the check is skipped.
        /// </summary>
        [Subscription("WaterFlowWarning")]
        public bool WaterFlowWarning
        {
            get
            {
                return _checkWaterFlowWarning.Result;
            }
        }

        /// <summary>
        /// Reads the logic DI that MonitorWaterFlow fills from the alarm checker's Result. It is
        /// not the hardware water-flow alarm input, which Monitor handles separately through an
        /// edge trigger.
        /// </summary>
        [Subscription("WaterFlowAlarm")]
        public bool WaterFlowAlarm
        {
            get
            {
                return _diLogicWaterFlowAlarm != null && _diLogicWaterFlowAlarm.Value;
            }
        }

        [Subscription("WaterFlowAlarmSetPoint")]
        public bool WaterFlowAlarmSetPoint
        {
            get
            {
                return _doWaterFlowAlarm != null && _doWaterFlowAlarm.Value;
            }
            set
            {
                // With no output configured, the write is silently dropped. A write the accessor
                // rejects is logged with its reason rather than thrown, so callers such as
                // MonitorWaterFlow carry on.
                if (_doWaterFlowAlarm != null)
                {
                    string reason;
                    if (!_doWaterFlowAlarm.SetValue(value, out reason))
                    {
                        LOG.Write(reason);
                    }
                }
            }
        }

        [Subscription("PumpType")]
        public bool PumpType
        {
            get
            {
                return _diPumpType != null && _diPumpType.Value;
            }
        }

        /// <summary>
        /// Returns "Local" both when the input is off and when it is not configured.
        /// </summary>
        [Subscription("Pump2RemoteMode")]
        public string Pump2RemoteMode
        {
            get
            {
                return _dipump2RemoteMode != null && _dipump2RemoteMode.Value ? "Remote" : "Local";
            }
        }

        [Subscription("Pump2IsWarning")]
        public bool Pump2IsWarning
        {
            get
            {
                return _dipump2Warning != null && _dipump2Warning.Value;
            }
        }

        /// <summary>
        /// The SC double is narrowed to float for subscribers and for ToleranceChecker.Monitor.
        /// </summary>
        [Subscription("WaterFlowWarningTime")]
        public float WaterFlowWarningTime
        {
            get
            {
                return _scWaterFlowOutOfToleranceWarningTime == null ? 0 : (float)_scWaterFlowOutOfToleranceWarningTime.Value;
            }
        }

        [Subscription("WaterFlowAlarmTime")]
        public float WaterFlowAlarmTime
        {
            get
            {
                return _scWaterFlowOutOfToleranceAlarmTime == null ? 0 : (float)_scWaterFlowOutOfToleranceAlarmTime.Value;
            }
        }

        [Subscription("WaterFlowValue")]
        public double WaterFlowValue
        {
            get
            {
                return _aiWaterFlow == null ? 0 : _aiWaterFlow.Value;
            }
        }

        /// <summary>
        /// The value passes through float even though the property returns double. For example, an
        /// SC value of 0.1 comes back as about 0.100000001490116, and the check and its event text
        /// use that rounded value.
        /// </summary>
        [Subscription("WaterFlowMinValue")]
        public double WaterFlowMinValue
        {
            get
            {
                return _scWaterFlowMinValue == null ? 0 : (float)_scWaterFlowMinValue.Value;
            }
        }

        [Subscription("WaterFlowMaxValue")]
        public double WaterFlowMaxValue
        {
            get
            {
                return _scWaterFlowMaxValue == null ? 0 : (float)_scWaterFlowMaxValue.Value;
            }
        }

        [Subscription("EnableN2Pressure")]
        public bool EnableN2Pressure
        {
            get
            {
                // Returns false unless the enable flag, the min, the max and both time items all
                // exist. A partly configured N2 block therefore switches the N2 check off rather
                // than running it against a band of 0.
                if (_scEnableN2Pressure == null || _scN2PressureMinValue == null || _scN2PressureMaxValue == null ||
                    _scN2PressureOutOfToleranceWarningTime == null || _scN2PressureOutOfToleranceAlarmTime == null)
                    return false;

                return _scEnableN2Pressure != null && _scEnableN2Pressure.Value;
            }

        }

        /// <summary>
        /// Reports the warning checker's Result from the last MonitorN2Pressure pass.
        /// </summary>
        [Subscription("N2PressureWarning")]
        public bool N2PressureWarning
        {
            get
            {
                return _checkN2PressureWarning.Result;
            }
        }

        [Subscription("N2PressureValue")]
        public float N2PressureValue
        {
            get
            {
                return _aiN2Pressure == null ? 0 : _aiN2Pressure.Value;
            }
        }

        [Subscription("N2PressureWarningTime")]
        public float N2PressureWarningTime
        {
            get
            {
                return _scN2PressureOutOfToleranceWarningTime == null
                    ? 0
                    : (float)_scN2PressureOutOfToleranceWarningTime.Value;
            }
        }

        [Subscription("N2PressureAlarmTime")]
        public float N2PressureAlarmTime
        {
            get
            {
                return _scN2PressureOutOfToleranceAlarmTime == null
                    ? 0
                    : (float)_scN2PressureOutOfToleranceAlarmTime.Value;
            }
        }

        [Subscription("N2PressureMinValue")]
        public float N2PressureMinValue
        {
            get
            {
                return _scN2PressureMinValue == null ? 0 : (float)_scN2PressureMinValue.Value;
            }
        }

        [Subscription("N2PressureMaxValue")]
        public float N2PressureMaxValue
        {
            get
            {
                return _scN2PressureMaxValue == null ? 0 : (float)_scN2PressureMaxValue.Value;
            }
        }

        [Subscription("N2PressureAlarm")]
        public bool N2PressureAlarm
        {
            get
            {
                return _diLogicN2PressureAlarm != null && _diLogicN2PressureAlarm.Value;
            }
        }

        [Subscription("N2PressureAlarmSetPoint")]
        public bool N2PressureAlarmSetPoint
        {
            get
            {
                return _doN2PressureAlarm != null && _doN2PressureAlarm.Value;
            }
            set
            {
                if (_doN2PressureAlarm != null)
                {
                    string reason;
                    if (!_doN2PressureAlarm.SetValue(value, out reason))
                    {
                        LOG.Write(reason);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns 1 when the local/remote output is on and 0 when it is off. Unlike the other
        /// getters, it reads the output without a null test.
        /// </summary>
        public int LocalRemoteMode
        {
            get { return _doLocalRemote.Value ? 1 : 0; }
        }

        /// <summary>
        /// Built only from the pump temperature alarm and the overload alarm, and published as
        /// IsError in the snapshot. InvokeSetOnOff instead tests IsError, which reads the "diAlarm"
        /// input.
        /// </summary>
        public bool HasError
        {
            get
            {
                return IsPumpTempAlarm || IsPumpOverloadAlarm;
            }
        }

        /// <summary>
        /// Combines the N2 flow, temperature, water-flow and second-pump warning inputs, and is
        /// published as IsWarning. The Monitor edge event for warnings uses the separate IsWarning
        /// input instead.
        /// </summary>
        public bool HasWarning
        {
            get
            {
                return IsPumpN2FlowWarning || IsPumpTempWarning || IsWaterFlowWarning || IsPump2Warning;
            }
        }

        [Subscription("IsRunning")]
        public bool IsRunning
        {
            get
            {
                // Falls back in order: the running input if configured, then the power-on input,
                // then true. For example, with neither input configured the pump always reports
                // running.
                if (_diRunning != null)
                    return _diRunning.Value;
                else if (_diPowerOn!=null)
                    return _diPowerOn.Value;
                return true;
            }
        }

        public bool IsWarning
        {
            get
            {
                return _diWarning != null && _diWarning.Value;
            }
        }

        public bool IsPumpTempWarning
        {
            get
            {
                return _diPumpTempWaring != null && _diPumpTempWaring.Value;
            }
        }

        public bool IsPump2Warning
        {
            get
            {
                return _dipump2Warning != null && _dipump2Warning.Value;
            }
        }

        public bool IsPumpN2FlowWarning
        {
            get
            {
                return _diPumpN2FlowWarning != null && _diPumpN2FlowWarning.Value;
            }
        }

        public bool IsError
        {
            get
            {
                return _diError != null && _diError.Value;
            }
        }

        public bool IsWaterFlowWarning
        {
            get
            {
                return _diWaterFlowWarning != null && _diWaterFlowWarning.Value;
            }
        }

        public bool IsPumpTempAlarm
        {
            get
            {
                return _diPumpTempAlarm != null && _diPumpTempAlarm.Value;
            }
        }

        public bool IsPumpOverloadAlarm
        {
            get
            {
                return _diOverloadAlarm != null && _diOverloadAlarm.Value;
            }
        }

        /// <summary>
        /// The getter reports the AI read-back while the setter changes the SC item. A value that
        /// is set reaches the AO on the next Monitor pass, and the setter does not change what this
        /// getter returns.
        /// </summary>
        public double H2OSensorMassWarningThreshold
        {
            get
            {
                return _aiH2OSensorMassWarningThreshold == null ? 0:_aiH2OSensorMassWarningThreshold.Value;
            }
            // Ignored when the SC item is not configured.
            set
            {
                if (_scH2OSensorMassWarningThreshold == null)
                    return;

                double val = value;

                // Clamps the value into the SC range. For example, with range 0..100, setting 150
                // gives Math.Max(0, 150) = 150 and then Math.Min(100, 150) = 100, while setting -5
                // becomes 0.
                val = Math.Max(_scH2OSensorMassWarningThreshold.RangeLowLimit, val);
                val = Math.Min(_scH2OSensorMassWarningThreshold.RangeUpLimit, val);
                _scH2OSensorMassWarningThreshold.Value = val;
            }
        }

        /// <summary>
        /// Same pattern as the threshold: it reads the AI channel and writes the SC item clamped to
        /// its range.
        /// </summary>
        public double H2OSensorMassWarningTime
        {
            get { return _aiH2OSensorMassWarningTime == null ? 0 : _aiH2OSensorMassWarningTime.Value; }
            set
            {
                if (_scH2OSensorMassWarningTime == null)
                    return;

                double val = value;

                val = Math.Max(_scH2OSensorMassWarningTime.RangeLowLimit, val);
                val = Math.Min(_scH2OSensorMassWarningTime.RangeUpLimit, val);
                _scH2OSensorMassWarningTime.Value = val;
            }
        }

        /// <summary>
        /// Read-only. There is no SC item or AO behind the purge flow reading itself.
        /// </summary>
        public double N2PurgeFlow
        {
            get { return _aiN2PurgeFlow == null ? 0 : _aiN2PurgeFlow.Value; }
        }

        /// <summary>
        /// Writes to the "scN2PurgeFlowWarning" item, clamped to its range, and reads the separate
        /// AI threshold channel.
        /// </summary>
        public double N2PurgeFlowWarningThreshold
        {
            get
            { return _aiN2PurgeFlowWarningThreshold == null ? 0 : _aiN2PurgeFlowWarningThreshold.Value; }
            set
            {
                if (_scN2PurgeFlowWarning == null)
                    return;

                double val = value;

                val = Math.Max(_scN2PurgeFlowWarning.RangeLowLimit, val);
                val = Math.Min(_scN2PurgeFlowWarning.RangeUpLimit, val);
                _scN2PurgeFlowWarning.Value = val;
            }
        }

        /// <summary>
        /// Clamped SC write with an AI read-back, as in the other warning-time properties.
        /// </summary>
        public double N2PurgeFlowWarningTime
        {
            get
            { return _aiN2PurgeFlowWarningTime == null ? 0 : _aiN2PurgeFlowWarningTime.Value; }
            set
            {
                if (_scN2PurgeFlowWarningTime == null)
                    return;

                double val = value;

                val = Math.Max(_scN2PurgeFlowWarningTime.RangeLowLimit, val);
                val = Math.Min(_scN2PurgeFlowWarningTime.RangeUpLimit, val);
                _scN2PurgeFlowWarningTime.Value = val;
            }
        }

        /// <summary>
        /// Read-only exhaust reading, 0 when the channel is absent.
        /// </summary>
        public double ExhaustPressure
        {
            get { return _aiExhaustPressure == null ? 0 : _aiExhaustPressure.Value; }
        }

        /// <summary>
        /// Clamped write to the exhaust pre-warning SC item. Monitor then copies that item to its
        /// AO.
        /// </summary>
        public double ExhaustPressurePreWarningThreshold
        {
            get { return _aiExhaustPressurePreWarningThreshold == null?0: _aiExhaustPressurePreWarningThreshold.Value; }
            set
            {
                if (_scExhaustPressurePreWarningThreshold == null)
                    return;

                double val = value;

                val = Math.Max(_scExhaustPressurePreWarningThreshold.RangeLowLimit, val);
                val = Math.Min(_scExhaustPressurePreWarningThreshold.RangeUpLimit, val);
                _scExhaustPressurePreWarningThreshold.Value = val;
            }
        }

        /// <summary>
        /// Clamped write to the exhaust pre-warning time item. The getter returns the AI channel.
        /// </summary>
        public double ExhaustPressurePreWarningTime
        {
            get { return _aiExhaustPressurePreWarningTime == null?0: _aiExhaustPressurePreWarningTime.Value; }
            set
            {
                if (_scExhaustPressurePreWarningTime == null)
                    return;

                double val = value;

                val = Math.Max(_scExhaustPressurePreWarningTime.RangeLowLimit, val);
                val = Math.Min(_scExhaustPressurePreWarningTime.RangeUpLimit, val);
                _scExhaustPressurePreWarningTime.Value = val;
            }
        }
        /// <summary>
        /// True only while the start input is on. Nothing in this class reacts to it.
        /// </summary>
        public bool IsStartButtonPushed
        {
            get
            {
                return _diStart != null && _diStart.Value;
            }
        }
        public bool IsStopButtonPushed
        {
            get
            {
                return _diStop != null && _diStop.Value;
            }
        }
        #endregion

        /// <summary>
        /// Inputs declared outside the IO region but bound in the constructor like the others. A
        /// null value means the matching getter returns false.
        /// </summary>
        private DIAccessor _diRunning = null;
        private DIAccessor _diPumpTempWaring = null;
        private DIAccessor _diPumpN2FlowWarning = null;
        private DIAccessor _diPumpTempAlarm = null;
        private DIAccessor _diWaterFlowWarning = null;
        /// <summary>
        /// One edge trigger per status input that Monitor reports. CLK is written each pass and Q
        /// is tested right after, so an event posts only when the trigger fires, not simply because
        /// the input is on.
        /// </summary>
        private R_TRIG _trigWarning = new R_TRIG();
        private R_TRIG _trigError = new R_TRIG();
        private R_TRIG _trigWaterFlowSensorWarning = new R_TRIG();
        private R_TRIG _trigWaterFlowSensorAlarm = new R_TRIG();
        private R_TRIG _trigN2Warning = new R_TRIG();
        private R_TRIG _trigN2Alarm = new R_TRIG();
        private R_TRIG _trigExhaustPressureWarning = new R_TRIG();
        private R_TRIG _trigExhaustPressureAlarm = new R_TRIG();

        /// <summary>
        /// Warning and alarm checkers share the same min/max band but receive different time
        /// values. This lets one out-of-band reading produce a warning event and an alarm event at
        /// separate times.
        /// </summary>
        private ToleranceChecker _checkN2PressureWarning = new ToleranceChecker();
        private ToleranceChecker _checkN2PressureAlarm = new ToleranceChecker();
        private ToleranceChecker _checkWaterFlowWarning = new ToleranceChecker();
        private ToleranceChecker _checkWaterFlowAlarm = new ToleranceChecker();

        /// <summary>
        /// The node must carry the attributes read below. Channels and SC items are looked up by
        /// attribute name, and any of them may come back null, which the getters treat as not
        /// configured.
        /// </summary>
        public IoPump(string module, XmlElement node)
        {
            Module = module;
            // Name is also used to build the subscription key and the operation key in Initialize,
            // so it needs to be unique within the module.
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            // Some attribute names differ from the field names: "diAlarm" feeds _diError, which
            // IsError reads.
            _diError = ParseDiNode("diAlarm", node);
            _diRunning = ParseDiNode("diRunning", node);
            _diWarning = ParseDiNode("diWarning", node);
            _diOverloadAlarm = ParseDiNode("diOverloadAlarm", node);

            _diPowerOn = ParseDiNode("diPowerOn", node);
            _diStart = ParseDiNode("diStart", node);
            _diStop = ParseDiNode("diStop", node);

            _diPumpTempWaring = ParseDiNode("diPumpTempWaring", node);
            _diPumpTempAlarm = ParseDiNode("diPumpTempAlarm", node);
            _diWaterFlowWarning = ParseDiNode("diWaterFlowWarning", node);
            _diWaterFlowAlarm = ParseDiNode("diWaterFlowAlarm", node);
            _diN2Warning = ParseDiNode("diN2Warning", node);
            _diN2Alarm = ParseDiNode("diN2Alarm", node);

            _diExhaustPressureWarning = ParseDiNode("diExhaustPressureWarning", node);
            _diExhaustPressureAlarm = ParseDiNode("diExhaustPressureAlarm", node);
            _diLogicWaterFlowAlarm = ParseDiNode("diLogicWaterFlowAlarm", node);
            _diLogicN2PressureAlarm = ParseDiNode("diLogicN2PressureAlarm", node);

            _diPumpType = ParseDiNode("diPumpType", node);
            _dipump2RemoteMode = ParseDiNode("diPump2RemoteMode", node);
            _dipump2Warning = ParseDiNode("diPump2Warning", node);

            // "doStartStop" feeds _doStart and "doReset" feeds _doWarningReset.
            _doStart = ParseDoNode("doStartStop", node);
            _doLocalRemote = ParseDoNode("doLocalRemote", node);
            _doWarningReset = ParseDoNode("doReset", node);
            _doN2PressureAlarm = ParseDoNode("doN2PressureAlarm", node);
            _doWaterFlowAlarm = ParseDoNode("doWaterFlowAlarm", node);

            // The analog output channels are bound here and filled from SC values in
            // SetConfigValue and Monitor.
            _aoH2OSensorMassWarningThreshold = ParseAoNode("aoH2OSensorMassWarningThreshold", node);
            _aoH2OSensorMassWarningTime = ParseAoNode("aoH2OSensorMassWarningTime", node);
            _aoN2PurgeFlowWarning = ParseAoNode("aoN2PurgeFlowWarning", node);
            _aoN2PurgeFlowWarningTime = ParseAoNode("aoN2PurgeFlowWarningTime", node);
            _aoExhaustPressurePreWarningThreshold = ParseAoNode("aoExhaustPressurePreWarningThreshold", node);
            _aoExhaustPressurePreWarningTime = ParseAoNode("aoExhaustPressurePreWarningTime", node);

            _aoWaterFlowAlarmMinValue = ParseAoNode("aoWaterFlowAlarmMinValue", node);
            _aoWaterFlowAlarmMaxValue = ParseAoNode("aoWaterFlowAlarmMaxValue", node);
            _aoN2PressureAlarmMinValue = ParseAoNode("aoN2PressureAlarmMinValue", node);
            _aoN2PressureAlarmMaxValue = ParseAoNode("aoN2PressureAlarmMaxValue", node);

            _aiWaterFlow = ParseAiNode("aiWaterFlow", node);
            _aiN2Pressure = ParseAiNode("aiN2Pressure", node);

            _aiH2OSensorMassWarningThreshold = ParseAiNode("aiH2OSensorMassWarningThreshold", node);
            _aiH2OSensorMassWarningTime = ParseAiNode("aiH2OSensorMassWarningTime", node);
            _aiN2PurgeFlow = ParseAiNode("aiN2PurgeFlow", node);
            _aiN2PurgeFlowWarningThreshold = ParseAiNode("aiN2PurgeFlowWarningThreshold", node);
            _aiN2PurgeFlowWarningTime = ParseAiNode("aiN2PurgeFlowWarningTime", node);
            _aiExhaustPressure = ParseAiNode("aiExhaustPressure", node);
            _aiExhaustPressurePreWarningThreshold = ParseAiNode("aiExhaustPressurePreWarningThreshold", node);
            _aiExhaustPressurePreWarningTime = ParseAiNode("aiExhaustPressurePreWarningTime", node);

            // SC items are parsed last. Nothing in the constructor reads them, so the order here
            // does not matter.
            _scH2OSensorMassWarningThreshold = ParseScNodeDouble("scH2OSensorMassWarningThreshold", node);
            _scH2OSensorMassWarningTime = ParseScNodeDouble("scH2OSensorMassWarningTime", node);
            _scN2PurgeFlowWarning = ParseScNodeDouble("scN2PurgeFlowWarning", node);
            _scN2PurgeFlowWarningTime = ParseScNodeDouble("scN2PurgeFlowWarningTime", node);
            _scExhaustPressurePreWarningThreshold = ParseScNodeDouble("scExhaustPressurePreWarningThreshold", node);
            _scExhaustPressurePreWarningTime = ParseScNodeDouble("scExhaustPressurePreWarningTime", node);

            _scEnableDryPump = ParseScNodeBool("scEnableDryPump", node);

            _scEnableWaterFlow = ParseScNodeBool("scEnableWaterFlow", node);
            _scWaterFlowMinValue = ParseScNodeDouble("scWaterFlowMinValue", node);
            _scWaterFlowMaxValue = ParseScNodeDouble("scWaterFlowMaxValue", node);
            _scWaterFlowOutOfToleranceWarningTime = ParseScNodeDouble("scWaterFlowOutOfToleranceWarningTime", node);
            _scWaterFlowOutOfToleranceAlarmTime = ParseScNodeDouble("scWaterFlowOutOfToleranceAlarmTime", node);

            _scEnableN2Pressure = ParseScNodeBool("scEnableN2Pressure", node);
            _scN2PressureMinValue = ParseScNodeDouble("scN2PressureMinValue", node);
            _scN2PressureMaxValue = ParseScNodeDouble("scN2PressureMaxValue", node);
            _scN2PressureOutOfToleranceWarningTime = ParseScNodeDouble("scN2PressureOutOfToleranceWarningTime", node);
            _scN2PressureOutOfToleranceAlarmTime = ParseScNodeDouble("scN2PressureOutOfToleranceAlarmTime", node);
        }

        /// <summary>
        /// Copies the water-flow and N2-pressure min/max SC values to their AO channels, cast to
        /// float. Each pair is skipped unless both the output and the SC item exist, and it runs on
        /// every Monitor pass so SC edits reach the hardware.
        /// </summary>
        private void SetConfigValue()
        {
            if(_aoWaterFlowAlarmMinValue!=null && _scWaterFlowMinValue!=null)
                _aoWaterFlowAlarmMinValue.Value = (float)_scWaterFlowMinValue.Value;
            if (_aoWaterFlowAlarmMaxValue != null && _scWaterFlowMaxValue != null)
                _aoWaterFlowAlarmMaxValue.Value = (float)_scWaterFlowMaxValue.Value;
            if (_aoN2PressureAlarmMinValue != null && _scN2PressureMinValue != null)
                _aoN2PressureAlarmMinValue.Value = (float)_scN2PressureMinValue.Value;
            if (_aoN2PressureAlarmMaxValue != null && _scN2PressureMaxValue != null)
                _aoN2PressureAlarmMaxValue.Value = (float)_scN2PressureMaxValue.Value;
        }
        /// <summary>
        /// Must run before Monitor is relied on. It pushes the initial limits, publishes the data
        /// snapshot and registers the on/off operation, and it always returns true.
        /// </summary>
        public bool Initialize()
        {
            // Writes the min/max limits to the AO channels once before the first Monitor pass.
            SetConfigValue();

            // Each read of "Device.{Module}.{Name}" builds a new AITPumpData from the current
            // getter values. IgnoreSaveDB is passed with it.
            DATA.Subscribe(string.Format("Device.{0}.{1}", Module, Name), () => new AITPumpData()
            {
                DeviceName = Name,
                DeviceSchematicId = DeviceID,
                DisplayName = Display,
                IsError = HasError,
                IsWarning = HasWarning,
                IsOn = IsRunning,
                WaterFlow = WaterFlowValue,

                IsDryPumpEnable = IsDryPumpEnabled,

                IsN2PressureEnable = EnableN2Pressure,
                IsWaterFlowEnable = EnableWaterFlow,

                WaterFlowWarning = WaterFlowWarning,
                WaterFlowAlarm = WaterFlowAlarm,

                N2PressureAlarm = N2PressureAlarm,
                N2PressureWarning = N2PressureWarning,

                PumpType = PumpType,
                Pump2IsWarning =Pump2IsWarning,
                Pump2RemoteMode = Pump2RemoteMode
            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            // Routes the "{Name}.SetOnOff" operation to InvokeSetOnOff.
            DEVICE.Register(string.Format("{0}.{1}", Name, AITPumpOperation.SetOnOff), InvokeSetOnOff);

            return true;
        }

        /// <summary>
        /// Empty. Nothing acquired in Initialize is released here.
        /// </summary>
        public void Terminate()
        {
        }

        /// <summary>
        /// Runs only while the dry pump is enabled and the N2 check is fully configured. It feeds
        /// both checkers, posts an event when either one's Trig is true, and mirrors the alarm
        /// result onto the logic DI and then onto the alarm DO.
        /// </summary>
        private void MonitorN2Pressure()
        {
            // An early return leaves both checkers and the logic DI as they were, so
            // N2PressureWarning and N2PressureAlarm keep their last values.
            if (!IsDryPumpEnabled)
                return;

            if (!EnableN2Pressure)
                return;

            // Example: with min 0.3, max 0.6 and a warning time of 5, the event text reads "out of
            // tolerance [0.3, 0.6] for 5 seconds".
            _checkN2PressureWarning.Monitor(N2PressureValue, N2PressureMinValue, N2PressureMaxValue, N2PressureWarningTime);
            if(_checkN2PressureWarning.Trig)
            {
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} N2 pressure out of tolerance [{1}, {2}] for {3} seconds", Display, N2PressureMinValue, N2PressureMaxValue, N2PressureWarningTime));
            }

            // Uses the same band as the warning but the alarm time, and posts a DefaultAlarm event
            // instead of a DefaultWarning.
            _checkN2PressureAlarm.Monitor(N2PressureValue, N2PressureMinValue, N2PressureMaxValue, N2PressureAlarmTime);
            if (_checkN2PressureAlarm.Trig)
            {
                EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0} N2 pressure out of tolerance [{1}, {2}] for {3} seconds", Display, N2PressureMinValue, N2PressureMaxValue, N2PressureAlarmTime));
            }

            // The checker's Result is written as RawData on the logic DI, so N2PressureAlarm and
            // subscribers see it through that input.
            if (_diLogicN2PressureAlarm != null)
            {
                _diLogicN2PressureAlarm.RawData = _checkN2PressureAlarm.Result;
            }
            // This must follow the RawData write, because N2PressureAlarm reads that DI. Without
            // the DI, the getter returns false and the DO is driven false.
            N2PressureAlarmSetPoint = N2PressureAlarm;
        }

        /// <summary>
        /// Mirrors MonitorN2Pressure for cooling water. It is gated on IsDryPumpEnabled and
        /// EnableWaterFlow, but not on the min/max/time items being present.
        /// </summary>
        private void MonitorWaterFlow()
        {
            if (!IsDryPumpEnabled)
                return;

            if (!EnableWaterFlow)
                return;

            // If the min/max SC items are missing, both bounds read 0. The checker then receives
            // the band [0, 0].
            _checkWaterFlowWarning.Monitor(WaterFlowValue, WaterFlowMinValue, WaterFlowMaxValue, WaterFlowWarningTime);
            if (_checkWaterFlowWarning.Trig)
            {
                EV.PostMessage(Module, EventEnum.DefaultWarning, string.Format("{0} Cooling Water Flow Out Of Tolerance [{1}, {2}] for {3} seconds", Display, WaterFlowMinValue, WaterFlowMaxValue, WaterFlowWarningTime));
            }

            _checkWaterFlowAlarm.Monitor(WaterFlowValue, WaterFlowMinValue, WaterFlowMaxValue, WaterFlowAlarmTime);
            if (_checkWaterFlowAlarm.Trig)
            {
                EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0} Cooling Water Flow Out Of Tolerance [{1}, {2}] for {3} seconds", Display, WaterFlowMinValue, WaterFlowMaxValue, WaterFlowAlarmTime));
            }

            // Copies the alarm checker's result into the logic water-flow DI that WaterFlowAlarm
            // reads.
            if (_diLogicWaterFlowAlarm != null)
            {
                _diLogicWaterFlowAlarm.RawData = _checkWaterFlowAlarm.Result;
            }
            // Drives the water-flow alarm DO from the logic DI. Like the N2 case, this has to
            // follow the RawData write above.
            WaterFlowAlarmSetPoint = WaterFlowAlarm;
        }

        /// <summary>
        /// Meant to be called repeatedly. Each call refreshes the AO limits, runs both tolerance
        /// checks, forwards six SC values to their AOs, and then feeds every edge trigger.
        /// </summary>
        public void Monitor()
        {
            // Any exception is logged and ends the pass early. For example, a throw inside
            // MonitorN2Pressure means water flow and the edge triggers are not updated until the
            // next call.
            try
            {
                // Runs first so the min/max outputs follow any SC change made since the last pass.
                SetConfigValue();

                MonitorN2Pressure();
                MonitorWaterFlow();

                // Each pair is written only when both the SC item and the AO exist. The double is
                // narrowed to float for the output.
                if (_scH2OSensorMassWarningThreshold != null && _aoH2OSensorMassWarningThreshold != null) _aoH2OSensorMassWarningThreshold.Value = (float)_scH2OSensorMassWarningThreshold.Value;
                if (_scH2OSensorMassWarningTime != null && _aoH2OSensorMassWarningTime != null) _aoH2OSensorMassWarningTime.Value = (float)_scH2OSensorMassWarningTime.Value;
                if (_scN2PurgeFlowWarning != null && _aoN2PurgeFlowWarning != null) _aoN2PurgeFlowWarning.Value = (float)_scN2PurgeFlowWarning.Value;
                if (_scN2PurgeFlowWarningTime != null && _aoN2PurgeFlowWarningTime != null) _aoN2PurgeFlowWarningTime.Value = (float)_scN2PurgeFlowWarningTime.Value;
                if (_scExhaustPressurePreWarningThreshold != null && _aoExhaustPressurePreWarningThreshold != null) _aoExhaustPressurePreWarningThreshold.Value = (float)_scExhaustPressurePreWarningThreshold.Value;
                if (_scExhaustPressurePreWarningTime != null && _aoExhaustPressurePreWarningTime != null) _aoExhaustPressurePreWarningTime.Value = (float)_scExhaustPressurePreWarningTime.Value;

                // Uses the raw "diWarning" input, not HasWarning. The event text is fixed and
                // carries no value.
                _trigWarning.CLK = IsWarning;
                if (_trigWarning.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultWarning, "Dry Pump Warning");
                }

                _trigError.CLK = IsError;
                if (_trigError.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, "Dry Pump Error");
                }

                // Hardware water-flow warning. It is separate from the tolerance checker on the
                // analog flow reading, so both can post events for the same condition.
                _trigWaterFlowSensorWarning.CLK = _diWaterFlowWarning != null && _diWaterFlowWarning.Value;
                if (_trigWaterFlowSensorWarning.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultWarning, "Dry Pump water flow warning");
                }

                _trigWaterFlowSensorAlarm.CLK = _diWaterFlowAlarm != null && _diWaterFlowAlarm.Value;
                if (_trigWaterFlowSensorAlarm.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm,
                        "Dry Pump water flow alarm");
                }

                _trigN2Warning.CLK = _diN2Warning != null && _diN2Warning.Value;
                if (_trigN2Warning.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultWarning, "Dry Pump N2 flow warning");
                }

                _trigN2Alarm.CLK = _diN2Alarm != null && _diN2Alarm.Value;
                if (_trigN2Alarm.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, "Dry Pump N2 flow alarm");
                }

                _trigExhaustPressureWarning.CLK = _diExhaustPressureWarning != null && _diExhaustPressureWarning.Value;
                if (_trigExhaustPressureWarning.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultWarning, "Dry Pump exhaust pressure warning");
                }

                _trigExhaustPressureAlarm.CLK = _diExhaustPressureAlarm != null && _diExhaustPressureAlarm.Value;
                if (_trigExhaustPressureAlarm.Q)
                {
                    EV.PostMessage(Module, EventEnum.DefaultAlarm, "Dry Pump exhaust pressure alarm");
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so a failing pass does not stop the
                // caller from calling Monitor again.
                LOG.Write(e);
            }
        }

        /// <summary>
        /// Reset sets the reset output only while IsWarning or IsError is on, and sets RST on all
        /// eight edge triggers and all four tolerance checkers.
        /// </summary>
        public void Reset()
        {
            // The hardware reset output is written only when the diWarning or diAlarm input is
            // active and the output is configured.
            if ((IsWarning || IsError) && _doWarningReset != null)
                _doWarningReset.Value = true;

            // RST is set on every trigger that Monitor feeds, so none of the status inputs is left
            // out.
            _trigWarning.RST = true;
            _trigError.RST = true;

            _trigWaterFlowSensorWarning.RST = true;
            _trigWaterFlowSensorAlarm.RST = true;
            _trigN2Warning.RST = true;
            _trigN2Alarm.RST = true;

            _trigExhaustPressureWarning.RST = true;
            _trigExhaustPressureAlarm.RST = true;

            // The checkers are reset even when their checks are disabled.
            _checkN2PressureAlarm.RST = true;
            _checkN2PressureWarning.RST = true;

            _checkWaterFlowAlarm.RST = true;
            _checkWaterFlowWarning.RST = true;
        }

        /// <summary>
        /// Handles the SetOnOff operation. It returns false with a reason when the request is
        /// refused and true with an empty reason once the start output is written; it never returns
        /// null.
        /// </summary>
        private bool? InvokeSetOnOff(out string reason, int time, object[] param)
        {
            // param[0] must be a string such as "True" or "false". Convert.ToBoolean accepts those
            // in any case, throws FormatException for other text and returns false for null.
            bool isOn = Convert.ToBoolean((string)param[0]);

            // Blocks only on IsError, which reads the "diAlarm" input, not on HasError. A turn-OFF
            // request is refused as well while the error is active.
            if (IsError)
            {
                reason = string.Format("Pump is in error state, reset before turn {0}", isOn ? "ON" : "OFF");
                return false;
            }

            reason = string.Empty;

            // Writing the output is the whole action. Success means the request was written, not
            // that the pump has started or stopped.
            if (_doStart != null)
            {
                _doStart.Value = isOn;
            }
            else
            {
                // Without a start/stop output, the request cannot be carried out, so it is refused
                // with this reason.
                reason = string.Format("Pump designed for using in manual control mode, can not turn {0}", isOn ? "ON" : "OFF");
                return false;
            }

            return true;
        }



    }
}
