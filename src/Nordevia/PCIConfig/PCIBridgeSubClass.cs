/*
 * Subclass codes for bridge devices, numbered 0 to 10 without gaps, with 128 for any bridge type
 * outside that list.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIBridgeSubClass
    {
        CPUToPCI = 0,
        PCIToISA = 1,
        PCIToEISA = 2,
        PCIToMCA = 3,
        PCIToPCI = 4,
        PCIToPCMCIA = 5,
        PCIToNuBus = 6,
        PCIToCardBus = 7,
        RACEwayBridge = 8,
        PCIToPCISemiTransparent = 9,
        InfiniBrandToPCI = 10,
        Other = 128,
    }
}
