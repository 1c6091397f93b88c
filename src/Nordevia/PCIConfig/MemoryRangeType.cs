/*
 * Tells whether a range is in memory-address space (0) or I/O space (1).
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum MemoryRangeType
    {
        AddressRange = 0,
        IORange = 1,
    }
}
