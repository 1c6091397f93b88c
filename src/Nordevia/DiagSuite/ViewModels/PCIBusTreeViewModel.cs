using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// The PCI device tree of the hardware service, read once, with each device's driver.
    /// </summary>
    public class PCIBusTreeViewModel : BaseViewModel
    {
        public PCIBusTreeViewModel(ISystemService systemService, IHardwareService hardwareService,
            IHardwareInformationService hardwareInformationService)
        {
            Devices = new List<IPCIDeviceViewModel> { new PCIDeviceViewModel(systemService, hardwareService.GetPCIDeviceTree()) };
        }

        /// <summary>
        /// The roots of the tree; a root without an entry stands for the bus itself.
        /// </summary>
        public List<IPCIDeviceViewModel> Devices { get; }
    }

    public class PCIDeviceViewModel : IPCIDeviceViewModel
    {
        public PCIDeviceViewModel(ISystemService systemService, PCIDeviceModel device)
        {
            Entry = device.Entry;
            Driver = Entry != null ? systemService.GetDriverForDevice(Entry) : null;
            Children = device.Children.Select(child => (IPCIDeviceViewModel)new PCIDeviceViewModel(systemService, child)).ToList();
        }

        /// <summary>
        /// Bus, device and function in hex as the system shows them, then vendor and device name,
        /// for example "03:00.1 Vendor Device".
        /// </summary>
        public string Name => Entry == null ? "PCI Bus" : $"{Entry.Bus:X2}:{Entry.Device:X2}.{Entry.Function} {Entry.VendorName} {Entry.DeviceName}";

        public PCIEntry Entry { get; }

        public ManagementSignedDriverModel Driver { get; }

        public List<IPCIDeviceViewModel> Children { get; }
    }
}
