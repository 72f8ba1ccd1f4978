/*
 * A sensor read from one digital input.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Nothing is cached, filtered or alarmed. The lifecycle methods do nothing, and Initialize
    /// always returns true.
    /// </summary>
    public class IoSensor : BaseDevice, IDevice
    {
        private readonly DIAccessor _diSensor;

        public IoSensor(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _diSensor = ParseDiNode("diSensor", node);
        }

        /// <summary>
        /// Each read goes straight to the digital input, so two reads in a row can differ.
        /// </summary>
        public bool Value
        {
            get { return _diSensor.Value; }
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
