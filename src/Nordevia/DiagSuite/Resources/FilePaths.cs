using System;
using System.IO;

namespace Nordevia.DiagSuite.Resources
{
    /// <summary>
    /// Files and registry keys the program reads from the machine it is installed on.
    /// </summary>
    public static class FilePaths
    {
        /// <summary>
        /// A parameter ranges file installed beside the program; it takes the place of the
        /// embedded defaults when present.
        /// </summary>
        public static string HardwareParamsFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HardwareParams.xml");

        /// <summary>
        /// The uninstall entry of the card drivers under HKEY_LOCAL_MACHINE, which gives the
        /// installed driver version and publisher.
        /// </summary>
        public static string RegistryUninstallLocation => @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Nordevia Drivers";
    }
}
