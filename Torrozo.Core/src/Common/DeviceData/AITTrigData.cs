/*
 * Holds a trigger's integer setpoint and on/off status along with its identity strings, and is
 * serialized through its [DataMember] properties. InvokePropertyChanged() announces every public
 * member by reflection, and InvokePropertyChanged(string) forwards a single name to
 * PropertyChanged when anyone is subscribed.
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
    public class AITTrigData: INotifyPropertyChanged, IDeviceData
    {
        #region implements

        public event PropertyChangedEventHandler PropertyChanged;
        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// For this class one call raises five notifications: DeviceName, DisplayName,
        /// DeviceSchematicId, SetPoint and Status, in whatever order reflection returns them.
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
        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string DeviceSchematicId { get; set; }

        /// <summary>
        /// Any int is stored unchecked, and the value starts at 0.
        /// </summary>
        [DataMember]
        public int SetPoint { get; set; }

        /// <summary>
        /// Stays false until set, and its setter raises nothing.
        /// </summary>
        [DataMember]
        public bool Status { get; set; }

        /// <summary>
        /// Only this constructor sets the default label, so a record built by
        /// DataContractSerializer skips it and keeps the DisplayName from the data.
        /// </summary>
        public AITTrigData()
        {
            DisplayName = "Undefined Trig";
        }
        #endregion

       
        #region IDeviceData Merberd
        public void Update(IDeviceData data)
        {
        }
        #endregion
    }
}
