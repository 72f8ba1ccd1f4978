/*
 * Small collection helpers: a dictionary that XmlSerializer can write, a queue that drops its
 * oldest item when full, and a loop over the values of an enum.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Torrozo.Core.Util
{
    /// <summary>
    /// Written as item, key and value elements inside the root element that the serializer writes
    /// from XmlRoot.
    /// </summary>
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the layout WriteXml produces,
        /// &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;, repeated
        /// until the dictionary's end element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            // Taken before Read: an empty <dictionary/> has no end element, so the method returns
            // once it has stepped past it.
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
                return;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Add rather than the indexer, so a key repeated in the XML throws.
                Add(key, value);
                reader.ReadEndElement();
                // Skips whitespace between items so the loop test sees the next item or the end
                // element.
                reader.MoveToContent();
            }
            // Consumes the dictionary's end element so the caller's reader continues after it.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                // Each key and value goes through its own type's serializer, which writes that
                // type's element, for a string <string>, inside key or value.
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// A bounded queue whose methods lock the inner queue, so a producer thread and a consumer
    /// thread can share one instance.
    /// </summary>
    public class FixSizeQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly int _capacity;

        public FixSizeQueue(int capacity)
        {
            _capacity = capacity;
        }

        public void Enqueue(T item)
        {
            lock (_queue)
            {
                _queue.Enqueue(item);
                // Drops from the front. Example: with capacity 3, enqueueing 1, 2, 3, 4 leaves 2,
                // 3, 4; a capacity of 0 or less leaves the queue empty after every call.
                while (_queue.Count > _capacity)
                    _queue.Dequeue();
            }
        }

        public bool TryDequeue(ref T item)
        {
            lock (_queue)
            {
                // When the queue is empty, item keeps the value the caller passed in.
                if (_queue.Count == 0)
                    return false;
                item = _queue.Dequeue();
                return true;
            }
        }
    }

    public static class EnumLoop<T> where T : struct
    {
        public static void ForEach(Action<T> action)
        {
            // Enum.GetValues returns the values sorted by value, and a name that aliases another
            // value yields that value again; a T that is not an enum throws ArgumentException.
            foreach (T item in Enum.GetValues(typeof(T)))
                action(item);
        }
    }
}
