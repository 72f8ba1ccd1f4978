/*
 * Snapshot of a dry pump with its water flow and N2 pressure checks, published by IoPump under
 * Device.<module>.<name>.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// PumpView makes one row per public property of this snapshot, under the pump's Display name,
    /// in the order reflection returns them; the three inherited identity strings get rows as well,
    /// and a property added here shows there with no other change.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AITPumpData : AITDeviceData
    {
        [DataMember]
        public bool IsError { get; set; }
        [DataMember]
        public bool IsWarning { get; set; }
        [DataMember]
        public bool IsOn { get; set; }
        [DataMember]
        public bool IsDryPumpEnable { get; set; }
        [DataMember]
        public bool IsN2PressureEnable { get; set; }
        [DataMember]
        public bool IsWaterFlowEnable { get; set; }

        [DataMember]
        public bool WaterFlowWarning { get; set; }
        [DataMember]
        public bool WaterFlowAlarm { get; set; }
        [DataMember]
        public bool N2PressureAlarm { get; set; }
        [DataMember]
        public bool N2PressureWarning { get; set; }

        [DataMember]
        public double WaterFlow { get; set; }

        /// <summary>
        /// PumpType is a bool, so its backend row reads True or False; a null Pump2RemoteMode shows
        /// as an empty cell, because Format returns string.Empty for null.
        /// </summary>
        [DataMember]
        public bool PumpType { get; set; }
        [DataMember]
        public bool Pump2IsWarning { get; set; }
        [DataMember]
        public string Pump2RemoteMode { get; set; }
    }
}
