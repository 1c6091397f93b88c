using System;
using System.Collections.Generic;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// The registry entry of a display device as its driver writes it. Property names are the
    /// registry value names that RegistryReaderUtilities reads; the collections are read from
    /// subkeys with one subkey per item.
    /// </summary>
    [Serializable]
    public class RegistryVideoDeviceModel
    {
        public RegistryVideoDeviceModel()
        {
        }

        public RegistryVideoDeviceModel(RegistryVideoDeviceModel other)
        {
            Location = other.Location;
            TwinStatus = other.TwinStatus;
            GenLockChains = other.GenLockChains;
            GenLockChainValue = other.GenLockChainValue;
            HeadsPerGpu = other.HeadsPerGpu;
            ScreenCount = other.ScreenCount;
        }

        /// <summary>
        /// PCI location of the device, set by the reader of the entry.
        /// </summary>
        public PCILocation Location { get; set; }

        /// <summary>
        /// Null unless the device is the control card of twinned devices.
        /// </summary>
        public IEnumerable<TwinStatus> TwinStatus { get; set; }

        public List<GenLockChainModel> GenLockChains { get; set; } = new List<GenLockChainModel>();

        public int GenLockChainValue { get; set; }

        public int HeadsPerGpu { get; set; }

        public int ScreenCount { get; set; }
    }

    /// <summary>
    /// One gen-lock chain of monitors; Index is its 1-based position in registry order.
    /// </summary>
    [Serializable]
    public class GenLockChainModel
    {
        public int Index { get; set; }

        public string[] Monitors { get; set; } = new string[0];
    }
}
