/*
 * Names the PCI subclass codes for system peripheral devices.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCISystemPeripheralSubClass
    {
        PIC = 0,
        DMAC = 1,
        Timer = 2,
        RTC = 3,
        HotPlug = 4,
        /// <summary>
        /// 128 equals 0x80, the PCI "other" subclass code.
        /// </summary>
        Other = 128,
    }
}
