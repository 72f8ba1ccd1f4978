/*
 * Snapshot of a servo motor, published by IoServoMotor000 and IoServoMotor001 under
 * Device.<module>.<name>. The Is*Enable* and IsForSlot flags tell which optional outputs the motor
 * has.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// Each flag here is plain data, and nothing in this class keeps IsMoveUp or IsMoveDown false
    /// while IsEnableUpDown is false, or IsMoveLeft and IsMoveRight false while IsEnableLeftRight
    /// is false.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AITServoMotorData : AITDeviceData
    {
        [DataMember]
        public bool IsServoOn { get; set; }
        [DataMember]
        public bool IsAlarm { get; set; }
        [DataMember]
        public bool IsWithoutOrigin { get; set; }
        [DataMember]
        public bool IsPulseOn { get; set; }
        [DataMember]
        public bool IsBrakeRelayOn { get; set; }
        [DataMember]
        public bool IsEnableBrakeRelay { get; set; }
        [DataMember]
        public bool IsEnableUpDown { get; set; }
        [DataMember]
        public bool IsMoveUp { get; set; }
        [DataMember]
        public bool IsMoveDown { get; set; }
        [DataMember]
        public bool IsEnableLeftRight { get; set; }
        [DataMember]
        public bool IsMoveLeft { get; set; }
        [DataMember]
        public bool IsMoveRight { get; set; }
        [DataMember]
        public bool IsForSlot { get; set; }

        /// <summary>
        /// ErrorCode is a float, so an integer code passes through float precision: every integer
        /// up to 16,777,216 is held exactly, but above that neighbouring codes can collapse into
        /// one value.
        /// </summary>
        [DataMember]
        public float ErrorCode { get; set; }
        [DataMember]
        public float PositionFeedback { get; set; }
        [DataMember]
        public float PositionSetPoint { get; set; }
        [DataMember]
        public float PulseFeedback { get; set; }
        /// <summary>
        /// Manual speed and servo speed each come as a set point with its feedback, so both halves
        /// of a pair are read from the same snapshot.
        /// </summary>
        [DataMember]
        public float ManualSpeedSetPoint { get; set; }
        [DataMember]
        public float ManualSpeedFeedback { get; set; }
        [DataMember]
        public float ServoSpeedFeedback { get; set; }
        [DataMember]
        public float ServoSpeedSetPoint { get; set; }

        /// <summary>
        /// The ServoState value as a number.
        /// </summary>
        [DataMember]
        public int State { get; set; }
    }
}
