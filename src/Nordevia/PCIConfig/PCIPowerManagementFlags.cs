/*
 * Power management capability flags; bits 0–2, 6 and 7 have no member, and D0 through D3Cold
 * occupy bits 11–15.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCIPowerManagementFlags
    {
        None = 0,
        EventClock = 8,
        NeedAuxPower = 16,
        DeviceSpecInit = 32,
        FullClock = 256,
        D1Support = 512,
        D2Support = 1024,
        D0 = 2048,
        D1 = 4096,
        D2 = 8192,
        D3Hot = 16384,
        D3Cold = 32768,
    }
}
