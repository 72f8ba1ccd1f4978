/*
 * A pressure gauge read from one analog input; its reading is published as
 * Device.<Module>.<Name>.
 */
using System.Xml;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device.Unit
{
    /// <summary>
    /// Monitor has nothing to do. The input is read only when a subscriber reads the published
    /// value.
    /// </summary>
    public class IoPressureMeter : BaseDevice, IDevice
    {
        private readonly AIAccessor _aiValue;
        private readonly string _unit;

        public IoPressureMeter(string module, XmlElement node)
        {
            Module = module;
            Name = node.GetAttribute("id");
            Display = node.GetAttribute("display");
            DeviceID = node.GetAttribute("schematicId");

            _aiValue = ParseAiNode("aiValue", node);
            // XmlElement.GetAttribute returns an empty string when the attribute is missing, so
            // Unit is then empty, not null.
            _unit = node.GetAttribute("unit");
        }

        public double Value
        {
            get { return _aiValue.Value; }
        }

        public bool Initialize()
        {
            // The lambda builds a new record on every read. FeedBack is the input's value at that
            // moment, and the name, display, schematic id and unit come from construction.
            DATA.Subscribe(string.Format("Device.{0}.{1}", Module, Name), () => new AITPressureMeterData
            {
                DeviceName = Name,
                DisplayName = Display,
                DeviceSchematicId = DeviceID,
                FeedBack = Value,
                Unit = _unit,
            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);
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
