/*
 * Carries a rail's single product code in a WCF data contract and uses the same reflection-driven
 * notification as the other records. InvokePropertyChanged() names each public property and field,
 * and ICommand members holding a DelegateCommand<string> also get RaiseCanExecuteChanged.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using Torrozo.Core.UI.MVVM;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITRailData : INotifyPropertyChanged, IDeviceData
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Here the sweep raises a single notification, for ProductCode, because that is the only
        /// public property.
        /// </summary>
        public void InvokePropertyChanged()
        {

            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                InvokePropertyChanged(propertyInfo.Name);
                if (propertyInfo.PropertyType == typeof(ICommand))
                {
                    DelegateCommand<string> command = propertyInfo.GetValue(this, null) as DelegateCommand<string>;
                    if (command != null) command.RaiseCanExecuteChanged();
                }
            }

            foreach (FieldInfo fi in GetType().GetFields())
            {
                InvokePropertyChanged(fi.Name);
                if (fi.FieldType == typeof(ICommand))
                {
                    DelegateCommand<string> command = fi.GetValue(this) as DelegateCommand<string>;
                    if (command != null) command.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region IDeviceData Members

        public void Update(IDeviceData data)
        {
        }

        #endregion

        /// <summary>
        /// Stored as a float, so whole codes are exact only up to 16777216. For example, 16777217
        /// is stored as 16777216.
        /// </summary>
        [DataMember]
        public float ProductCode { get; set; }

        #region additional code

        /// <summary>
        /// Assigns nothing, so ProductCode starts at 0 until it is written.
        /// </summary>
        public AITRailData()
        {

        }
        #endregion
    }
}
