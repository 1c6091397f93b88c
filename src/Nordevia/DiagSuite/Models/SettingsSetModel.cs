using Nordevia.DiagSuite.Validation.Rules;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    [System.Serializable]
    public class SettingsSetModel
    {
        /// <summary>
        /// Collections are created here so a set built by any constructor or by the XML serializer
        /// is never null.
        /// </summary>
        public SettingsSetModel()
        {
            Entries = new List<SettingsEntry>();
            ValidationDatabase = new ValidationRuleDatabase();
        }

        public SettingsSetModel(string name, bool isDefault=false) : this()
        {            
            Name = name;
            IsDefault = isDefault;
        }

        /// <summary>
        /// Unique Name - used to identify a set when saved and loaded
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Is this the default set of settings for this preference
        /// </summary>
        [XmlAttribute("IsDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// List of Settings stored for this category
        /// </summary>
        public List<SettingsEntry> Entries { get; set; }

        /// <summary>
        /// List of Validation rules stored for this category
        /// </summary>
        public ValidationRuleDatabase ValidationDatabase { get; set; }


        /// <summary>
        /// Falls back to defaultValue when no entry has this name or its text does not parse as an
        /// int, e.g. "abc" or an empty value; the first matching entry wins.
        /// </summary>
        public int GetCurrentIntValue(string settingName, int defaultValue)
        {
            SettingsEntry entry = Entries.FirstOrDefault(e => e.Name == settingName);
            if (entry == null)
            {
                return defaultValue;
            }
            if (!int.TryParse(entry.Value, out int result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Overwrites the first entry with this name, or appends a new one when none exists, so
        /// repeated calls never add duplicates.
        /// </summary>
        public void SetCurrentIntValue(string settingName, int value)
        {
            SettingsEntry entry = Entries.FirstOrDefault(e => e.Name == settingName);
            if (entry == null)
            {
                entry = new SettingsEntry(settingName);
                Entries.Add(entry);
            }
            entry.Value = value.ToString();
        }

        /// <summary>
        /// Copies name, default flag and validation rules but not Entries, so the clone starts with
        /// no setting values.
        /// </summary>
        public SettingsSetModel Clone()
        {
            return new SettingsSetModel(Name, IsDefault) { ValidationDatabase = ValidationDatabase.Clone() };
        }

       
    }
}
