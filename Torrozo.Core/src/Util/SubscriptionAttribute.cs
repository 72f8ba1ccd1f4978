/*
 * Marks a property as published data. The key is the data name; Module, when given, is put in
 * front of it ("Module.Key"). Flag tells how DATA keeps the value.
 */
using System;

namespace Torrozo.Core.Util
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SubscriptionAttribute : Attribute
    {
        public enum FLAG
        {
            NONE,
            SaveDB,
            IgnoreSaveDB,
            IgnoreArchive,
            IGNORE_CHANGE,
        }

        public string Key { get; private set; }
        public string Module { get; private set; }
        public int Index { get; private set; }
        public string Unit { get; private set; }

        public SubscriptionAttribute(string key)
            : this(key, 0, "")
        {
        }

        public SubscriptionAttribute(string key, int index)
            : this(key, index, "")
        {
        }

        public SubscriptionAttribute(string key, int index, string unit)
        {
            Key = key;
            Index = index;
            Unit = unit;
        }

        public SubscriptionAttribute(object key, string module)
        {
            Key = key.ToString();
            Module = module;
        }

    }
}
