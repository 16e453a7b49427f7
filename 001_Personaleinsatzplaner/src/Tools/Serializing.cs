using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Tools
{
    /// <summary>Speichern und Laden von Objekten als XML (XmlSerializer).</summary>
    public static class Serializing
    {
        public static string serialize<T>(T objekt)
        {
            using (var sw = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(sw, objekt);
                return sw.ToString();
            }
        }

        public static T deserialize<T>(string xml)
        {
            using (var sr = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(sr);
        }

        public static void saveAsXml<T>(T objekt, string pfad)
        {
            using (var sw = new StreamWriter(pfad, false, Encoding.UTF8))
                new XmlSerializer(typeof(T)).Serialize(sw, objekt);
        }

        public static T openXml<T>(string pfad)
        {
            using (var sr = new StreamReader(pfad, Encoding.UTF8))
                return (T)new XmlSerializer(typeof(T)).Deserialize(sr);
        }
    }
}
