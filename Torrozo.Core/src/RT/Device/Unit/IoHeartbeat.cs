/*
 * Tells the PLC that the RT is alive: Monitor toggles the heartbeat output between 0 and 1
 * once a second.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Monitor has to be called again and again by the device loop. The output flips only on the
    /// first call after each interval, so each half period lasts at least IntervalMs plus up to one
    /// loop period.
    /// </summary>
    public class IoHeartbeat : BaseDevice, IDevice
    {
        private const int IntervalMs = 1000;

        private readonly AOAccessor _aoHeartbeat;
        private readonly DeviceTimer _timer = new DeviceTimer();

        public IoHeartbeat(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _aoHeartbeat = ParseAoNode("aoHeartbeat", node);
        }

        public bool Initialize()
        {
            // Starting the timer here makes the first toggle wait one full interval after
            // Initialize.
            _timer.Start(IntervalMs);
            return true;
        }

        public void Monitor()
        {
            if (!_timer.IsTimeout())
                return;
            // Any positive value counts as on, so 1 becomes 0 and 0 becomes 1, giving the sequence
            // 0, 1, 0, 1.
            _aoHeartbeat.Value = _aoHeartbeat.Value > 0 ? 0 : 1;
            // The timer restarts from now, not from the deadline, so a late call pushes all later
            // toggles back instead of catching up.
            _timer.Start(IntervalMs);
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
