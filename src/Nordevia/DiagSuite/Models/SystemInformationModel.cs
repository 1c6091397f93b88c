/*
 * Describes a machine. CurrentMachine builds a new instance on each read from the environment and
 * three WMI queries run through Query. The nested models hold each processor's name and the
 * operating system's fields. When a query returns nothing, memory stays 0 and the caption and
 * version stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// Machine name, processors, memory and operating system of a machine.
    /// </summary>
    [Serializable]
    public class SystemInformationModel
    {
        /// <summary>
        /// Read from the environment and WMI (Win32_Processor, Win32_ComputerSystem,
        /// Win32_OperatingSystem) on each call.
        /// </summary>
        public static SystemInformationModel CurrentMachine
        {
            // Each read runs all three queries again, so the result reflects the moment of the
            // call.
            get
            {
                // One ProcessorModel per Win32_Processor result; Trim strips the padding around
                // the name, and a missing name stays null.
                var processors = Query("Win32_Processor")
                    .Select(mo => new ProcessorModel { Name = (mo.GetPropertyValue("Name") as string)?.Trim() })
                    .ToList();
                // FirstOrDefault gives null on an empty result, which the null-conditional reads
                // below turn into null or 0.
                var computerSystem = Query("Win32_ComputerSystem").FirstOrDefault();
                var operatingSystem = Query("Win32_OperatingSystem").FirstOrDefault();

                // The as ulong? cast yields 0 if the memory value is missing or not an unsigned
                // 64-bit number.
                return new SystemInformationModel
                {
                    MachineName = Environment.MachineName,
                    Processors = processors,
                    TotalPhysicalMemory = (computerSystem?.GetPropertyValue("TotalPhysicalMemory") as ulong?) ?? 0,
                    OperatingSystem = new OperatingSystemModel
                    {
                        Caption = operatingSystem?.GetPropertyValue("Caption") as string,
                        Version = operatingSystem?.GetPropertyValue("Version") as string,
                        Is64Bit = Environment.Is64BitOperatingSystem
                    }
                };
            }
        }

        public string MachineName { get; set; }

        public List<ProcessorModel> Processors { get; set; } = new List<ProcessorModel>();

        /// <summary>
        /// In bytes.
        /// </summary>
        public ulong TotalPhysicalMemory { get; set; }

        public OperatingSystemModel OperatingSystem { get; set; }

        private static List<ManagementObject> Query(string wmiClass)
        {
            // The class name is placed into the query text as given and queried in the root\CIMV2
            // namespace.
            using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", $"SELECT * FROM {wmiClass}"))
            {
                // ToList enumerates the results while the searcher is still open; the returned
                // objects are not disposed here.
                return searcher.Get().Cast<ManagementObject>().ToList();
            }
        }

        [Serializable]
        public class ProcessorModel
        {
            public string Name { get; set; }
        }

        [Serializable]
        public class OperatingSystemModel
        {
            public string Caption { get; set; }

            public string Version { get; set; }

            public bool Is64Bit { get; set; }
        }
    }
}
