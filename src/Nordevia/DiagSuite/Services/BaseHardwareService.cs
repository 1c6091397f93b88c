using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.PCIConfig;
using Nordevia.RGBCounts;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using SDK.RGBEasy;

namespace Nordevia.DiagSuite.Services
{
    /// <summary>
    /// Builds the PCI device tree and the hardware tree of chassis and cards once, in Initialise,
    /// from GetDevices, and answers the other queries from the libraries it is given. Any library
    /// may be null (safe mode, or a snapshot taken without it); its answers are then empty.
    /// </summary>
    public abstract class BaseHardwareService : IHardwareService
    {
        private readonly ISystemService _systemService;
        private readonly IVideoWallService _videoWallService;
        private readonly IHardwareInformationService _hardwareInfoService;
        private PCIDeviceModel _deviceTree;
        private HardwareTreeModel _hardwareTree;
        protected bool _isDisposed;

        protected BaseHardwareService(ISystemService systemService,
            IVideoWallService videoWallService,
            IHardwareInformationService hardwareInfoService,
            ICardInspector cardInspector,
            IRgbCounters rgbCounters,
            List<IRgbInput> rgbInputs,
            IHardwareMonitor hardwareMonitor)
        {
            _systemService = systemService;
            _videoWallService = videoWallService;
            _hardwareInfoService = hardwareInfoService;
            CardInspector = cardInspector;
            RgbCounters = rgbCounters;
            RgbInputs = rgbInputs ?? new List<IRgbInput>();
            HardwareMonitor = hardwareMonitor;
        }

        ~BaseHardwareService()
        {
            Dispose(false);
        }

        public abstract ServiceMode ServiceMode { get; }

        public ICardInspector CardInspector { get; }

        public List<IRgbInput> RgbInputs { get; }

        public IHardwareMonitor HardwareMonitor { get; }

        public IRgbCounters RgbCounters { get; }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        public virtual void Register()
        {
        }

        public abstract List<PCIEntry> GetDevices();

        public PCIDeviceModel GetPCIDeviceTree()
        {
            return _deviceTree;
        }

        public HardwareTreeModel GetHardwareTree()
        {
            return _hardwareTree;
        }

        public bool GetHasCounter(int deviceIndex, string counterName)
        {
            return RgbCounters?.Devices.ElementAtOrDefault(deviceIndex)?.Counters.ContainsKey(counterName) ?? false;
        }

        public uint? GetCounterValue(int deviceIndex, string counterName)
        {
            ICounter counter = null;
            return RgbCounters?.Devices.ElementAtOrDefault(deviceIndex)?.Counters.TryGetValue(counterName, out counter) == true
                ? counter.Value
                : (uint?)null;
        }

        public Size GetActiveWallSize()
        {
            return CardInspector?.WallSize ?? Size.Empty;
        }

        /// <summary>
        /// A capture device's index in the RGB counters is its place among all capture devices in
        /// PCI order, so the inputs of the given devices are those with one of their indices.
        /// </summary>
        public List<CaptureCardInfo> GetCaptureCardInfoForDevices(List<PCIDeviceModel> devices)
        {
            var captureDevices = GetDevices().Where(entry => HardwareUtilities.IsCaptureCard(_hardwareInfoService, entry)).ToList();
            var deviceIndices = GetEntries(devices, HardwareUtilities.IsCaptureCard)
                .Select(entry => captureDevices.FindIndex(other => other.Location.Equals(entry.Location)))
                .ToList();

            return CardInspector?.CaptureCards.Where(info => deviceIndices.Contains(info.DeviceIndex)).ToList() ?? new List<CaptureCardInfo>();
        }

        public List<DisplayPortData> GetDisplayPortDataForDevices(List<PCIDeviceModel> devices)
        {
            return GetMonitorIndices(devices).Select(index => CardInspector.DisplayPorts.ElementAtOrDefault(index)).ToList();
        }

        /// <summary>
        /// One entry per output of the devices, in the order of GetDisplayPortDataForDevices; an
        /// output without a screen of its boot order gets null.
        /// </summary>
        public List<VideoWallScreenModel> GetScreensForDevices(List<PCIDeviceModel> devices)
        {
            var screens = _videoWallService.GetScreens();
            return GetMonitorIndices(devices).Select(index => screens?.FirstOrDefault(screen => screen.BootOrder == index)).ToList();
        }

        /// <summary>
        /// JALNOVIO cards are listed in the order of their buses in PCI order; the card is the one
        /// on the bus of the devices' first JALNOVIO device.
        /// </summary>
        public JALNOVIOCardInfo GetJalnovioCardInfoForDevice(List<PCIDeviceModel> devices)
        {
            var buses = GetDevices().Where(entry => HardwareUtilities.IsJALNOVIOCard(_hardwareInfoService, entry)).Select(entry => entry.Bus).Distinct().ToList();
            var bus = GetEntries(devices, HardwareUtilities.IsJALNOVIOCard).Select(entry => (uint?)entry.Bus).FirstOrDefault();

            return bus != null ? CardInspector?.JALNOVIOCards.ElementAtOrDefault(buses.IndexOf(bus.Value)) : null;
        }

        public ProxyRgbInput GetRgbCaptureForInput(int index)
        {
            var input = RgbInputs?.ElementAtOrDefault(index);
            return input != null ? new ProxyRgbInput(input) : null;
        }

        public SupportedPlatform GetPlatform()
        {
            return HardwareMonitor?.Platform ?? SupportedPlatform.None;
        }

        public List<ProxyHardwareMonitorCPU> GetHardwareMonitorCPUs()
        {
            return HardwareMonitor?.CPUs.Select(cpu => new ProxyHardwareMonitorCPU(cpu)).ToList() ?? new List<ProxyHardwareMonitorCPU>();
        }

        public ProxyHardwareMonitorGPU GetHardwareMonitorGPU(List<HardwareMonitorPCILocation> deviceLocations)
        {
            var gpu = HardwareMonitor?.GPUs.FirstOrDefault(other => deviceLocations.Contains(other.GetLocation()));
            return gpu != null ? new ProxyHardwareMonitorGPU(gpu) : null;
        }

        public ProxyHardwareMonitorJALNOVIO GetHardwareMonitorJALNOVIO(List<HardwareMonitorPCILocation> deviceLocations)
        {
            var jalnovio = HardwareMonitor?.JALNOVIO.FirstOrDefault(other => deviceLocations.Contains(other.GetLocation()));
            return jalnovio != null ? new ProxyHardwareMonitorJALNOVIO(jalnovio) : null;
        }

        public ProxyHardwareMonitorVision GetHardwareMonitorVision(List<HardwareMonitorPCILocation> deviceLocations)
        {
            var vision = HardwareMonitor?.Vision.FirstOrDefault(other => deviceLocations.Contains(other.GetLocation()));
            return vision != null ? new ProxyHardwareMonitorVision(vision) : null;
        }

        public ProxyHardwareMonitorChassis GetHardwareMonitorChassis(int index)
        {
            var chassis = HardwareMonitor?.Chassis.ElementAtOrDefault(index);
            return chassis != null ? new ProxyHardwareMonitorChassis(chassis) : null;
        }

        public TimeSpan GetRefreshRate(ChassisParameter parameter)
        {
            return HardwareMonitor?.Settings.GetRefreshRate(parameter) ?? TimeSpan.Zero;
        }

        public TimeSpan GetRefreshRate(CpuParameter parameter)
        {
            return HardwareMonitor?.Settings.GetRefreshRate(parameter) ?? TimeSpan.Zero;
        }

        public TimeSpan GetRefreshRate(GpuParameter parameter)
        {
            return HardwareMonitor?.Settings.GetRefreshRate(parameter) ?? TimeSpan.Zero;
        }

        public TimeSpan GetRefreshRate(VisionParameter parameter)
        {
            return HardwareMonitor?.Settings.GetRefreshRate(parameter) ?? TimeSpan.Zero;
        }

        public TimeSpan GetRefreshRate(JalnovioParameter parameter)
        {
            return HardwareMonitor?.Settings.GetRefreshRate(parameter) ?? TimeSpan.Zero;
        }

        public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue)
        {
            HardwareMonitor?.Settings.SetRefreshRate(parameter, newValue);
        }

        public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue)
        {
            HardwareMonitor?.Settings.SetRefreshRate(parameter, newValue);
        }

        public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue)
        {
            HardwareMonitor?.Settings.SetRefreshRate(parameter, newValue);
        }

        public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue)
        {
            HardwareMonitor?.Settings.SetRefreshRate(parameter, newValue);
        }

        public void SetRefreshRate(JalnovioParameter parameter, TimeSpan newValue)
        {
            HardwareMonitor?.Settings.SetRefreshRate(parameter, newValue);
        }

        /// <summary>
        /// A snapshot's card inspector has no settings, so its query rates read as 0 and cannot
        /// be set.
        /// </summary>
        public int GetInputQueryRate()
        {
            return CardInspector?.Settings?.InputCardRefreshRate ?? 0;
        }

        public int GetOutputQueryRate()
        {
            return CardInspector?.Settings?.OutputCardRefreshRate ?? 0;
        }

        public int GetJALNOVIOQueryRate()
        {
            return CardInspector?.Settings?.JALNOVIOCardRefreshRate ?? 0;
        }

        public void SetInputQueryRate(int newValue)
        {
            var settings = CardInspector?.Settings;
            if (settings != null)
            {
                settings.InputCardRefreshRate = newValue;
            }
        }

        public void SetOutputQueryRate(int newValue)
        {
            var settings = CardInspector?.Settings;
            if (settings != null)
            {
                settings.OutputCardRefreshRate = newValue;
            }
        }

        public void SetJalnovioQueryRate(int newValue)
        {
            var settings = CardInspector?.Settings;
            if (settings != null)
            {
                settings.JALNOVIOCardRefreshRate = newValue;
            }
        }

        /// <summary>
        /// Builds the device tree and the hardware tree. The derived constructor calls it once the
        /// list that GetDevices returns is in place.
        /// </summary>
        protected void Initialise()
        {
            _deviceTree = CreateDeviceTree(GetDevices());
            _hardwareTree = CreateHardwareTree(_deviceTree);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || _isDisposed)
            {
                return;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// The root has no entry and stands for the host: its children are the devices on buses
        /// that no bridge leads to, and each bridge's children are the devices on its secondary bus.
        /// </summary>
        private static PCIDeviceModel CreateDeviceTree(List<PCIEntry> devices)
        {
            var root = new PCIDeviceModel();
            var bridgedBuses = devices.Select(GetSecondaryBus).Where(bus => bus != null).ToList();
            root.Children = devices.Where(entry => !bridgedBuses.Contains(entry.Bus))
                .Select(entry => CreateDeviceNode(root, entry, devices))
                .ToList();
            return root;
        }

        private static PCIDeviceModel CreateDeviceNode(PCIDeviceModel parent, PCIEntry entry, List<PCIEntry> devices)
        {
            var device = new PCIDeviceModel { Parent = parent, Entry = entry };
            var secondaryBus = GetSecondaryBus(entry);
            device.Children = devices.Where(child => child.Bus == secondaryBus)
                .Select(child => CreateDeviceNode(device, child, devices))
                .ToList();
            return device;
        }

        /// <summary>
        /// The bus a bridge leads to, or null for a device. A secondary bus is numbered above the
        /// bridge's own bus; a bridge not yet given one (0) leads nowhere.
        /// </summary>
        private static uint? GetSecondaryBus(PCIEntry entry)
        {
            var bus = (entry as PCIBridgeEntry)?.SecondaryBus ?? (entry as PCICardbusEntry)?.CardbusBus;
            return bus > entry.Bus ? bus : null;
        }

        /// <summary>
        /// A chassis is a device that the hardware information knows as a backplane; chassis are
        /// numbered from 1 in tree order, so a chassis comes before those linked from its slots.
        /// Each child of a chassis is a slot, and the devices below it are the slot's card.
        /// </summary>
        private HardwareTreeModel CreateHardwareTree(PCIDeviceModel deviceTree)
        {
            var hardwareTree = new HardwareTreeModel();

            foreach (var device in deviceTree.Flatten())
            {
                if (HardwareUtilities.IsChassis(_hardwareInfoService, device, out BackplaneInformationModel backplaneInfo))
                {
                    hardwareTree.Chassis.Add(new ChassisModel(this, device, hardwareTree.Chassis.Count + 1, backplaneInfo));
                }
            }

            foreach (var chassis in hardwareTree.Chassis)
            {
                foreach (var slotDevice in chassis.Device.Children)
                {
                    var slot = HardwareUtilities.GetDeviceSlotNumber(chassis, slotDevice);
                    if (slot != null && slotDevice.Children.Any())
                    {
                        chassis.Cards.Add(CreateCard(hardwareTree, chassis, slot.Value, slotDevice.Children));
                    }
                }
            }

            return hardwareTree;
        }

        /// <summary>
        /// A card that leads to another chassis is a link; otherwise its kind is that of the first
        /// kind any of its devices has, looked up in the hardware information by those devices' ids.
        /// </summary>
        private CardModel CreateCard(HardwareTreeModel hardwareTree, ChassisModel chassis, int slot, List<PCIDeviceModel> devices)
        {
            var cardDevices = devices.SelectMany(device => device.Flatten()).ToList();
            var linkedChassis = hardwareTree.Chassis.FirstOrDefault(other => cardDevices.Any(device => ReferenceEquals(device, other.Device)));
            if (linkedChassis != null)
            {
                return new LinkCardModel(_systemService, chassis, slot, devices, linkedChassis);
            }

            var captureDevices = GetEntries(devices, HardwareUtilities.IsCaptureCard).ToList();
            if (captureDevices.Any())
            {
                var info = _hardwareInfoService.GetCaptureCardByDeviceIds(captureDevices.Select(entry => (int)entry.DeviceId).ToList());
                return new CaptureCardModel(this, _systemService, chassis, slot, devices, info);
            }

            var displayDevices = GetEntries(devices, HardwareUtilities.IsDisplayCard).ToList();
            if (displayDevices.Any())
            {
                var info = _hardwareInfoService.GetDisplayCardByDeviceIds(displayDevices.Select(entry => (int)entry.DeviceId).ToList());
                return new DisplayCardModel(this, _systemService, chassis, slot, devices, info);
            }

            var jalnovioDevices = GetEntries(devices, HardwareUtilities.IsJALNOVIOCard).ToList();
            if (jalnovioDevices.Any())
            {
                var info = _hardwareInfoService.GetJALNOVIOCardBySubsystemDeviceIds(jalnovioDevices.Select(entry => (int)((PCINonBridgeEntry)entry).SubsystemDeviceId).ToList());
                return new JALNOVIOCardModel(this, _systemService, chassis, slot, devices, info);
            }

            return new OtherCardModel(_systemService, chassis, slot, devices);
        }

        private IEnumerable<PCIEntry> GetEntries(List<PCIDeviceModel> devices, Func<IHardwareInformationService, PCIEntry, bool> isKind)
        {
            return devices.SelectMany(device => device.Flatten())
                .Select(device => device.Entry)
                .Where(entry => isKind(_hardwareInfoService, entry));
        }

        /// <summary>
        /// The card inspector's monitor indices of the devices' display outputs, in order. A
        /// mapping's PCI handle holds bus, device and function as the GPU card handle does.
        /// </summary>
        private IEnumerable<int> GetMonitorIndices(List<PCIDeviceModel> devices)
        {
            var handles = GetEntries(devices, HardwareUtilities.IsDisplayCard)
                .Select(entry => (entry.Bus << 8) | (entry.Device << 3) | entry.Function)
                .ToList();

            return (CardInspector?.MonitorMappings ?? new List<MonitorMapping>())
                .Where(mapping => handles.Contains(mapping.PciHandle & 0xFFFF))
                .OrderBy(mapping => mapping.Index)
                .Select(mapping => (int)mapping.Index);
        }
    }
}
