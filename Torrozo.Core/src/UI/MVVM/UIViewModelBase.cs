/*
 * Base of the UI view models. Every 500 ms, on its own thread, it polls the values of its
 * [Subscription(key, module)] properties (keys "module.key") through PollData, writes them into
 * the properties, hands the polled data to InvokeBeforeUpdateProperty and then announces every
 * public property not marked [IgnorePropertyChange].
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Torrozo.Core.Util;

namespace Torrozo.Core.UI.MVVM
{
    public abstract class UIViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The query service's PollData, set by the UI application; nothing is polled before.
        /// </summary>
        public static Func<IEnumerable<string>, Dictionary<string, object>> PollData { get; set; }

        private readonly Dictionary<string, PropertyInfo> _subscribed = new Dictionary<string, PropertyInfo>();
        private readonly List<string> _announced = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected UIViewModelBase(string name)
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var subscription = (SubscriptionAttribute)Attribute.GetCustomAttribute(property, typeof(SubscriptionAttribute));
                if (subscription != null)
                    _subscribed[string.IsNullOrEmpty(subscription.Module) ? subscription.Key : subscription.Module + "." + subscription.Key] = property;
                if (!Attribute.IsDefined(property, typeof(IgnorePropertyChangeAttribute)))
                    _announced.Add(property.Name);
            }
            new PeriodicJob(500, Poll, name, true);
        }

        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs on the polling thread after the subscribed properties took the polled values.
        /// </summary>
        protected abstract void InvokeBeforeUpdateProperty(Dictionary<string, object> data);

        private bool Poll()
        {
            if (PollData == null)
                return true;

            var data = PollData(_subscribed.Keys);
            foreach (var item in _subscribed)
            {
                object value;
                if (!data.TryGetValue(item.Key, out value))
                    continue;
                // e.g. an enum or a number published for a string property
                if (value != null && !item.Value.PropertyType.IsInstanceOfType(value))
                    value = Convert.ChangeType(value, item.Value.PropertyType);
                item.Value.SetValue(this, value, null);
            }
            InvokeBeforeUpdateProperty(data);
            foreach (var name in _announced)
                InvokePropertyChanged(name);
            return true;
        }
    }
}
