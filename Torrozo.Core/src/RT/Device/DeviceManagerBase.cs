/*
 * Keeps the devices of the tool. Load creates one device per element of the device model file:
 * the element name is the unit's class and the device is built through its
 * (string module, XmlElement node) constructor, then every device is initialized. A derived
 * manager binds its own model in Initialize, which runs after Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Torrozo.Common.Util;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.Device
{
    public class DeviceManagerBase
    {
        private const string DeviceModelFile = "DeviceModelHestia.xml";
        private const string UnitNamespace = "Torrozo.Core.RT.Device.Unit";

        private readonly List<IDevice> _devices = new List<IDevice>();

        /// <summary>
        /// Runs after Load; the base has nothing more to bind.
        /// </summary>
        public virtual bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Null when no device has that name.
        /// </summary>
        public object GetDevice(string name)
        {
            return DEVICE.GetDevice<object>(name);
        }

        /// <summary>
        /// Initializes a device made in code and keeps it with the others.
        /// </summary>
        public object AddCustomDevice(object device, string name, Type type)
        {
            var dev = (IDevice)device;
            if (!dev.Initialize())
                LOG.Error(string.Format("Device {0} failed to initialize", name));
            Add(name, dev);
            return device;
        }

        public void Monitor()
        {
            ForEach(d => d.Monitor());
        }

        public void Reset()
        {
            ForEach(d => d.Reset());
        }

        public void Terminate()
        {
            ForEach(d => d.Terminate());
        }

        /// <summary>
        /// Creates the devices in file order, so a device may name one above it, then initializes
        /// them. False when the file cannot be read or a device cannot be created.
        /// </summary>
        internal bool Load()
        {
            var created = new List<Tuple<string, IDevice>>();
            try
            {
                var doc = new XmlDocument();
                doc.Load(PathManager.GetCfgDir() + DeviceModelFile);
                foreach (var node in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    Type type = FindType(node.Name);
                    if (type == null)
                    {
                        LOG.Error(string.Format("Device {0}: unknown device class {1}", node.GetAttribute("id"), node.Name));
                        return false;
                    }
                    var device = (IDevice)Activator.CreateInstance(type, node.GetAttribute("module"), node);
                    string name = node.GetAttribute("id");
                    Add(name, device);
                    created.Add(Tuple.Create(name, device));
                }
            }
            catch (Exception ex)
            {
                LOG.Write(ex, "Loading " + DeviceModelFile);
                return false;
            }

            foreach (var item in created)
            {
                if (!item.Item2.Initialize())
                    LOG.Error(string.Format("Device {0} failed to initialize", item.Item1));
            }
            return true;
        }

        /// <summary>
        /// A unit of the core, else a class of that name in the derived manager's assembly.
        /// </summary>
        private Type FindType(string className)
        {
            Type type = typeof(DeviceManagerBase).Assembly.GetType(UnitNamespace + "." + className);
            if (type != null)
                return type;

            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // classes that need a library which is not there are left out
                types = ex.Types;
            }
            return types.FirstOrDefault(t => t != null && t.Name == className && typeof(IDevice).IsAssignableFrom(t));
        }

        private void Add(string name, IDevice device)
        {
            _devices.Add(device);
            DEVICE.AddDevice(name, device);
        }

        /// <summary>
        /// A device that throws is logged and does not stop the others.
        /// </summary>
        private void ForEach(Action<IDevice> action)
        {
            foreach (var device in _devices)
            {
                try
                {
                    action(device);
                }
                catch (Exception ex)
                {
                    LOG.Write(ex);
                }
            }
        }
    }
}
