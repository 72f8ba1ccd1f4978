/*
 * One event: where it came from, its name, text, level and the data sent with it. Sent to the
 * UI through the query service.
 */
using System;
using System.Runtime.Serialization;
using Torrozo.Core.Util;

namespace Torrozo.Core.RT.Event
{
    /// <summary>
    /// Id stays 0 until EventManager.Post numbers the item.
    /// </summary>
    [Serializable]
    [DataContract]
    public class EventItem
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Source { get; set; }
        [DataMember]
        public string EventEnum { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public EventLevel Level { get; set; }
        [DataMember]
        public EventType Type { get; set; }
        [DataMember]
        public DateTime OccuringTime { get; set; }
        /// <summary>
        /// This is null unless set; EventManager.Notify always sets it, empty when no data is
        /// given.
        /// </summary>
        [DataMember]
        public SerializableDictionary<string, string> dvid { get; set; }

        /// <summary>
        /// This constructor leaves every property at its default. Level is Debug and Type is
        /// EventUI_Notify (both have value 0), and OccuringTime is DateTime.MinValue.
        /// </summary>
        public EventItem()
        {
        }

        public EventItem(string source, string name, string description)
            : this(source, name, description, EventLevel.Info, EventType.EventUI_Notify)
        {
        }

        public EventItem(string source, string name, string description, EventLevel level, EventType type)
        {
            Source = source;
            EventEnum = name;
            Description = description;
            Level = level;
            Type = type;
            // The time is local time at construction, not at posting.
            OccuringTime = DateTime.Now;
        }
    }
}
