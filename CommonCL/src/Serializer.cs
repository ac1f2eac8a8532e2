using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CommonCL
{
    /// <summary>
    /// Turns a value into XML text and back, so every settings and cache file shares one format.
    /// </summary>
    public class Serializer<T>
    {
        public static string ToString(T value)
        {
            return ToString(value, false);
        }

        public static string ToString(T value, bool indent)
        {
            // UTF-8 throughout, so the text can be written to a file and read back as it says.
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = indent, Encoding = new UTF8Encoding(false) }))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromString(string text)
        {
            using (var reader = new StringReader(text))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
