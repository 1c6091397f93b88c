using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// One named setting; the value is kept as text.
    /// </summary>
    [System.Serializable]
    public class SettingsEntry
    {
        public SettingsEntry()
        {
        }

        public SettingsEntry(string name)
        {
            Name = name;
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
