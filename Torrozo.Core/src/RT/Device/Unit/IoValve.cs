/*
 * A valve driven by one output. The output is set through the interlocks; the open feedback
 * input, when bound, tells the valve's state, otherwise the output does.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;

namespace Torrozo.Core.RT.Device.Unit
{
    public class IoValve : BaseDevice, IDevice
    {
        private readonly DIAccessor _diOpen;
        private readonly DOAccessor _doOpen;

        public IoValve(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diOpen = ParseDiNode("diOpen", node);
            _doOpen = ParseDoNode("doOpen", node);
        }

        /// <summary>
        /// True when the valve is open.
        /// </summary>
        public bool Status
        {
            get { return _diOpen != null ? _diOpen.Value : _doOpen.Value; }
        }

        /// <summary>
        /// False with the reason when an interlock refuses the output.
        /// </summary>
        public bool TurnValve(bool open, out string reason)
        {
            return _doOpen.SetValue(open, out reason);
        }

        public bool Initialize()
        {
            return true;
        }

        public void Monitor()
        {
        }

        public void Terminate()
        {
        }

        public void Reset()
        {
        }
    }
}
