/*
 * Values are set directly through auto-properties that raise no notification, so after changing
 * them a caller invokes the parameterless InvokePropertyChanged. That method reflects over the
 * public members and announces each by name, which refreshes every binding at once.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Windows.Input;
using Torrozo.Core.UI.MVVM;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITCylinderData : INotifyPropertyChanged, IDeviceData
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// With this class's eleven properties and no public fields, one call raises eleven
        /// notifications and refreshes no commands.
        /// </summary>
        public void InvokePropertyChanged()
        {
            PropertyInfo[] infos = this.GetType().GetProperties();
            foreach (PropertyInfo info in infos)
            {
                InvokePropertyChanged(info.Name);
                // Matches only members declared exactly as ICommand, and only a value that is a
                // DelegateCommand<string> gets RaiseCanExecuteChanged.
                if (info.PropertyType == typeof(ICommand))
                {
                    var cmd = info.GetValue(this, null) as DelegateCommand<string>;
                    cmd?.RaiseCanExecuteChanged();
                }
            }
            // Only public fields are returned, so the private field behind the PropertyChanged
            // event is never announced.
            FieldInfo[] fields = this.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                InvokePropertyChanged(field.Name);
                if (field.FieldType == typeof(ICommand))
                {
                    var cmd = field.GetValue(this) as DelegateCommand<string>;
                    cmd?.RaiseCanExecuteChanged();
                }

            }
        }
        #endregion

        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string DeviceSchematicId { get; set; }

        [DataMember]
        public bool UpPositionFeedback { get; set; }
        [DataMember]
        public bool DownPositionFeedback { get; set; }
        [DataMember]
        public bool LeftPositionFeedback { get; set; }
        [DataMember]
        public bool RightPositionFeedback { get; set; }

        [DataMember]
        public bool UpPositionSetPoint { get; set; }
        [DataMember]
        public bool DownPositionSetPoint { get; set; }
        [DataMember]
        public bool LeftPositionSetPoint { get; set; }
        [DataMember]
        public bool RightPositionSetPoint { get; set; }

        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance takes
        /// DisplayName from the data rather than from this default.
        /// </summary>
        public AITCylinderData()
        {
            DisplayName = "Undefined Cylinder";
        }

        #region IDeviceData Members

        public void Update(IDeviceData data)
        {
        }


        #endregion
    }
}
