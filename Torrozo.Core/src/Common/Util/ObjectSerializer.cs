/*
 * Writes objects to XML files and reads them back with XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Torrozo.Core.RT.Log;

namespace Torrozo.Common.Util
{
    public static class ObjectSerializer
    {
        public static bool SerializeObjectToXmlFile<T>(string fileName, T obj)
        {
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                LOG.Write(ex, fileName);
                return false;
            }
        }

        /// <summary>
        /// Throws when the file is missing or is not a valid T.
        /// </summary>
        public static T DeserializeObjectFromXmlFile<T>(string fileName)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
