/*
 * Snapshot of a boost pump, published by IoBoostPump under Device.<module>.<name>.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// Only the [DataMember] properties here and in AITDeviceData take part in data contract
    /// serialization, and no setter raises PropertyChanged, so after changing a value the caller
    /// must announce it through InvokePropertyChanged with the property's name.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AITBoostPumpData : AITDeviceData
    {
        [DataMember]
        public bool IsError { get; set; }
        [DataMember]
        public bool IsRunning { get; set; }
        [DataMember]
        public bool EnableFrequency { get; set; }

        [DataMember]
        public double EnableSetPoint { get; set; }
        [DataMember]
        public double PressureSetPoint { get; set; }
        [DataMember]
        public double InverterFrequency { get; set; }
        [DataMember]
        public double PressureSetPointMax { get; set; }
    }
}
