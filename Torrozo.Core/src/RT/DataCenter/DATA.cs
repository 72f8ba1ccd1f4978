/*
 * The program's live data. Each key ("Module.Name", or a plain name) is bound to a getter that
 * runs on every read, so a poll always returns the current value. A later subscription of the
 * same key replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.DataCenter
{
    public static class DATA
    {
        private static readonly object _locker = new object();
        private static readonly Dictionary<string, Func<object>> _getters = new Dictionary<string, Func<object>>();
        private static readonly Dictionary<string, SubscriptionAttribute.FLAG> _flags = new Dictionary<string, SubscriptionAttribute.FLAG>();

        public static void Subscribe(string key, Func<object> getter, SubscriptionAttribute.FLAG flag = SubscriptionAttribute.FLAG.NONE)
        {
            lock (_locker)
            {
                _getters[key] = getter;
                _flags[key] = flag;
            }
        }

        public static void Subscribe(string module, string key, Func<object> getter, SubscriptionAttribute.FLAG flag = SubscriptionAttribute.FLAG.NONE)
        {
            Subscribe(string.Format("{0}.{1}", module, key), getter, flag);
        }

        /// <summary>
        /// Null for an unknown key or when the getter throws (the error is logged).
        /// </summary>
        public static object Poll(string key)
        {
            Func<object> getter;
            lock (_locker)
            {
                if (!_getters.TryGetValue(key, out getter))
                    return null;
            }
            try
            {
                return getter();
            }
            catch (Exception ex)
            {
                LOG.Write(ex, "DATA.Poll " + key);
                return null;
            }
        }

        public static object Poll(string module, string key)
        {
            return Poll(string.Format("{0}.{1}", module, key));
        }

        public static Dictionary<string, object> PollData(IEnumerable<string> keys)
        {
            var result = new Dictionary<string, object>();
            foreach (var key in keys.Distinct())
                result[key] = Poll(key);
            return result;
        }

        /// <summary>
        /// The keys whose values are kept in the database: all but those flagged to be left out.
        /// </summary>
        public static List<string> GetRecordedKeys()
        {
            lock (_locker)
            {
                return _flags.Where(x => x.Value == SubscriptionAttribute.FLAG.NONE || x.Value == SubscriptionAttribute.FLAG.SaveDB).Select(x => x.Key).ToList();
            }
        }
    }
}
