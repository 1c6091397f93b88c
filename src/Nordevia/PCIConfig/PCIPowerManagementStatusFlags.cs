/*
 * Power state status flags; DynamicClock and DynamicReport share value 16, so a stored value
 * cannot tell them apart.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCIPowerManagementStatusFlags
    {
        None = 0,
        DynamicClock = 16,
        DynamicReport = 16,
        B2 = 32,
        B3 = 64,
        BusPowerControl = 128,
        UnknownBit9 = 256,
        Enabled = 512,
        Active = 65536,
    }
}
