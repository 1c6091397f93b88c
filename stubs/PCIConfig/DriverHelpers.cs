// Stand-in for the PCI configuration-space driver behind Nordevia.PCIConfig: DriverHelpers (open,
// close, read a function's configuration space) and PCIInspector.DetermineRegionSize (the BAR size
// probe). It reads Linux's /sys/bus/pci/devices/0000:BB:DD.F/config and resource, from the folder
// named by the DIAGSUITE_PCI_ROOT environment variable (default /sys/bus/pci/devices). A function
// without a folder reads as absent (all 0xFF), so where that folder does not exist the bus is empty.
using System;
using System.IO;

namespace Nordevia.PCIConfig
{
    internal static class DriverHelpers
    {
        internal const String RootVariable = "DIAGSUITE_PCI_ROOT";

        private static String _root;

        internal static void Initialise()
        {
            _root = Environment.GetEnvironmentVariable(RootVariable) ?? "/sys/bus/pci/devices";
        }

        internal static void UnInitialise()
        {
            _root = null;
        }

        internal static String FunctionPath(UInt32 bus, UInt32 device, UInt32 func, String file)
        {
            return Path.Combine(_root, String.Format("0000:{0:x2}:{1:x2}.{2:x}", bus, device, func), file);
        }

        /// <summary>
        /// The 256-byte configuration space. Linux gives an unprivileged reader only the first 64
        /// bytes; the rest then reads as zero.
        /// </summary>
        internal static Byte[] ReadConfiguration(UInt32 bus, UInt32 device, UInt32 func)
        {
            Byte[] cfg = new Byte[256];
            String path = FunctionPath(bus, device, func, "config");
            if (!File.Exists(path))
            {
                for (Int32 i = 0; i < cfg.Length; i++)
                    cfg[i] = 0xFF;
                return cfg;
            }
            using (FileStream stream = File.OpenRead(path))
            {
                Int32 read, total = 0;
                while (total < cfg.Length && (read = stream.Read(cfg, total, cfg.Length - total)) > 0)
                    total += read;
            }
            return cfg;
        }
    }

    public partial class PCIInspector
    {
        /// <summary>
        /// Size of the region behind the BAR at cfgOffset (0x10 + 4n is line n of the resource
        /// file; the expansion ROM at 0x30 or 0x38 is line 6), or 0 when Linux lists none.
        /// </summary>
        internal UInt64 DetermineRegionSize(UInt32 bus, UInt32 device, UInt32 func, UInt32 cfgOffset)
        {
            String path = DriverHelpers.FunctionPath(bus, device, func, "resource");
            Int32 line = cfgOffset >= 0x30 ? 6 : (Int32)(cfgOffset - 0x10) / 4;
            String[] lines = File.Exists(path) ? File.ReadAllLines(path) : new String[0];
            if (line >= lines.Length)
                return 0;
            String[] fields = lines[line].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            UInt64 start = Convert.ToUInt64(fields[0], 16);
            UInt64 end = Convert.ToUInt64(fields[1], 16);
            return end == 0 ? 0 : end - start + 1;
        }
    }
}
