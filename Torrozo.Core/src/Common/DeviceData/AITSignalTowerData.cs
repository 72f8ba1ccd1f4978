/*
 * Snapshot of the signal tower lights, published by IoSignalTower under Device.<module>.<name>.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITSignalTowerData : AITDeviceData
    {
        [DataMember]
        public bool IsBlueLightOn { get; set; }
        [DataMember]
        public bool IsGreenLightOn { get; set; }
        [DataMember]
        public bool IsRedLightOn { get; set; }
        [DataMember]
        public bool IsYellowLightOn { get; set; }
    }
}
