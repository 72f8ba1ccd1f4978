/*
 * Static access to the configuration items by their "Section_Field" names, through the SC
 * manager that registers itself as Manager.
 */
using System;

namespace Torrozo.Core.RT.SCCore
{
    public static class SC
    {
        public static ISCManager Manager { private get; set; }

        /// <summary>
        /// Throws for an unknown name; the manager logs it.
        /// </summary>
        public static T GetValue<T>(string name)
        {
            return (T)Convert.ChangeType(Manager.GetItemValue(name), typeof(T));
        }

        public static SCItem<T> GetSC<T>(string name)
        {
            return Manager.GetItem<SCItem<T>>(name);
        }

        public static SCString GetSCString(string name)
        {
            return Manager.GetStringItem(name);
        }

        public static object GetItemValue(string name)
        {
            return Manager.GetItemValue(name);
        }

        public static void SetItemValue(string name, object value)
        {
            Manager.SetItemValue(name, value);
        }
    }
}
