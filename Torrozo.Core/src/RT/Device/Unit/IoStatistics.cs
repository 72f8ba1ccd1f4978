/*
 * Counts the hours an input is on (RF on, pump running) into the count since the last PM and
 * the total count, both configuration items; a PM is due when the count passes the limit item.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoStatistics : BaseDevice, IDevice
    {
        private readonly DIAccessor _diOn;
        private readonly SCItem<double> _scCount;
        private readonly SCItem<double> _scTotal;
        private readonly SCItem<double> _scLimit;

        // Time since the previous Monitor.
        private readonly DeviceTimer _timer = new DeviceTimer();

        public IoStatistics(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diOn = ParseDiNode("diOn", node);
            _scCount = ParseScNodeDouble("scCount", node);
            _scTotal = ParseScNodeDouble("scTotal", node);
            _scLimit = ParseScNodeDouble("scLimit", node);
        }

        public bool IsPMNeeded
        {
            get { return _scCount.Value > _scLimit.Value; }
        }

        public bool Initialize()
        {
            _timer.Start(0);
            return true;
        }

        public void Monitor()
        {
            double hours = _timer.GetElapseTime() / 3600000;
            _timer.Start(0);
            if (!_diOn.Value)
                return;
            _scCount.Value += hours;
            if (_scTotal != null)
                _scTotal.Value += hours;
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
