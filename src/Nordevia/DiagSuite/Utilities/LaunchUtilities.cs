using System;
using System.Diagnostics;
using System.Reflection;

namespace Nordevia.DiagSuite.Utilities
{
    /// <summary>
    /// Starts further instances of this program.
    /// </summary>
    public static class LaunchUtilities
    {
        /// <summary>
        /// Starts this program on the snapshot file, which it then opens as its system. False when
        /// the program could not be started.
        /// </summary>
        public static bool LaunchSnapshot(string snapshotPath)
        {
            try
            {
                return Process.Start(Assembly.GetEntryAssembly().Location, $"\"{snapshotPath}\"") != null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Could not start snapshot reader: {ex.Message}");
                return false;
            }
        }
    }
}
