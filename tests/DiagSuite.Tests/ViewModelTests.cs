/*
 * Builds the chassis, host, bus tree and slot pages over one hand-made SystemSnapshot, using the
 * snapshot-backed system, hardware and video wall services. Settings, hardware catalogue and
 * parameter ranges are read from files in a temp folder. The snapshot's devices, driver records,
 * display ports, monitor mappings and hardware monitor objects are plain mutable objects. Tests
 * change them after validation is set up and read the results that follow, without calling
 * refresh. BuildChassis and RuleBase give each test its own chassis pages and rules, and the
 * helpers at the end create PCI entries through their non-public constructors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Diagnostics;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels;
using Nordevia.PCIConfig;
using SDK.HWMonitorManaged;
using Xunit;

namespace DiagSuite.Tests
{
    /// <summary>
    /// The pages over snapshot services, joined as ServiceBundle's snapshot mode joins them, with
    /// the hardware information and parameter ranges written to a temp folder. Not here, as they
    /// need WPF under Mono: the overview window (navigation), capture inputs (their workers use the
    /// application's dispatcher) and the system tree.
    /// </summary>
    public class ViewModelTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "viewmodels-" + Guid.NewGuid().ToString("N"));
        private readonly SystemSnapshot _snapshot;
        private readonly LocalSettingsService _settings;
        private readonly SnapshotSystemService _system;
        private readonly LocalXmlHardwareInformationService _info;
        private readonly SnapshotHardwareService _hardware;
        private readonly SnapshotVideoWallService _videoWall;

        public ViewModelTests()
        {
            Directory.CreateDirectory(_root);
            // Two backplanes (11 and 9 slots) and three card types. Capture has two connectors and
            // display one; these numbers appear again in the backpanel test.
            File.WriteAllText(Path.Combine(_root, "info.xml"),
                "<HardwareInformation>" +
                "<Backplane Name='Main' ChipIdentifier='8717' SubdeviceIdentifier='0111' SlotCount='11' BusSlotCount='4' />" +
                "<Backplane Name='Growth' ChipIdentifier='8719' SubdeviceIdentifier='0999' SlotCount='9' BusSlotCount='1' />" +
                "<CaptureCard Name='Capture Card' DeviceCode='0100'><Device DeviceCode='0100' /><Connector /><Connector /></CaptureCard>" +
                "<DisplayCard Name='Display Card' DeviceCode='0200'><Device DeviceCode='0200' /><Connector /></DisplayCard>" +
                "<JALNOVIOCard Name='JALNOVIO Card' DeviceCode='0300'><Device DeviceCode='0300' /></JALNOVIOCard>" +
                "</HardwareInformation>");
            // Fan limits exist only for the Main backplane. Board temperature limits sit under the
            // sbc entry named None.
            File.WriteAllText(Path.Combine(_root, "ranges.xml"),
                "<defaults>" +
                "<backplane name='Main'><fanSpeed median='2000' fixedMin='500' fixedMax='5000' userMin='1000' userMax='3000' /></backplane>" +
                "<sbc name='None'><temperature median='40' fixedMin='0' fixedMax='90' userMin='5' userMax='70' /></sbc>" +
                "</defaults>");

            // Main chassis 00:01.0, its slot bridges on bus 1: a capture card in slot 2, a display card
            // in slot 5, the growth chassis 04:00.0 in slot 7 (whose slot 3 holds a network card) and a
            // JALNOVIO card in slot 9.
            _snapshot = new SystemSnapshot
            {
                Devices = new List<PCIEntry>
                {
                    Bridge(0, 1, 0x8717, 1, 0),
                    Bridge(1, 1, 0x8718, 2, 0x01110002),
                    Card(2, 0xDADA, 0x0100, New<PCIMultimediaClassInfo>(0u)),
                    Bridge(1, 2, 0x8718, 3, 0x01110005),
                    Card(3, 0xDADA, 0x0200, New<PCIDisplayClassInfo>(0u)),
                    Bridge(1, 3, 0x8718, 4, 0x01110007),
                    Bridge(4, 0, 0x8719, 5, 0),
                    Bridge(5, 1, 0x8718, 6, 0x09990003),
                    Card(6, 0x8086, 0x1533, New<PCIClassInfo>(PCIClass.Network, 0u)),
                    Bridge(1, 4, 0x8718, 7, 0x01110009),
                    Card(7, 0xDADA, 0x0300, New<PCIBridgeClassInfo>(0u)),
                },
                RgbInputs = new List<SnapshotRgbInput>(),
                SignedDriverDevices = new List<ManagementSignedDriverModel> { Driver("PCI bus 2, device 0, function 0") },
                HardwareMonitor = new SnapshotHardwareMonitor(),
                // Both outputs of the display card (bus 3, device 0: handle 0x300), the first one
                // connected to a monitor.
                CardInspector = new SnapshotCardInspector
                {
                    DisplayPorts = new MTObservableCollection<DisplayPortData> { Port(true, new Version(1, 3)), Port(false, new Version(0, 0)) },
                    MonitorMappings = new List<MonitorMapping> { new MonitorMapping { Index = 0, PciHandle = 0x300 }, new MonitorMapping { Index = 1, PciHandle = 0x300 } },
                    JALNOVIOCards = new List<JALNOVIOCardInfo>
                    {
                        new JALNOVIOCardInfo { IPConfig = new List<JALNOVIOCardIPConfig> { new JALNOVIOCardIPConfig { IsValid = true }, new JALNOVIOCardIPConfig { IsValid = true } } },
                    },
                },
            };
            // Two chassis and one CPU in the monitor, matching the two backplanes and the single
            // processor monitor the host page shows.
            _snapshot.HardwareMonitor.Chassis.Add(new SnapshotHardwareMonitorChassis());
            _snapshot.HardwareMonitor.Chassis.Add(new SnapshotHardwareMonitorChassis());
            _snapshot.HardwareMonitor.CPUs.Add(new SnapshotHardwareMonitorCPU());

            // The settings file does not exist yet, so the service starts from its default set.
            _settings = new LocalSettingsService(Path.Combine(_root, "SettingsBlock.xml"));
            _system = new SnapshotSystemService(_snapshot);
            _info = new LocalXmlHardwareInformationService(Path.Combine(_root, "info.xml"), Path.Combine(_root, "ranges.xml"));
            // The hardware service reads the snapshot's devices and the catalogue to build
            // chassis, cards and monitors.
            _hardware = new SnapshotHardwareService(_snapshot, _info);
            _videoWall = new SnapshotVideoWallService(_snapshot);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void ChassisPageTurnsFanReadingsIntoResultsThatReachTheOverview()
        {
            // This is the same monitor object the chassis page reads, so its setters below
            // re-validate the page.
            var monitor = _hardware.GetHardwareTree().Chassis[0].HardwareMonitorChassis;
            // The EEPROM, read when the page is validated, says only the left fan is fitted.
            monitor.EPROMInformation = new ChassisEPROMInformation { IsLeftFanConnected = true };
            var chassis = BuildChassis();
            // The overview is validated, and its result reflects every chassis below it.
            var overview = new ChassisOverviewViewModel(chassis);
            overview.CreateValidationContext(RuleBase());
            // Kept once; later asserts read the same result object as it updates.
            var main = chassis[0].ValidationResult;

            Assert.Equal(ValidationStatus.Success, overview.ValidationResult.Status);
            // The fan range is that of the backplane with the chassis's slot count (Main, 11 slots).
            monitor.FanspeedLeft = 3500;
            Assert.Equal((ValidationStatus.Warning, "Fan speed is unusually high"), (main.Status, main.Message));
            Assert.Equal(ValidationStatus.Warning, main.Groups["FanSpeeds"].Status);
            Assert.Equal(ValidationStatus.Warning, overview.ValidationResult.Status);
            // 6000 is over the fixed maximum of 5000, so it is an error.
            monitor.FanspeedLeft = 6000;
            Assert.Equal((ValidationStatus.Error, "Fan speed is very high"), (main.Status, main.Message));
            monitor.FanspeedLeft = 2000;
            // The EEPROM marks only the left fan as connected, so any right-fan reading is flagged
            // even though 1500 is within range.
            monitor.FanspeedRight = 1500;
            Assert.Equal((ValidationStatus.Warning, "A fan has been plugged in where no fan was expected"), (main.Status, main.Message));
            monitor.FanspeedRight = null;
            Assert.Equal(ValidationStatus.Success, overview.ValidationResult.Status);
            // A chassis without EEPROM data reports it, without raising its status.
            Assert.Equal((ValidationStatus.Success, "Backplane has an unprogrammed EEPROM"), (chassis[1].ValidationResult.Status, chassis[1].ValidationResult.Message));
        }

        [Fact]
        public void HostPageValidatesTheBoardTemperatureOfTheFirstChassis()
        {
            var board = _hardware.GetHardwareTree().Chassis[0].HardwareMonitorChassis;
            // The host builds one processor monitor per CPU in the snapshot, numbered from 0.
            var host = new OverviewHostViewModel(_hardware, _info);
            host.CreateValidationContext(RuleBase());

            Assert.Equal(0, host.ProcessorMonitors.Single().Index);
            // The flag stays false until the board reports a temperature.
            Assert.False(host.IsProcessorTemperaturesValid);
            // Against the sbc range (user up to 70, fixed 90), 75 is a warning and 95 an error.
            board.SBCTemperature = 75;
            Assert.True(host.IsProcessorTemperaturesValid);
            Assert.Equal((ValidationStatus.Warning, "Temperature is unusually high"), (host.ValidationResult.Status, host.ValidationResult.Message));
            Assert.Equal(ValidationStatus.Warning, host.ValidationResult.Groups["Temperatures"].Status);
            board.SBCTemperature = 95;
            Assert.Equal(ValidationStatus.Error, host.ValidationResult.Status);
            board.SBCTemperature = 40;
            Assert.Equal(ValidationStatus.Success, host.ValidationResult.Status);
        }

        [Fact]
        public void BackpanelLaysOutSlotsRightToLeftPaddedToFourteen()
        {
            var chassis = BuildChassis();

            // Slots run right to left. For Main the slot index is 11 minus the position: slot 9 at
            // 2, slot 7 at 4, slot 5 at 6, slot 2 at 9. Positions 12 and 13 hold system cards.
            var main = new BackpanelChassisViewModel(chassis[0], _system).Slots;
            Assert.Equal(new[] { "", "", "JALNOVIO Card", "", "Link To Chassis 2", "", "Display Card", "", "", "Capture Card", "", "", "UnknownMotherboard_2", "UnknownMotherboard_3" },
                main.Select(slot => slot.CardName));
            Assert.Equal("..x...x..x..xx", Filled(main));
            // The capture card has two connectors, so its indices run 0..1.
            Assert.Equal((CardClass.Input, 0x0100, 0, 1), (main[9].CardClass, main[9].DeviceCode, main[9].BaseConnectorIndex, main[9].MaxConnectorIndex));
            Assert.Equal((CardClass.Output, 0x0200, false), (main[6].CardClass, main[6].DeviceCode, main[6].HasMultipleConnectors));
            // Positions 12 and 13 are system slots, not catalogue cards.
            Assert.True(main[12].IsSystemCard);

            // A growth chassis gets an empty slot on each side and all three system slots; its
            // unknown card (slot 3) is filled but not known.
            var growth = new BackpanelChassisViewModel(chassis[1], _system).Slots;
            // The growth chassis has 9 slots plus one pad on the left, so slot s sits at 10 - s
            // and slot 3 lands at 7. Positions 10..12 are its three system slots, and 13 is
            // padding.
            Assert.Equal(".......x..xxx.", Filled(growth));
            Assert.Equal(new[] { "UnknownMotherboard_1", "UnknownMotherboard_2", "UnknownMotherboard_3" }, growth.Skip(10).Take(3).Select(slot => slot.CardName));
            Assert.False(growth[7].IsKnown);
        }

        [Fact]
        public void PciBusTreeFollowsBridgesAndFindsEachDevicesDriver()
        {
            // The tree has a single synthetic root with no entry, under which devices hang by
            // bridge.
            var root = new PCIBusTreeViewModel(_system, _hardware, _info).Devices.Single();

            Assert.Equal(("PCI Bus", null), (root.Name, root.Entry));
            var chassis = root.Children.Single();
            // Node names are bus:device.function followed by the vendor and device names, which
            // Named sets as four-digit hex.
            Assert.Equal("00:01.0 8086 8717", chassis.Name);
            // The four slot bridges on bus 1 are the chassis node's children.
            Assert.Equal(4, chassis.Children.Count);
            var capture = chassis.Children[0].Children.Single();
            Assert.Equal("02:00.0 DADA 0100", capture.Name);
            // The driver record whose Location names PCI bus 2, device 0, function 0 is matched to
            // the capture card. The display card has no record, so its Driver is null.
            Assert.Same(_snapshot.SignedDriverDevices[0], capture.Driver);
            Assert.Null(chassis.Children[1].Children.Single().Driver);
            // Follows the slot 7 bridge to the growth chassis bridge, then its slot bridge, then
            // the network card on bus 6.
            Assert.Equal("06:00.0 8086 1533", chassis.Children[2].Children.Single().Children.Single().Children.Single().Name);
        }

        [Fact]
        public void JalnovioPageFollowsTheCardsNetworkSettings()
        {
            // Chassis page slots are zero-based, so index 8 is slot 9, which holds the JALNOVIO
            // card.
            var slot = (ChassisFilledJALNOVIOSlotViewModel)BuildChassis()[0].Slots[8];
            slot.CreateValidationContext(RuleBase());
            var ipConfig = slot.ValidationResult.Groups["IpConfig"];
            var settings = _snapshot.CardInspector.JALNOVIOCards[0].IPConfig;

            Assert.Equal(ValidationStatus.Success, ipConfig.Status);
            settings[0].IsValid = false;
            // One valid IP configuration still counts as success; the warning comes only when none
            // are valid.
            Assert.Equal(ValidationStatus.Success, ipConfig.Status);
            settings[1].IsValid = false;
            Assert.Equal((ValidationStatus.Warning, "No correctly configured ethernet connections"), (ipConfig.Status, ipConfig.Message));
            settings[1].IsValid = true;
            Assert.Equal(ValidationStatus.Success, ipConfig.Status);
        }

        [Fact]
        public void OutputPageReportsTheDisplayConnection()
        {
            // Index 4 is slot 5, the display card; each of its ports mapped to handle 0x300
            // becomes one screen.
            var slot = (ChassisFilledDisplaySlotViewModel)BuildChassis()[0].Slots[4];
            // Each screen gets an empty input list, so validation touches no capture input.
            slot.Screens.ForEach(screen => screen.Inputs = new List<CaptureInputViewModel>());
            slot.CreateValidationContext(RuleBase());
            var ports = _snapshot.CardInspector.DisplayPorts;

            Assert.Equal(2, slot.Screens.Count);
            Assert.Equal(ValidationStatus.Success, slot.Screens[0].ValidationResult.Groups["Connection"].Status);
            var connection = slot.Screens[1].ValidationResult.Groups["Connection"];
            // The second port is not connected, which raises the default warning for that rule.
            Assert.Equal((ValidationStatus.Warning, "Output has no display attatched"), (connection.Status, connection.Message));
            ports[1].IsConnected = true;
            // An EDID version of 0.0 counts as no EDID, so the monitor passes with a note.
            Assert.Equal((ValidationStatus.Success, "Monitor is connected but not reporting EDIDs"), (connection.Status, connection.Message));
            // A real EDID version clears the note entirely.
            ports[1].EDID = new EDIDEntry { Version = new Version(1, 4) };
            Assert.Equal((ValidationStatus.Success, null), (connection.Status, connection.Message));
        }

        [Fact]
        public void CapturePageOfAnUnlistedCardValidatesWithoutDiagnostics()
        {
            // A capture card whose device code the hardware information does not list has no Info.
            _snapshot.Devices[2].DeviceId = 0x0150;
            // A new hardware service is built over the changed snapshot, and slot index 1 is slot
            // 2.
            var slot = (ChassisFilledCaptureSlotViewModel)BuildChassis(new SnapshotHardwareService(_snapshot, _info))[0].Slots[1];
            Assert.Null(slot.CaptureCard.Info);
            slot.CreateValidationContext(RuleBase());

            Assert.Equal(ValidationStatus.Success, slot.ValidationResult.Groups["Capabilities"].Status);
            // A snapshot is not live hardware, so no diagnostics run against it.
            Assert.False(slot.IsDiagnosticsValid);

            // Counters that cannot be read leave a channel's state unknown.
            var channel = new CaptureChannelViewModel(0, 0, _hardware);
            // Two updates give the channel a chance to compare counters; it still cannot read them
            // and stays Unknown.
            channel.Update();
            channel.Update();
            Assert.Equal((CheckResult.Unknown, CheckResult.Unknown), (channel.IsTimedOut, channel.IsRunning));
        }

        private List<ChassisViewModel> BuildChassis(SnapshotHardwareService hardware = null)
        {
            hardware = hardware ?? _hardware;
            // Every chassis page gets the same settings, system, catalogue and video wall
            // services.
            var chassis = hardware.GetHardwareTree().Chassis.Select(model => new ChassisViewModel(_settings, _system, hardware, _info, _videoWall, model)).ToList();
            // Each chassis gets the whole list, so a slot holding a link can name the chassis it
            // leads to, as "Link To Chassis 2".
            chassis.ForEach(model => model.CreateSlots(chassis));
            return chassis;
        }

        /// <summary>
        /// Writes one character per slot, x for filled and . for empty, so a layout can be compared
        /// as a single string.
        /// </summary>
        private static string Filled(List<BackpanelSlotViewModel> slots) => string.Concat(slots.Select(slot => slot.IsFilled ? "x" : "."));

        /// <summary>
        /// A new rule base on every call, built from whatever the default settings set currently
        /// holds.
        /// </summary>
        private ValidationRuleBase RuleBase() => new ValidationRuleBase(_settings.GetDefaultSettings().ValidationDatabase);

        private static PCIBridgeEntry Bridge(uint bus, uint device, uint deviceId, uint secondaryBus, uint slotWord)
        {
            // Every bridge gets vendor 0x8086. slotWord is stored where the hardware service looks
            // for a bridge's slot information.
            var bridge = Named(New<PCIBridgeEntry>(device, bus, 0u), 0x8086, deviceId, New<PCIBridgeClassInfo>(4u), slotWord);
            // The secondary bus is what links a bridge to the devices with that bus number.
            bridge.SecondaryBus = secondaryBus;
            return bridge;
        }

        private static PCINonBridgeEntry Card(uint bus, uint vendor, uint deviceId, PCIClassInfo classInfo)
        {
            // Cards are always device 0, function 0, on the given bus, with an empty slot word.
            var card = Named(New<PCINonBridgeEntry>(0u, bus, 0u), vendor, deviceId, classInfo, 0);
            // The subsystem IDs copy the card's own IDs.
            card.SubsystemVendorId = vendor;
            card.SubsystemDeviceId = deviceId;
            return card;
        }

        private static DisplayPortData Port(bool connected, Version edid) => new DisplayPortData
        {
            IsConnected = connected,
            ActiveTimings = new DisplayPortTimings(),
            AuxHDCPInfo = new DisplayPortAuxHDCPInfo(),
            ConnectorState = new DisplayPortConnectorState(),
            EDID = new EDIDEntry { Version = edid },
        };

        /// <summary>
        /// Driver records come from WMI, absent under Mono; a snapshot holds them as deserialized, without their constructor.
        /// </summary>
        private static ManagementSignedDriverModel Driver(string location)
        {
            // GetUninitializedObject creates the record without running any constructor, leaving
            // every field at its default.
            var driver = (ManagementSignedDriverModel)FormatterServices.GetUninitializedObject(typeof(ManagementSignedDriverModel));
            // Only Location is set; it is the value matched against a device's bus, device and
            // function.
            typeof(ManagementSignedDriverModel).GetProperty(nameof(driver.Location)).SetValue(driver, location);
            return driver;
        }

        /// <summary>Entries and class infos have internal constructors, as the scanner (or a snapshot file) makes them.</summary>
        private static T New<T>(params object[] args) =>
            (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, args, null);

        private static T Named<T>(T entry, uint vendor, uint deviceId, PCIClassInfo classInfo, uint slotWord) where T : PCIEntry
        {
            entry.VendorId = vendor;
            entry.DeviceId = deviceId;
            entry.ClassInfo = classInfo;
            // The names are the IDs as four-digit uppercase hex, which is what the bus tree shows
            // in node names.
            entry.VendorName = entry.VendorId.ToString("X4");
            entry.DeviceName = entry.DeviceId.ToString("X4");
            // 64 zeroed double words, with only index 26 set.
            entry.DeviceSpecificData = new uint[64];
            entry.DeviceSpecificData[26] = slotWord;
            return entry;
        }
    }
}
