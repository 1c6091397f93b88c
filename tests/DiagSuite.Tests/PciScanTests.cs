/*
 * Writes a sysfs-like tree of per-function config and resource files to a temp folder, points the
 * scanner at it through DIAGSUITE_PCI_ROOT, and checks what PCIInspector decodes. That covers
 * bridge windows, BARs, capabilities, names from a vendor XML file, value equality and
 * serialization. The constructor writes the shared tree for every fact, some facts add functions,
 * and Dispose deletes the folder. Config and Put build little-endian config-space bytes, Write
 * lays out one function folder, and Initialised builds an inspector for a vendor file and runs its
 * scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;
using Nordevia.PCIConfig.DeviceDatabase;
using Xunit;

namespace DiagSuite.Tests
{
    /// <summary>
    /// Scans a sysfs-like tree written to a temp folder (DIAGSUITE_PCI_ROOT): bridge 00:01.0 with
    /// secondary bus 1; behind it the multi-function capture card 01:00, whose function 1 is
    /// absent and function 2 is present; and a stray 00:01.1 behind the single-function bridge.
    /// </summary>
    [Collection("PCI root")]
    public class PciScanTests : IDisposable
    {
        /// <summary>
        /// A new folder per instance keeps facts from seeing each other's files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "pciscan-" + Guid.NewGuid().ToString("N"));

        public PciScanTests()
        {
            Directory.CreateDirectory(_root);
            // The variable is set before any inspector is created, so the scan reads this folder.
            Environment.SetEnvironmentVariable("DIAGSUITE_PCI_ROOT", _root);

            // Class 0x06 with subclass 0x04 is a PCI-to-PCI bridge, and header type 0x01 is the
            // bridge layout without the multi-function bit.
            var bridge = Config(0x8086, 0x1901, 0x06, 0x04, 0x01);
            Put(bridge, 0x18, 0x00010100, 4);           // primary 0, secondary 1, subordinate 1
            Put(bridge, 0x1C, 0x2121, 2);               // I/O 0x2000-0x2FFF, 32-bit
            Put(bridge, 0x20, 0xF010F000, 4);           // memory 0xF0000000-0xF01FFFFF
            // The low nibble 1 marks a 64-bit window. Base 0xC001 and limit 0xC011, with upper
            // halves of 1, give 0x1C0000000 to 0x1C01FFFFF.
            Put(bridge, 0x24, 0xC011C001, 4);           // prefetch, 64-bit, upper halves 1
            // These are the upper 32 bits of the prefetchable base and limit.
            Put(bridge, 0x28, 1, 4);
            Put(bridge, 0x2C, 1, 4);
            Write("0000:00:01.0", bridge, null);
            // The bridge is single-function, so this function is expected to be skipped; it does
            // not appear in the scanned list.
            Write("0000:00:01.1", Config(0x8086, 0x1902, 0x06, 0x04, 0x01), null);

            // Header type 0x80 sets the multi-function bit, so functions 1 and 2 of this device
            // are probed as well.
            var card = Config(0xDADA, 0x0100, 0x04, 0x00, 0x80);
            Put(card, 0x06, 0x0010, 2);                 // status: capability list
            Put(card, 0x10, 0xF0100000, 4);             // BAR0 32-bit memory
            Put(card, 0x14, 0xE000000C, 4);             // BAR1 64-bit prefetchable ...
            Put(card, 0x18, 0x00000001, 4);             // ... whose upper half is BAR2
            Put(card, 0x1C, 0x0000E001, 4);             // BAR3 I/O
            Put(card, 0x2C, 0x0001DADA, 4);             // subsystem vendor, device
            Put(card, 0x34, 0x40, 1);
            Put(card, 0x40, 0x5001, 2);                 // power management (no reader)
            Put(card, 0x50, 0x6003, 2);                 // vital product data
            Put(card, 0x60, 0x000F, 2);                 // secure device, end of list
            Put(card, 0xA8, 0x0188DADA, 4);             // chassis slot word
            // Each resource line gives a start, an end and flags. The all-zero third line stands
            // in the slot that is BAR1's upper half.
            Write("0000:01:00.0", card,
                "0x00000000f0100000 0x00000000f0100fff 0x40200\n" +
                "0x00000001e0000000 0x00000001efffffff 0x14220c\n" +
                "0x0000000000000000 0x0000000000000000 0x0\n" +
                "0x000000000000e000 0x000000000000e07f 0x40101\n");
            // A config space of all 0xFF reads as vendor 0xFFFF, which is no device, so function 1
            // is absent.
            Write("0000:01:00.1", Enumerable.Repeat((byte)0xFF, 256).ToArray(), null);
            Write("0000:01:00.2", Config(0xDADA, 0x0101, 0x04, 0x01, 0x80), null);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void ScanDecodesBridgeAndDeviceBehindIt()
        {
            var inspector = Initialised(VendorFile(
                "<VendorConfiguration><Vendor Id='DADA' Name='Nordevia'><Device Id='0100' Name='Capture' /></Vendor></VendorConfiguration>"));

            // Entries come in bus, device, function order, without 0:1:1 and 1:0:1.
            Assert.Equal(new[] { "0:1:0", "1:0:0", "1:0:2" },
                inspector.Devices.Select(entry => entry.Bus + ":" + entry.Device + ":" + entry.Function));

            var bridge = Assert.IsType<PCIBridgeEntry>(inspector.GetEntry(0, 1, 0));
            Assert.Equal(PCIBridgeSubClass.PCIToPCI, Assert.IsType<PCIBridgeClassInfo>(bridge.ClassInfo).SubClass);
            Assert.Equal(1u, bridge.SecondaryBus);
            Assert.Equal(new[] { 0x2000u, 0x2FFFu }, new[] { bridge.IORange.Start, bridge.IORange.End });
            Assert.Equal(new[] { 0xF0000000u, 0xF01FFFFFu }, new[] { bridge.MemoryRange.Start, bridge.MemoryRange.End });
            Assert.Equal(new[] { 0x1C0000000ul, 0x1C01FFFFFul }, new[] { bridge.PrefetchRange.Start, bridge.PrefetchRange.End });
            // Vendor 8086 is not in the vendor file, so its name falls back to the hex id.
            Assert.Equal("8086", bridge.VendorName);

            var card = Assert.IsType<PCINonBridgeEntry>(inspector.GetEntry(1, 0, 0));
            Assert.IsType<PCIMultimediaClassInfo>(card.ClassInfo);
            // The subsystem vendor DADA is named from the file. Subsystem device 0001 is not
            // listed there, so it keeps its hex id.
            Assert.Equal(new[] { "Nordevia", "Capture", "Nordevia", "0001" },
                new[] { card.VendorName, card.DeviceName, card.SubsystemVendorName, card.SubsystemDeviceName });
            // Each range ends one past its last byte, so 0xF0100FFF becomes F0101000. The all-zero
            // line is dropped, and the I/O line becomes an IORange.
            Assert.Equal(new[] { "AddressRange F0100000-F0101000", "AddressRange 1E0000000-1F0000000", "IORange E000-E080" },
                card.MemoryRanges.Select(range => range.Type + " " + range.Start.ToString("X") + "-" + range.End.ToString("X")));
            // The chain runs 0x40 to 0x50 to 0x60 and ends. The power-management entry at 0x40 has
            // no reader, so only the two later capabilities appear.
            Assert.Equal(new[] { typeof(PCIVitalProductDataCapability), typeof(PCISecureDeviceCapability) },
                card.Capabilities.Select(capability => capability.GetType()));
            // Device-specific data starts at 0x40, so the word at 0xA8 has index (0xA8 - 0x40) / 4
            // = 26.
            Assert.Equal(0x0188DADAu, card.DeviceSpecificData[26]);

            // Function 2 is present despite the gap at function 1. Its device 0101 is not in the
            // file, so it is named by its id.
            Assert.Equal("0101", inspector.GetEntry(1, 0, 2).DeviceName);
        }

        [Fact]
        public void DisplayControllersAreNamedByTheirSubclass()
        {
            // These are two display controllers (class 0x03) with subclasses 1 and 2, added on bus
            // 0.
            Write("0000:00:02.0", Config(0x1002, 0x0101, 0x03, 0x01, 0x00), null);
            Write("0000:00:03.0", Config(0x10DE, 0x0102, 0x03, 0x02, 0x00), null);
            var inspector = Initialised(VendorFile("<VendorConfiguration />"));

            Assert.Equal(new[] { "XGA", "NonVGA3D" }, new[] { inspector.GetEntry(0, 2, 0), inspector.GetEntry(0, 3, 0) }
                .Select(entry => Assert.IsType<PCIDisplayClassInfo>(entry.ClassInfo).SubClass.ToString()));
        }

        [Fact]
        public void ScannedEntriesSurviveSnapshotAndWcfSerialisation()
        {
            var devices = Initialised(VendorFile("<VendorConfiguration />")).Devices.ToList();

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, devices);
            stream.Position = 0;
            // Assert.Equal compares the lists element by element, so the entries need value
            // equality for the copy to match.
            Assert.Equal(devices, (List<PCIEntry>)formatter.Deserialize(stream));

            var contract = new DataContractSerializer(typeof(List<PCIEntry>));
            stream = new MemoryStream();
            contract.WriteObject(stream, devices);
            stream.Position = 0;
            var copy = (List<PCIEntry>)contract.ReadObject(stream);
            Assert.Equal(devices, copy);
            // Index 1 is the capture card. Its second capability must come back as its derived
            // type, not as the base type.
            Assert.IsType<PCISecureDeviceCapability>(copy[1].Capabilities[1]);
        }

        [Fact]
        public void DeviceTreeWithAnExtraDeviceDiffersEitherWayRound()
        {
            var devices = Initialised(VendorFile("<VendorConfiguration />")).Devices.ToList();
            // Builds a model of the bridge with the first cards scanned functions behind it.
            PCIDeviceModel Bridge(int cards) => new PCIDeviceModel
            {
                Entry = devices[0],
                Children = devices.Skip(1).Take(cards).Select(card => new PCIDeviceModel { Entry = card, Children = new List<PCIDeviceModel>() }).ToList(),
            };

            // Both directions are checked, so neither side can be equal merely because its child
            // list is a prefix of the other's.
            Assert.NotEqual(Bridge(1), Bridge(2));
            Assert.NotEqual(Bridge(2), Bridge(1));
            Assert.Equal(Bridge(2), Bridge(2));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<VendorConfiguration><Vendor Id='XYZ' Name='Broken' /></VendorConfiguration>")]
        public void NamesFallBackToIdsWhenVendorFileIsMissingOrBroken(string xml)
        {
            // The null case points at a file that is never written. The other case has a vendor id
            // that is not valid hex.
            var path = xml == null ? Path.Combine(_root, "missing.xml") : VendorFile(xml);

            var card = Initialised(path).GetEntry(1, 0, 0);

            // Without usable vendor data, names fall back to four-digit hex ids.
            Assert.Equal(new[] { "DADA", "0100" }, new[] { card.VendorName, card.DeviceName });
        }

        [Fact]
        public void ShippedVendorConfigNamesNordevia()
        {
            // CallerFilePath supplies this source file's path, so the shipped vendor file is read
            // from the source tree.
            var path = Path.Combine(Path.GetDirectoryName(SourcePath()), "../../src/Nordevia/DiagSuite/Resources/VendorConfig.xml");

            Assert.Equal("Nordevia", XmlSerializationUtilities.FromFile<VendorConfiguration>(path).GetVendorName(0xDADA));
        }

        private static PCIInspector Initialised(string vendorFile)
        {
            var inspector = new PCIInspector(vendorFile);
            inspector.Initialise();
            return inspector;
        }

        private string VendorFile(string xml)
        {
            var path = Path.Combine(_root, "vendors.xml");
            File.WriteAllText(path, xml);
            return path;
        }

        /// <summary>
        /// Builds a 256-byte config space: device and vendor at 0x00, class and subclass in the top
        /// two bytes at 0x08, and the header type at 0x0E. Everything else is zero.
        /// </summary>
        private static byte[] Config(uint vendor, uint device, uint classCode, uint subClass, uint headerType)
        {
            var cfg = new byte[256];
            Put(cfg, 0x00, device << 16 | vendor, 4);
            Put(cfg, 0x08, classCode << 24 | subClass << 16, 4);
            Put(cfg, 0x0E, headerType, 1);
            return cfg;
        }

        /// <summary>
        /// Writes size bytes, lowest first (little-endian). Bits above size bytes are dropped.
        /// </summary>
        private static void Put(byte[] cfg, int offset, uint value, int size)
        {
            for (var i = 0; i < size; i++)
                cfg[offset + i] = (byte)(value >> (8 * i));
        }

        /// <summary>
        /// Creates one folder per function, named as in sysfs, with its config file. The resource
        /// file is written only when text is given.
        /// </summary>
        private void Write(string function, byte[] config, string resource)
        {
            var folder = Directory.CreateDirectory(Path.Combine(_root, function)).FullName;
            File.WriteAllBytes(Path.Combine(folder, "config"), config);
            if (resource != null)
                File.WriteAllText(Path.Combine(folder, "resource"), resource);
        }

        /// <summary>
        /// The compiler fills path with this file's path at the call site.
        /// </summary>
        private static string SourcePath([CallerFilePath] string path = null) => path;
    }
}
