using System;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// The installed driver package as its uninstall registry entry describes it. The setters
    /// carry the registry value names that RegistryReaderUtilities reads.
    /// </summary>
    [Serializable]
    public class DriverInformationModel
    {
        public string DisplayVersion { get; set; }

        public string Publisher { get; set; }

        /// <summary>
        /// Null when DisplayVersion is missing or not a version number.
        /// </summary>
        public Version Version => System.Version.TryParse(DisplayVersion, out var version) ? version : null;
    }
}
