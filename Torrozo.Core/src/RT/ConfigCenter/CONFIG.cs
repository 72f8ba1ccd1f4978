/*
 * The configuration values the UI reads: each key is bound to a getter (the SC manager binds
 * every SC item), and configuration files are served by name from the config folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrozo.Common.Util;

namespace Torrozo.Core.RT.ConfigCenter
{
    public static class CONFIG
    {
        private static readonly object _locker = new object();
        private static readonly Dictionary<string, Func<object>> _getters = new Dictionary<string, Func<object>>();

        public static void Subscribe(string module, string key, Func<object> getter)
        {
            lock (_locker)
            {
                _getters[string.IsNullOrEmpty(module) ? key : module + "." + key] = getter;
            }
        }

        public static object Poll(string key)
        {
            Func<object> getter;
            lock (_locker)
            {
                if (!_getters.TryGetValue(key, out getter))
                    return null;
            }
            return getter();
        }

        /// <summary>
        /// The subscribed keys, in the order they were subscribed.
        /// </summary>
        public static List<string> GetKeys()
        {
            lock (_locker)
            {
                return new List<string>(_getters.Keys);
            }
        }

        public static Dictionary<string, object> PollConfig(IEnumerable<string> keys)
        {
            var result = new Dictionary<string, object>();
            foreach (var key in keys)
                result[key] = Poll(key);
            return result;
        }

        /// <summary>
        /// The text of a file in the config folder, or empty when it does not exist.
        /// </summary>
        public static string GetFileContent(string fileName)
        {
            string path = PathManager.GetCfgDir() + fileName;
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }

    public class ConfigEntry
    {
        public string EntryName { get; set; }
        public string Value { get; set; }
    }
}
