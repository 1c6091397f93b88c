/*
 * Single-bit flags for bridge bus control settings; values 2 and 16 have no named member.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCIBusControlRegister
    {
        None = 0,
        ParityResponse = 1,
        ISA = 4,
        VGA = 8,
        MasterAbort = 32,
        BusReset = 64,
        FastBusToBus = 128,
    }
}
