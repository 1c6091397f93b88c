using System;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// Status of one twin (linked) display device as the display driver records it in the
    /// registry: its PCI bus and device, and the error it reports (OK when healthy).
    /// </summary>
    [Serializable]
    public class TwinStatus
    {
        public uint PciBus { get; set; }

        public uint PciDevice { get; set; }

        public TwinErrorCode Error { get; set; }
    }
}
