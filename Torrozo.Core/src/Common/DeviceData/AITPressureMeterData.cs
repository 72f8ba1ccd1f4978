/*
 * Snapshot of a pressure meter: its reading and the unit the reading is in.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    [Serializable]
    [DataContract]
    public class AITPressureMeterData : AITDeviceData
    {
        [DataMember]
        public double FeedBack { get; set; }
        [DataMember]
        public string Unit { get; set; }
    }
}
