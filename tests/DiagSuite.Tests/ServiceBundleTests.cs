/*
 * Exercises ServiceBundle.CreateServiceBundle end to end against a fake PCI tree made of config
 * files in a temp folder. The constructor points DIAGSUITE_PCI_ROOT and both XDG folders into that
 * folder and writes one config file per function. Dispose puts the XDG variables back and deletes
 * the folder. SaveSnapshot scans the tree through the local hardware service and writes a .snp
 * file. Open passes that file's path to CreateServiceBundle, whose delegate builds a bundle that
 * answers from the snapshot. Tests that change the tree do so before the next SaveSnapshot,
 * because a snapshot holds only what its own scan saw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Nordevia.DiagSuite;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.ViewModels;
using Nordevia.PCIConfig;
using SDK.HWMonitorManaged;
using Xunit;

namespace DiagSuite.Tests
{
    /// <summary>
    /// The setup and snapshot start modes over a sysfs-like PCI folder (DIAGSUITE_PCI_ROOT): root port
    /// 00:01.0, the VSN188 backplane's switch 01:00.0 with its five slot ports 02:00/04/05/08/09 (slots
    /// 2, 3, 4, 6, 5), a capture card behind slot 2 (bus 3) and a display card behind slot 3 (bus 4).
    /// The per-user folders are pointed at the test's folder.
    /// </summary>
    [Collection("PCI root")]
    public class ServiceBundleTests : IDisposable
    {
        /// <summary>
        /// A fresh folder name per test instance, so tests running one after another never see each
        /// other's files.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The previous values are kept so Dispose can restore them; a null here restores the
        /// variable as unset.
        /// </summary>
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public ServiceBundleTests()
        {
            // Only the data folder is created up front. SettingsBlock.xml is later expected under
            // it, while snapshots go under the roaming folder.
            Directory.CreateDirectory(Path.Combine(_root, "local"));
            Environment.SetEnvironmentVariable("DIAGSUITE_PCI_ROOT", Path.Combine(_root, "pci"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "local"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_root, "roaming"));

            // Writes the root port. Offset 0x18 is the bridge bus-number register of the PCI
            // header, so 0x00070100 gives primary bus 0, secondary bus 1 and subordinate bus 7,
            // covering every bus used below.
            Function("00:01.0", 0x19018086, 0x0604, 1, 0x18, 0x00070100);
            // Writes the switch on bus 1. Its bus word gives primary bus 1, secondary bus 2 and
            // subordinate bus 7, so all five slot ports and their cards sit beneath it.
            Function("01:00.0", 0x871710B5, 0x0604, 1, 0x18, 0x00070201);
            var ports = new[] { "00", "04", "05", "08", "09" };
            // Each pass writes one slot port on bus 2 whose secondary and subordinate bus are both
            // the loop value. For bus 3 the word is 3<<16 | 3<<8 | 2 = 0x00030302. ports[bus - 3]
            // maps buses 3..7 to ports 00, 04, 05, 08 and 09.
            for (var bus = 3u; bus < 8; bus++)
                Function($"02:{ports[bus - 3]}.0", 0x871710B5, 0x0604, 1, 0x18, bus << 16 | bus << 8 | 2, 0xA8, HardwareUtilities.VSN188_IDENTIFIER);
            // A capture card with no extra words, placed on bus 3 behind port 02:00.0.
            Function("03:00.0", 0x0100DADA, 0x0400, 0);
            // Offset 0x2C holds the subsystem IDs in a type 0 header. The display card on bus 4 is
            // given subsystem IDs distinct from its own IDs.
            Function("04:00.0", 0x020010DE, 0x0300, 0, 0x2C, 0x0200DADA);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            // Recursive delete removes the PCI tree, the settings and every snapshot file the test
            // wrote.
            Directory.Delete(_root, true);
        }

        [Fact]
        public void SetupScansTheBusAndStartsNoProgram()
        {
            // With -setup the factory only scans the bus. Each call to the returned delegate runs
            // the scan again.
            var setup = ServiceBundle.CreateServiceBundle(new[] { "-setup" });

            // A null result means no bundle was built and no window is to start.
            Assert.Null(setup());

            // A function whose region cannot be read fails the scan, and -setup does not hide it.
            Function("04:00.0", 0x020010DE, 0x0300, 0, 0x10, 0xF0000000);
            // Rewrites the display card with a base address at offset 0x10, then gives it an
            // unparseable resource file. The scan reads that file for this function.
            File.WriteAllText(Path.Combine(_root, "pci", "0000:04:00.0", "resource"), "x");
            // The FormatException from parsing the resource file reaches the caller of setup
            // unchanged.
            Assert.Throws<FormatException>(() => setup());
        }

        [Fact]
        public void SnapshotFileOpensAsBundleThatAnswersFromIt()
        {
            // Adds a second capture card on bus 6, which lies behind port 02:08.0, the slot 6
            // port.
            Function("06:00.0", 0x0100DADA, 0x0400, 0);
            // The snapshot is taken after the card is added, so the bundle sees six cards' worth
            // of tree.
            var bundle = Open(SaveSnapshot());

            Assert.Equal("rig-7", bundle.SystemService.GetSystemInformation().MachineName);
            // Depth-first order as bus:device: each slot port is followed by the card behind it
            // before the next port. 2:8 comes before 2:9 here, matching device order rather than
            // slot number.
            Assert.Equal(new[] { "0:1", "1:0", "2:0", "3:0", "2:4", "4:0", "2:5", "2:8", "6:0", "2:9" },
                bundle.HardwareService.GetPCIDeviceTree().Flatten().Select(device => device.Entry.Bus + ":" + device.Entry.Device));

            var chassis = Assert.Single(bundle.HardwareService.GetHardwareTree().Chassis);
            // The chassis is found through the switch on bus 1, and its Index is 1.
            Assert.Equal(("VSN188", 1, 1u), (chassis.Info.Name, chassis.Index, chassis.Device.Entry.Bus));
            // Cards come out ordered by slot index, and their model type follows the catalogue
            // entry for the card.
            Assert.Equal(new[] { "2 Capture Card", "3 Display Card", "6 Capture Card" }, chassis.Cards.Select(card => card.SlotIndex + " " + card.CardName));
            Assert.Equal(new[] { typeof(CaptureCardModel), typeof(DisplayCardModel), typeof(CaptureCardModel) }, chassis.Cards.Select(card => card.GetType()));

            // The chassis page lays out every slot of the shipped VSN188 entry, slot 6 included.
            var page = new ChassisViewModel(bundle.SettingsService, bundle.SystemService, bundle.HardwareService, bundle.HardwareInformation, bundle.VideoWallService, chassis);
            // CreateSlots takes the full chassis list; here it holds only this page.
            page.CreateSlots(new List<ChassisViewModel> { page });
            // Six slots in the backplane entry, three of them holding the cards above.
            Assert.Equal((6, 3), (page.TotalSlots, page.TakenSlots));
            // Slots is zero-based, so index 5 is slot 6, which holds the bus 6 capture card.
            Assert.IsNotType<ChassisEmptySlotViewModel>(page.Slots[5]);

            // A file that holds other objects than a snapshot's is refused before they are made.
            var other = Path.Combine(_root, "other.snp");
            using (var stream = File.Create(other))
                new BinaryFormatter().Serialize(stream, new StringBuilder("not a snapshot"));
            // Open sends any non-option argument to snapshot mode. A serialized StringBuilder is
            // not a snapshot graph, so reading it throws.
            Assert.Throws<SerializationException>(() => Open(other));
        }

        [Fact]
        public void ParameterRangeIsFoundInTheSnapshotsRangeFile()
        {
            var hardwareInformation = Open(SaveSnapshot()).HardwareInformation;

            // The range is read from the opened snapshot's data, not from a file on disk.
            var range = hardwareInformation.FindParameterRange(VisionParameter.Temperature, "Capture Card");

            // For this card the user band is 5..85 and the fixed maximum is 95.
            Assert.Equal((5f, 85f, 95f), (range.UserMin, range.UserMax, range.FixedMax));
            // With no entry for the parameter and card name, the lookup returns null rather than a
            // default range.
            Assert.Null(hardwareInformation.FindParameterRange(VisionParameter.Temperature, "Display Card"));
        }

        [Fact]
        public void SettingsSetsAreCreatedRenamedUpdatedDeletedAndReadBack()
        {
            var path = SaveSnapshot();
            var settings = Open(path).SettingsService;
            // New sets take "New Settings", and a clash appends a number, giving "New Settings 1"
            // for the second.
            var first = settings.CreateSettings();
            settings.CreateSettings();
            // Default is always present ahead of the created sets.
            Assert.Equal(new[] { "Default", "New Settings", "New Settings 1" }, settings.GetAllSettings().Select(set => set.Name));

            first.Name = "Bright";
            first.IsDefault = true;
            first.SetCurrentIntValue("Brightness", 7);
            // Renames "New Settings" to "Bright" and stores the edited set, making it the default
            // with Brightness 7.
            settings.UpdateSetings("New Settings", "Bright", first);
            settings.DeleteSetings("New Settings 1");

            // A second bundle over the same snapshot reads the settings back from the data folder,
            // proving they were written to disk.
            var reread = Open(path).SettingsService;
            Assert.True(File.Exists(Path.Combine(_root, "local", "SettingsBlock.xml")));
            Assert.Equal(new[] { "Default", "Bright" }, reread.GetAllSettings().Select(set => set.Name));
            // GetCurrentIntValue reads from the default set, which is now "Bright"; 0 is the value
            // used when the key is missing.
            Assert.Equal(7, reread.GetCurrentIntValue("Brightness", 0));

            var other = reread.GetSettings("Default");
            other.Name = "Bright";
            // Renaming Default onto the existing name "Bright" is refused, so names stay unique.
            Assert.Throws<InvalidOperationException>(() => reread.UpdateSetings("Default", "Bright", other));
        }

        [Fact]
        public void DiskSnapshotsAreStoredListedReadAndDeleted()
        {
            var path = SaveSnapshot();
            var snapshots = Open(path).SnapshotsService;
            // The roaming folder starts empty, so a fresh bundle lists no stored snapshots.
            Assert.Empty(snapshots.GetSnapshotDescriptions());

            // Stores a snapshot of the bundle's current state as a file under the roaming folder.
            var stored = snapshots.CreateSnapshot();

            // A separate bundle lists the same file, so the list comes from disk and not from
            // memory.
            var listed = Assert.Single(Open(path).SnapshotsService.GetSnapshotDescriptions());
            Assert.Equal(stored.CreationTime, listed.CreationDate);
            // Stored snapshot files live under XDG_CONFIG_HOME.
            Assert.StartsWith(Path.Combine(_root, "roaming"), listed.FileName);
            var read = snapshots.GetSnapshot(listed);
            // Reading the file back yields the same device list that was stored.
            Assert.Equal(stored.Devices, read.Devices);
            Assert.Equal("rig-7", read.SystemInformation.MachineName);

            // Deleting removes both the list entry and the file.
            snapshots.DeleteSnapshot(listed);
            Assert.Empty(snapshots.GetSnapshotDescriptions());
            Assert.False(File.Exists(listed.FileName));
        }

        [Fact]
        public void StoredSnapshotComparedToCurrentReportsAddedAndRemovedCards()
        {
            // Stores a snapshot that still includes the display card on bus 4.
            Open(SaveSnapshot()).SnapshotsService.CreateSnapshot();
            // Removing the folder removes the display card from the next scan.
            Directory.Delete(Path.Combine(_root, "pci", "0000:04:00.0"), true);
            // A capture card is added on bus 5, behind port 02:05.0, which is slot 4.
            Function("05:00.0", 0x0100DADA, 0x0400, 0);
            // The new bundle shares the roaming folder, so it sees the snapshot stored above and
            // compares it with this later scan.
            var snapshots = Open(SaveSnapshot()).SnapshotsService;

            var report = snapshots.CompareToCurrent(snapshots.GetSnapshotDescriptions().Single());

            // One change per card, in this order. Both report chassis 1, with slot 4 for the added
            // card and slot 3 for the removed one.
            Assert.Equal(new[] { "Added CaptureCard Capture Card 1/4", "Removed DisplayCard Display Card 1/3" },
                report.HardwareChanges.Select(change => change.ChangeType + " " + Describe(change.NewHardware ?? change.OldHardware)));
        }

        /// <summary>
        /// A removed item has no NewHardware, so the caller falls back to OldHardware before
        /// formatting.
        /// </summary>
        private static string Describe(SnapshotHardware hardware) =>
            $"{hardware.HardwareType} {hardware.Name} {hardware.ChassisIndex}/{hardware.SlotIndex}";

        /// <summary>
        /// Invokes the returned delegate at once and returns the bundle it builds.
        /// </summary>
        private static ServiceBundle Open(string snapshotPath) => ServiceBundle.CreateServiceBundle(new[] { snapshotPath })();

        /// <summary>
        /// Takes a snapshot as the program does in safe mode: the devices come from the PCI bus through
        /// the local hardware service; the machine and desktop, which Mono cannot read, from a seed.
        /// </summary>
        private string SaveSnapshot()
        {
            // A unique prefix per call, so one test can take several snapshots without overwriting
            // its catalogue or snapshot files.
            var files = Path.Combine(_root, Guid.NewGuid().ToString("N"));
            File.WriteAllText(files + ".vendors", Files.VendorConfig);
            File.WriteAllText(files + ".info", Files.HardwareInfo);
            var inspector = new PCIInspector(files + ".vendors");
            inspector.Initialise();

            var seed = new SystemSnapshot
            {
                SystemInformation = new SystemInformationModel { MachineName = "rig-7" },
                SignedDriverDevices = new List<ManagementSignedDriverModel>(),
                DesktopCapture = new Bitmap(64, 32),
                // As on a machine without the wall library: no desktop region.
                DesktopRegion = Rectangle.Empty,
            };
            var system = new SnapshotSystemService(seed);
            var videoWall = new SnapshotVideoWallService(seed);
            // The ranges path names a file that is never written.
            var hardwareInformation = new LocalXmlHardwareInformationService(files + ".info", files + ".missing");
            // The four null arguments leave those collaborators unset for the scan.
            var hardware = new LocalHardwareService(system, videoWall, hardwareInformation, inspector, null, null, null, null);

            // Builds the snapshot from the scan and the seed, then writes it to the .snp file that
            // Open reads.
            SystemSnapshot.SaveSnapshot(files + ".snp", SystemSnapshot.CreateSnapshot(system, videoWall, hardware, hardwareInformation));
            return files + ".snp";
        }

        /// <summary>
        /// Writes the configuration space of 0000:location: vendor and device, class and subclass,
        /// header type, then pairs of offset and double word.
        /// </summary>
        private void Function(string location, uint ids, uint classCode, byte headerType, params uint[] words)
        {
            // 256 zeroed bytes, so every register left unset reads as 0.
            var config = new byte[256];
            BitConverter.GetBytes(ids).CopyTo(config, 0x00);
            // Shifting by 16 puts the code in the top two bytes of the double word at 0x08. For
            // 0x0604 the bytes are 00 00 04 06, so the subclass lands at 0x0A and the class at
            // 0x0B.
            BitConverter.GetBytes(classCode << 16).CopyTo(config, 0x08);
            // Byte 0x0E is the header type: 1 for the bridges, 0 for the cards.
            config[0x0E] = headerType;
            // words is read as (offset, value) pairs. An odd count would index past the end.
            for (var i = 0; i < words.Length; i += 2)
                BitConverter.GetBytes(words[i + 1]).CopyTo(config, (int)words[i]);

            // The folder is named as sysfs names functions, with domain 0000 in front of
            // bus:device.function. Writing a location again overwrites its config.
            var folder = Directory.CreateDirectory(Path.Combine(_root, "pci", "0000:" + location)).FullName;
            File.WriteAllBytes(Path.Combine(folder, "config"), config);
        }
    }
}
