using System.IO;

namespace Nordevia.DiagSuite.Resources
{
    /// <summary>
    /// The XML data files embedded in the program, as text.
    /// </summary>
    public static class Files
    {
        /// <summary>
        /// The hardware catalogue: backplanes and cards by their PCI ids.
        /// </summary>
        public static string HardwareInfo => Read("HardwareInfo.xml");

        /// <summary>
        /// The default ranges of the hardware monitor parameters.
        /// </summary>
        public static string HardwareParams => Read("HardwareParams.xml");

        /// <summary>
        /// The PCI vendor and device names.
        /// </summary>
        public static string VendorConfig => Read("VendorConfig.xml");

        private static string Read(string fileName)
        {
            using (var stream = typeof(Files).Assembly.GetManifestResourceStream($"Nordevia.DiagSuite.Resources.{fileName}"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
