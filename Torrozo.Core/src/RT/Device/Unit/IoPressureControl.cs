/*
 * Holds the chamber pressure set by the recipe ("<Name>.SetChamberPressure") and, while
 * EnableTolerance is on, raises a tolerance alarm when the pressure input stays outside the
 * set point +- the alarm range for the alarm time. A set point of 0 means none is held.
 */
using System;
using System.Xml;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.RT.Tolerance;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Nothing here drives an output. The set point arrives only through the registered recipe
    /// operation, and Monitor only compares the pressure input against it.
    /// </summary>
    public class IoPressureControl : BaseDevice, IDevice
    {
        private readonly AIAccessor _aiPressure;
        private readonly SCItem<double> _scAlarmRange;
        private readonly SCItem<double> _scAlarmTime;

        private readonly ToleranceChecker _checker = new ToleranceChecker();
        /// <summary>
        /// Written by the registered operation's callback and read by Monitor. A value of 0 or
        /// below turns the check off.
        /// </summary>
        private double _setPoint;

        public IoPressureControl(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _aiPressure = ParseAiNode("aiPressure", node);
            _scAlarmRange = ParseScNodeDouble("scAlarmRange", node);
            _scAlarmTime = ParseScNodeDouble("scAlarmTime", node);
        }

        /// <summary>
        /// While this is false, every Monitor resets the checker and posts no alarm.
        /// </summary>
        public bool EnableTolerance { get; set; }

        public bool Initialize()
        {
            DEVICE.Register(string.Format("{0}.SetChamberPressure", Name), (out string reason, int time, object[] param) =>
            {
                reason = string.Empty;
                _setPoint = Convert.ToDouble((string)param[0]);
                return true;
            });
            return true;
        }

        public void Monitor()
        {
            // With checking off or no set point held, the checker is reset on every cycle. When
            // checking comes back on, it starts from a reset checker.
            if (!EnableTolerance || _setPoint <= 0)
            {
                _checker.RST = true;
                return;
            }

            // Example: set point 100 and range 5 give the band [95, 105]. With an alarm time of 3,
            // the alarm comes when the pressure stays outside that band for 3 seconds.
            double min = _setPoint - _scAlarmRange.Value;
            double max = _setPoint + _scAlarmRange.Value;
            _checker.Monitor(_aiPressure.Value, min, max, _scAlarmTime.Value);
            if (_checker.Trig)
            {
                // All numbers in the text are rounded to whole units.
                EV.PostMessage(Module, EventEnum.ToleranceAlarm, Module, Display, string.Format("Chamber pressure {0} out of range [{1}, {2}] for {3} seconds",
                    _aiPressure.Value.ToString("0"), min.ToString("0"), max.ToString("0"), _scAlarmTime.Value.ToString("0")));
            }
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
            // Reset clears only the checker; the held set point stays.
            _checker.RST = true;
        }
    }
}
