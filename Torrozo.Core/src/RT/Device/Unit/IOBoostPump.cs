/*
 * Wraps a booster pump's alarm and power inputs, its enable and pressure analog outputs, a
 * frequency input and two configuration items. All of them are looked up by tag name in one XML
 * node and stay null when the tag is absent. Initialize publishes a snapshot of the readings to
 * the data center and registers the enable and pressure operations for service tools. Monitor is
 * polled and posts one alarm each time the inverter alarm input turns on, and Reset clears that
 * edge trigger. The service handlers refuse writes while the alarm input is on; the public
 * SetPressure does not check it.
 */
using System;
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Event;
using Torrozo.Core.Common.DeviceData;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoBoostPump : BaseDevice, IDevice
    {
        #region IO Declaractor
        // DI
        private DIAccessor _diBreakerState;
        private DIAccessor _diBoosterInvAlarm = null;
        private DIAccessor _diBoosterInvRun = null;
        private DIAccessor _diPowerOn = null;

        // DO

        // AI

        // AO
        private AOAccessor _aoBoosterEnable = null;
        private AOAccessor _aoBoosterSetPoint = null;

        #endregion
        #region [Subscrible]

        /// <summary>
        /// Running state comes from the power-on input when it is configured, otherwise from the
        /// breaker input, and reads as true when neither is configured.
        /// </summary>
        public bool IsRunning { get { if (_diPowerOn != null) return _diPowerOn.Value; else if (_diBreakerState != null)return _diBreakerState.Value; else return true; } }

        public bool IsError { get { return _diBoosterInvAlarm != null && _diBoosterInvAlarm.Value; } }

        /// <summary>
        /// This is the upper limit for pressure set points, and 760000 is used when the
        /// configuration item is absent. Both setters reject only values above it, so a value equal
        /// to the limit is accepted.
        /// </summary>
        public double PressureSetPointMax { get { if (_scPressureSetPointMaxValue == null)return 760000f; else return _scPressureSetPointMaxValue.Value; } }

        [Subscription("EnableSetPoint", 0, "")]
        public double EnableSetPoint { get { if (_aoBoosterEnable == null) return 0; else return _aoBoosterEnable.Value; } }

        [Subscription("PressureSetPoint", 0, "")]
        public double PressureSetPoint { get { if (_aoBoosterSetPoint == null) return 0; else return _aoBoosterSetPoint.Value; } }

        [Subscription("InverterFrequency", 0, "")]
        public double InverterFrequency { get { if (_aiInverterFrequency == null) return 0; else return _aiInverterFrequency.Value; } }

        /// <summary>
        /// Reads as enabled when no configuration item exists.
        /// </summary>
        public bool EnableFrequency { get { return _scEnableFrequency == null || _scEnableFrequency.Value; } }
        #endregion

        private AIAccessor _aiInverterFrequency = null;
        private SCItem<double> _scPressureSetPointMaxValue = null;
        private SCItem<bool> _scEnableFrequency = null;
        /// <summary>
        /// Edge trigger on IsError, so Monitor posts the alarm once per onset rather than on every
        /// poll while the input stays on.
        /// </summary>
        private R_TRIG _trigError = new R_TRIG();
        public IoBoostPump(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diBoosterInvAlarm = ParseDiNode("diBoosterInvAlarm", node);
            _diBoosterInvRun = ParseDiNode("diBoosterInvRun", node);
            _diBreakerState = ParseDiNode("diBreakerState", node);
            _diPowerOn = ParseDiNode("diBoosterPowerOn", node);

            _aoBoosterEnable = ParseAoNode("aoBoosterEnable", node);
            _aoBoosterSetPoint = ParseAoNode("aoBoosterSetPoint", node);

            _aiInverterFrequency = ParseAiNode("aiFrequency", node);

            _scPressureSetPointMaxValue = ParseScNodeDouble("scPressureSetPointMaxValue", node);
            _scEnableFrequency = ParseScNodeBool("scEnableFrequency", node);
        }

        public bool Initialize()
        {
            // The lambda runs on each read, so subscribers always get the current input and output
            // values under the key Device.<module>.<name>.
            DATA.Subscribe(string.Format("Device.{0}.{1}", this.Module, this.Name), () =>
            {
                return new AITBoostPumpData()
                {
                    DeviceName = this.Name,
                    DeviceSchematicId = this.DeviceID,
                    DisplayName = this.Display,
                    IsError = this.IsError,
                    IsRunning = this.IsRunning,
                    EnableSetPoint = this.EnableSetPoint,
                    PressureSetPoint = this.PressureSetPoint,
                    InverterFrequency = this.InverterFrequency,
                    PressureSetPointMax = this.PressureSetPointMax,
                    EnableFrequency = this.EnableFrequency,
                };

            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            // Operation keys are prefixed with the device name, so a pump named BP1 registers
            // BP1.<SetEnable> and BP1.<SetPressure>.
            DEVICE.Register(string.Format("{0}.{1}", Name, AITBoostPumpOperation.SetEnable), device_SetBoostPumpEnable);
            DEVICE.Register(string.Format("{0}.{1}", Name, AITBoostPumpOperation.SetPressure), device_SetBoostPumpPressureSetPoint);

            return true;
        }

        /// <summary>
        /// Only 0 or 1 is accepted. It returns false with nothing logged when the alarm input is
        /// on. When no enable output is configured, it still returns true without writing anything.
        /// </summary>
        public bool SetEnable(int enable)
        {
            if (this.IsError)
            {
                return false;
            }
            if (enable != 1 && enable != 0)
            {
                LOG.Error(string.Format("boost pump set value {0} is not valid, should be 0 || 1", enable));
                return false;
            }

            if (_aoBoosterEnable != null)
            {
                _aoBoosterEnable.Value = enable;
            }
            return true;
        }

        public bool SetPressure(double setpoint, out string reason)
        {
            // A value above the limit fails with a reason. For example, 800000 against the default
            // 760000 fails, while any value at or below the limit is written to the output as a
            // float.
            if (setpoint > this.PressureSetPointMax)
            {
                reason = string.Format("boost pump setpoint {0}, should be less than {1}", setpoint, this.PressureSetPointMax);
                return false;
            }
            reason = string.Empty;
            if (_aoBoosterSetPoint != null)
                _aoBoosterSetPoint.Value = (float)setpoint;
            return true;
        }

        public void Terminate()
        {

        }

        public void Monitor()
        {
            try
            {
                // The current alarm state is fed in each poll, so Q is true only on the poll where
                // the alarm first turns on.
                _trigError.CLK = IsError;
                if (_trigError.Q)
                {
                    EV.PostMessage(this.Module, EventEnum.DefaultAlarm, "Booster Inverter Alarm");
                }
            }
            catch (Exception e)
            {
                LOG.Write(e);
                // The exception is logged and then passed on to the caller, so a failure here
                // reaches whoever polls Monitor.
                throw e;
            }
        }
        public void Reset()
        {
            // Sets the RST flag of the error trigger, the only state this device keeps between
            // polls.
            _trigError.RST = true;
        }
        // for service tools
        private bool? device_SetBoostPumpEnable(out string reason, int time, object[] param)
        {
            if (IsError)
            {
                reason = string.Format("boost pump is in error state, recover before set enable");
                return false;
            }
            // param[0] must be a string and is parsed as a 16-bit integer. "2" fails the range
            // check below, and non-numeric text throws before any check.
            int enable = Convert.ToInt16((string)param[0]);
            if (enable != 1 && enable != 0)
            {
                reason = string.Format("boost pump set value {0} is not valid, should be 0 || 1", enable);
                return false;
            }
            reason = string.Empty;
            if (_aoBoosterEnable != null)
                _aoBoosterEnable.Value = enable;
            return true;
        }

        private bool? device_SetBoostPumpPressureSetPoint(out string reason, int time, object[] param)
        {
            if (IsError)
            {
                reason = string.Format("boost pump is in error state, recover before set pressure");
                return false;
            }
            double pressure = Convert.ToDouble((string)param[0]);
            if (pressure > this.PressureSetPointMax)
            {
                reason = string.Format("boost pump pressure set to {0} is not valid, should be less than {1}", pressure, this.PressureSetPointMax);
                return false;
            }
            if (_aoBoosterSetPoint != null)
                _aoBoosterSetPoint.Value = (float)pressure;
            reason = string.Empty;
            return true;
        }
    }
}
