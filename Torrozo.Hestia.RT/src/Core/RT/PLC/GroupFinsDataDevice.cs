/*
 * Wraps two FINS PLC connections, keyed "local" and "remote", behind one IDataDevice. Both are
 * built when the field is initialized, from app settings and RtInstance values. Open, Close and
 * IsOpened act on both devices. Read and Write pick one device by key, and an unknown key is
 * logged and refused. The per-type Open, IsOpen and Close index the dictionary directly and pass
 * the key on.
 */
using Torrozo.Core.RT.Log;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Torrozo.Hestia.RT;

namespace Torrozo.Core.RT.PLC
{
    public class GroupFinsDataDevice : IDataDevice
    {
        /// <summary>
        /// Keys are the type strings callers pass to Read, Write and the per-type methods. A port
        /// setting that is not numeric makes Convert.ToInt32 throw while this group is being
        /// constructed.
        /// </summary>
        Dictionary<string, FinsDataDevice> _devices = new Dictionary<string, FinsDataDevice>()
        {
            // local AO: 100 floats, D100-D299; 150 wrote over the AIs from D300
            { "local", new FinsDataDevice(ConfigurationManager.AppSettings["LocalPlcIpAddress"], RtInstance.LocalPlcIoBaseDi, RtInstance.LocalPlcDiBlockLength, RtInstance.LocalPlcDiType, RtInstance.LocalPlcIoBaseDo, RtInstance.LocalPlcDoBlockLength, RtInstance.LocalPlcDoType, RtInstance.LocalPlcIoBaseAi, RtInstance.LocalPlcAiBlockLength, RtInstance.LocalPlcAiType, RtInstance.LocalPlcIoBaseAo, RtInstance.LocalPlcAoBlockLength, RtInstance.LocalPlcAoType, Convert.ToInt32(ConfigurationManager.AppSettings["LocalPlcPort"])) },
            { "remote", new FinsDataDevice(ConfigurationManager.AppSettings["RemotePlcIpAddress"], RtInstance.RemotePlcIoBaseDi, RtInstance.RemotePlcDiBlockLength, RtInstance.RemotePlcDiType, RtInstance.RemotePlcIoBaseDo, RtInstance.RemotePlcDoBlockLength, RtInstance.RemotePlcDoType, RtInstance.RemotePlcIoBaseAi, RtInstance.RemotePlcAiBlockLength, RtInstance.RemotePlcAiType, RtInstance.RemotePlcIoBaseAo, RtInstance.RemotePlcAoBlockLength, RtInstance.RemotePlcAoType, Convert.ToInt32(ConfigurationManager.AppSettings["RemotePlcPort"])) },
        };

        public bool IsOpened
        {
            get
            {
                // Returns false at the first device that is not open, so true means every device
                // reports open.
                foreach (var kvp in _devices)
                    if (!kvp.Value.IsOpened) return false;

                return true;
            }
        }

        public bool Open()
        {
            // Stops at the first failure, so later devices are not tried and earlier ones stay
            // open. For example, if "local" opens and "remote" fails, this returns false with
            // "local" still open.
            foreach (var kvp in _devices)
                if (!kvp.Value.Open()) return false;

            return true;
        }

        public void Close()
        {
            // Unlike Open, this closes every device without checking any result.
            foreach (var kvp in _devices)
                kvp.Value.Close();
        }

        public object Read<T>(string type)
        {
            // type is a dictionary key such as "local". For an unknown key the caller gets null,
            // not an exception.
            if (!_devices.ContainsKey(type))
            {
                LOG.Error("read undefined PLC type " + type);
                return null;
            }

            return _devices[type].Read<T>();
        }

        public bool Write<T>(string type, T buffer)
        {
            // Mirrors Read: an unknown key logs and returns false without writing anything.
            if (!_devices.ContainsKey(type))
            {
                LOG.Error("write undefined PLC type " + type);
                return false;
            }

            return _devices[type].Write<T>(buffer);
        }

        public List<string> GetTypes()
        {
            // ToList returns a new list, so changing it does not change the dictionary.
            return _devices.Keys.ToList();
        }

        public bool IsOpen(string type)
        {
            // There is no key check here, so an unknown type throws KeyNotFoundException instead
            // of logging as Read and Write do.
            return _devices[type].IsOpen(type);
        }

        public bool Open(string type)
        {
            return _devices[type].Open(type);
        }

        public void Close(string type)
        {
            _devices[type].Close(type);
        }
    }
}
