/*
 * The device operations by key ("<Device>.<Operation>"). Do runs the operation with its
 * arguments; when the caller asks for it (a manual command) a failure is posted as an event,
 * otherwise it is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;

namespace Torrozo.Core.RT.Device
{
    public delegate bool? DeviceOperationFunc(out string reason, int time, object[] param);

    public static class DEVICE
    {
        private static readonly object _locker = new object();
        private static readonly Dictionary<string, DeviceOperationFunc> _operations = new Dictionary<string, DeviceOperationFunc>();
        private static readonly Dictionary<string, object> _devices = new Dictionary<string, object>();

        public static void Register(string key, DeviceOperationFunc op)
        {
            lock (_locker)
            {
                _operations[key] = op;
            }
        }

        internal static void AddDevice(string name, object device)
        {
            lock (_locker)
            {
                _devices[name] = device;
            }
        }

        /// <summary>
        /// Null when no device has that name or it is not a T.
        /// </summary>
        internal static T GetDevice<T>(string name) where T : class
        {
            lock (_locker)
            {
                object device;
                return _devices.TryGetValue(name, out device) ? device as T : null;
            }
        }

        /// <summary>
        /// A new list of the devices of type T, so the caller may change it.
        /// </summary>
        public static List<T> GetDevice<T>()
        {
            lock (_locker)
            {
                return _devices.Values.OfType<T>().ToList();
            }
        }

        public static bool CanDo(string key)
        {
            lock (_locker)
            {
                return _operations.ContainsKey(key);
            }
        }

        /// <summary>
        /// False when the key is unknown, the operation fails or throws.
        /// </summary>
        public static bool Do(string key, int time, bool postFailure, params object[] args)
        {
            DeviceOperationFunc op;
            lock (_locker)
            {
                _operations.TryGetValue(key, out op);
            }

            string reason;
            bool result;
            if (op == null)
            {
                reason = string.Format("Device operation {0} is not defined", key);
                result = false;
            }
            else
            {
                try
                {
                    result = op(out reason, time, args) != false;
                }
                catch (Exception ex)
                {
                    reason = string.Format("Device operation {0} failed: {1}", key, ex.Message);
                    result = false;
                }
            }

            if (!result)
            {
                if (postFailure)
                    EV.PostMessage("System", EventEnum.DefaultWarning, reason);
                else
                    LOG.Warning(reason);
            }
            return result;
        }
    }
}
