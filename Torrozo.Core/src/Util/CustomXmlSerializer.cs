/*
 * Reads an object from an XML file with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace Torrozo.Core.Util
{
    public static class CustomXmlSerializer
    {
        public static T Deserialize<T>(FileInfo file)
        {
            using (var stream = file.OpenRead())
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
