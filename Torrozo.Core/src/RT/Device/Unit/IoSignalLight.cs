/*
 * One lamp or buzzer of the signal tower, driven by one output.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// The lifecycle methods do nothing, and this class holds no blinking logic. Any
    /// TowerLightStatus has to be turned into on and off writes by whoever sets Value.
    /// </summary>
    public class IoSignalLight : BaseDevice, IDevice
    {
        private readonly DOAccessor _doLight;

        public IoSignalLight(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _doLight = ParseDoNode("doLight", node);
        }

        public bool Value
        {
            get { return _doLight.Value; }
            // The setter writes the output directly, not through SetValue with a reason as the
            // valve and lid do, so no refusal is reported to the caller.
            set { _doLight.Value = value; }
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
