/*
 * Serial bus controller subclass codes 0–9 without gaps, and 128 for Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCISerialBusSubClass
    {
        Firewire = 0,
        AccessBus = 1,
        SSA = 2,
        USB = 3,
        FiberChannel = 4,
        SMBus = 5,
        InfiniBand = 6,
        IPMI_SMIC = 7,
        SERCOS = 8,
        CANBus = 9,
        Other = 128,
    }
}
