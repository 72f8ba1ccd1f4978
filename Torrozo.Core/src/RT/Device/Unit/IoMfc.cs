/*
 * A mass flow controller: the set point output, the flow feedback input and a tolerance band.
 * Ramp moves the set point to a target over a time; Monitor steps it. The recipe sets the
 * flow with the operation named after the device ("<Name>", value = target, time = ramp ms).
 */
using System;
using System.Xml;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Tolerance;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoMfc : BaseDevice, IDevice
    {
        private readonly AIAccessor _aiFlow;
        private readonly AOAccessor _aoFlow;

        private readonly SCItem<bool> _scEnableAlarm;
        private readonly SCItem<double> _scAlarmRange;
        private readonly SCItem<double> _scAlarmTime;

        // Ramp runs on the callers' threads and Monitor on the device thread.
        private readonly object _rampLocker = new object();
        private readonly DeviceTimer _rampTimer = new DeviceTimer();
        private readonly ToleranceChecker _checker = new ToleranceChecker();
        private double _rampStart;
        private double _rampTarget;

        public IoMfc(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _aiFlow = ParseAiNode("aiFlow", node);
            _aoFlow = ParseAoNode("aoFlow", node);
            _scEnableAlarm = ParseScNodeBool("scEnableAlarm", node);
            _scAlarmRange = ParseScNodeDouble("scAlarmRange", node);
            _scAlarmTime = ParseScNodeDouble("scAlarmTime", node);
        }

        public double FeedBack
        {
            get { return _aiFlow.Value; }
        }

        /// <summary>
        /// The set point now output (it moves during a ramp).
        /// </summary>
        public double SetPoint
        {
            get { return _aoFlow.Value; }
        }

        /// <summary>
        /// The feedback is outside the set point +- the alarm range (when the alarm is enabled).
        /// </summary>
        public bool IsOutOfTolerance
        {
            get
            {
                return _scEnableAlarm != null && _scEnableAlarm.Value && _scAlarmRange != null
                       && Math.Abs(FeedBack - SetPoint) > _scAlarmRange.Value;
            }
        }

        /// <summary>
        /// Moves the set point to target over timeMs; at once when timeMs is not positive.
        /// </summary>
        public void Ramp(double target, int timeMs = 0)
        {
            lock (_rampLocker)
            {
                _rampStart = SetPoint;
                _rampTarget = target;
                if (timeMs > 0)
                {
                    _rampTimer.Start(timeMs);
                }
                else
                {
                    _rampTimer.Stop();
                    _aoFlow.Value = (float)target;
                }
            }
        }

        public bool Initialize()
        {
            DEVICE.Register(Name, (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;
                Ramp(Convert.ToDouble((string)param[0]), time);
                return true;
            });
            return true;
        }

        public void Monitor()
        {
            lock (_rampLocker)
            {
                if (_rampTimer.IsTimeout())
                {
                    _rampTimer.Stop();
                    _aoFlow.Value = (float)_rampTarget;
                }
                else if (!_rampTimer.IsIdle())
                {
                    double part = _rampTimer.GetElapseTime() / _rampTimer.GetTotalTime();
                    _aoFlow.Value = (float)(_rampStart + (_rampTarget - _rampStart) * part);
                }
            }

            if (_scEnableAlarm == null || !_scEnableAlarm.Value || _scAlarmRange == null || _scAlarmTime == null)
                return;
            _checker.Monitor(FeedBack, SetPoint - _scAlarmRange.Value, SetPoint + _scAlarmRange.Value, _scAlarmTime.Value);
            if (_checker.Trig)
            {
                EV.PostMessage(Module, EventEnum.ToleranceAlarm, Module, Display, string.Format("Flow {0} out of range [{1}, {2}] for {3} seconds",
                    FeedBack.ToString("0.0"), (SetPoint - _scAlarmRange.Value).ToString("0.0"), (SetPoint + _scAlarmRange.Value).ToString("0.0"), _scAlarmTime.Value.ToString("0")));
            }
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
            _checker.RST = true;
        }
    }
}
