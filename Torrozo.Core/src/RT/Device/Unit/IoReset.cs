/*
 * Resets the PLC: Reset turns the reset output on and Monitor turns it off after a pulse time.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// A PLC reset is a pulse: Reset turns the output on, and a later Monitor turns it off once
    /// PulseMs have passed.
    /// </summary>
    public class IoReset : BaseDevice, IDevice
    {
        private const int PulseMs = 1000;

        private readonly DOAccessor _doReset;
        private readonly DeviceTimer _timer = new DeviceTimer();

        public IoReset(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _doReset = ParseDoNode("doReset", node);
        }

        public bool Initialize()
        {
            return true;
        }

        public void Monitor()
        {
            // The output is cleared on the first Monitor after the pulse time, so the pulse lasts
            // PulseMs plus up to one loop period.
            if (!_timer.IsTimeout())
                return;
            _doReset.Value = false;
            _timer.Stop();
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
            _doReset.Value = true;
            // A second Reset during a pulse restarts the timer and lengthens the pulse.
            _timer.Start(PulseMs);
        }
    }
}
