/*
 * The names of a device and the helpers that bind its IO points and configuration items. Each
 * helper reads the point's or item's name from the XML attribute it is given and stays null
 * when the attribute is absent or names nothing known.
 */
using System.Xml;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Device
{
    public class BaseDevice
    {
        public string Module { get; set; }
        public string Name { get; set; }
        public string Display { get; set; }
        public string DeviceID { get; set; }

        public BaseDevice()
        {
        }

        public BaseDevice(string module, string name, string display, string deviceId)
        {
            Module = module;
            Name = name;
            Display = display;
            DeviceID = deviceId;
        }

        protected DIAccessor ParseDiNode(string name, XmlElement node)
        {
            return ParseIoNode<DIAccessor>(name, node);
        }

        protected DOAccessor ParseDoNode(string name, XmlElement node)
        {
            return ParseIoNode<DOAccessor>(name, node);
        }

        protected AIAccessor ParseAiNode(string name, XmlElement node)
        {
            return ParseIoNode<AIAccessor>(name, node);
        }

        protected AOAccessor ParseAoNode(string name, XmlElement node)
        {
            return ParseIoNode<AOAccessor>(name, node);
        }

        protected SCItem<double> ParseScNodeDouble(string name, XmlElement node)
        {
            return ParseScNode<double>(name, node);
        }

        protected SCItem<bool> ParseScNodeBool(string name, XmlElement node)
        {
            return ParseScNode<bool>(name, node);
        }

        protected SCItem<int> ParseScNodeInteger(string name, XmlElement node)
        {
            return ParseScNode<int>(name, node);
        }

        /// <summary>
        /// The device, created before this one, whose id the attribute gives.
        /// </summary>
        protected T ParseDeviceNode<T>(string name, XmlElement node) where T : class
        {
            string id = node.GetAttribute(name);
            return string.IsNullOrWhiteSpace(id) ? null : DEVICE.GetDevice<T>(id.Trim());
        }

        private static T ParseIoNode<T>(string name, XmlElement node) where T : class
        {
            string ioName = node.GetAttribute(name);
            return string.IsNullOrWhiteSpace(ioName) ? null : Singleton<IOGroupManager>.Instance.GetIO<T>(ioName.Trim());
        }

        private static SCItem<T> ParseScNode<T>(string name, XmlElement node)
        {
            string scName = node.GetAttribute(name);
            return string.IsNullOrWhiteSpace(scName) ? null : SC.GetSC<T>(scName.Trim());
        }
    }
}
