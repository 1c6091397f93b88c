namespace Nordevia.DiagSuite.Utilities {
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// Reads and writes objects as XML with XmlSerializer; the files are UTF-8.
    /// </summary>
    public static class XmlSerializationUtilities {
        public static T FromFile<T>(string fileName) {
            using (var stream = File.OpenRead(fileName)) {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void ToFile<T>(T value, string fileName) {
            using (var stream = File.Create(fileName)) {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        /// <summary>
        /// The XML text, in the same UTF-8 form that ToFile writes, so that text written to a file
        /// with File.WriteAllText reads back with FromFile.
        /// </summary>
        public static string Serialize<T>(T value) {
            using (var stream = new MemoryStream()) {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
