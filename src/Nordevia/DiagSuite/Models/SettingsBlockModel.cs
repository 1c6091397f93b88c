using System.Collections.Generic;
using System.Xml.Serialization;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// Holds every named settings set; the "SettingsSet" element name is what serialized files use
    /// for each set.
    /// </summary>
    [System.Serializable]
    public class SettingsBlockModel
    {
        public SettingsBlockModel()
        {
            // Starts empty so deserialization and callers can add sets without a null check.
            Settings = new List<SettingsSetModel>();
        }

        /// <summary>
        /// List of Settings
        /// Name attribute can be used to select a set
        /// </summary>
        [XmlElement("SettingsSet")]
        public List<SettingsSetModel> Settings { get; set; }

        /// <summary>
        /// Returns a block with exactly one set, named "Default" and marked as the default.
        /// </summary>
        public static SettingsBlockModel CreateDefault()
        {
            // There should always be a default set
            SettingsBlockModel settingsBlock = new SettingsBlockModel();
            settingsBlock.Settings = new List<SettingsSetModel>(new[] {
                    new SettingsSetModel("Default", true), 
                });

            return settingsBlock;
        }
    }
}
