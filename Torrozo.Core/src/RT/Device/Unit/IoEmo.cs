/*
 * The emergency off input: an alarm is posted when it turns on. After Reset an input that is
 * still on alarms again.
 */
using System.Xml;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoEmo : BaseDevice, IDevice
    {
        private readonly DIAccessor _diEmo;
        private readonly R_TRIG _trigEmo = new R_TRIG();

        public IoEmo(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diEmo = ParseDiNode("diEmo", node);
        }

        public bool Initialize()
        {
            return true;
        }

        public void Monitor()
        {
            _trigEmo.CLK = _diEmo.Value;
            if (_trigEmo.Q)
                EV.PostMessage(Module, EventEnum.DefaultAlarm, string.Format("{0}: emergency off button was pressed", Display));
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
            _trigEmo.RST = true;
        }
    }
}
