/*
 * Holds one leak check record as a data-contract object. The pressures and the check time are
 * whole numbers, the rate is a double, and status and mode are free strings.
 */
using System;
using System.Runtime.Serialization;

namespace Torrozo.Hestia.Common
{
    [Serializable, DataContract]
    public class LeakCheckResultItem
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int StartPressure { get; set; }

        [DataMember]
        public int StopPressure { get; set; }

        [DataMember]
        public int LeakCheckTime { get; set; }

        [DataMember]
        public string LeakCheckStatus { get; set; }

        [DataMember]
        public string LeakCheckMode { get; set; }

        /// <summary>
        /// This value is set on its own; nothing here computes it from the pressures or the time.
        /// </summary>
        [DataMember]
        public double LeakRate { get; set; }
    }
}
