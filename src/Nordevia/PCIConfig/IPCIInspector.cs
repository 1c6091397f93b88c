/*
 * Declares how to set up an inspector, list its PCIEntry devices and fetch one entry by bus,
 * device and function.
 */
using System.Collections.Generic;

namespace Nordevia.PCIConfig
{
    public interface IPCIInspector
    {
        bool IsInitialised { get; set; }
        DeviceDatabase.VendorConfiguration NameDatabase { get; set; }
        IEnumerable<PCIEntry> Devices { get; }

        void Initialise();
        PCIEntry GetEntry(uint bus, uint device, uint func);
    }
}
