/*
 * Snapshot of an RF generator and its match network, published by IoRf under
 * Device.<module>.<name>. The diagnose view also keeps one instance as its editable set points.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// When Format is given this snapshot, it joins every public property as Name=value with ", "
    /// in reflection order: 27 own properties plus the three identity strings, so 30 pairs in one
    /// cell.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AITRfData : AITDeviceData
    {
        [DataMember]
        public float ForwardPower { get; set; }
        [DataMember]
        public float ReflectPower { get; set; }
        [DataMember]
        public float PowerSetPoint { get; set; }
        [DataMember]
        public float FrequencySetPoint { get; set; }
        [DataMember]
        public float DutySetPoint { get; set; }

        [DataMember]
        public float ScalePower { get; set; }
        [DataMember]
        public float ScaleDuty { get; set; }
        [DataMember]
        public float ScaleFrequency { get; set; }

        [DataMember]
        public float MatchPositionC1 { get; set; }
        [DataMember]
        public float MatchPositionC2 { get; set; }
        [DataMember]
        public float MatchPositionC1SetPoint { get; set; }
        [DataMember]
        public float MatchPositionC2SetPoint { get; set; }

        [DataMember]
        public float Voltage { get; set; }
        [DataMember]
        public float Current { get; set; }

        /// <summary>
        /// Bools start false, so a snapshot filled before any reading reports IsInterlockOk and
        /// IsRfOn as false rather than as unknown.
        /// </summary>
        [DataMember]
        public bool IsInterlockOk { get; set; }
        [DataMember]
        public bool IsRfOn { get; set; }
        [DataMember]
        public bool EnablePulsing { get; set; }
        [DataMember]
        public bool EnableC1C2Position { get; set; }
        [DataMember]
        public bool EnableReflectPower { get; set; }
        [DataMember]
        public bool EnableVoltageCurrent { get; set; }

        /// <summary>
        /// The RfMode value as a number.
        /// </summary>
        [DataMember]
        public int WorkMode { get; set; }
        [DataMember]
        public int MatchMode { get; set; }
        [DataMember]
        public int MatchPresetMode { get; set; }

        /// <summary>
        /// An unset unit string is null; in Format's Name=value text it shows as "UnitPower=" with
        /// nothing after it, because concatenating null adds no characters.
        /// </summary>
        [DataMember]
        public string UnitPower { get; set; }
        [DataMember]
        public string UnitFrequency { get; set; }
        [DataMember]
        public string UnitDuty { get; set; }
        /// <summary>
        /// The elapsed time is carried as text, not as a TimeSpan, so it is serialized and shown
        /// exactly as the publisher formatted it.
        /// </summary>
        [DataMember]
        public string PowerOnElapsedTime { get; set; }
    }
}
