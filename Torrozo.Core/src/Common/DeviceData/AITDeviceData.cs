/*
 * Base of the device snapshots that carry a device's identity strings. Values are set through
 * plain auto-properties that raise nothing, so a caller that changed one announces it by name with
 * InvokePropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITDeviceData : INotifyPropertyChanged
    {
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

        [DataMember]
        public string DeviceName { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string DeviceSchematicId { get; set; }
    }
}
