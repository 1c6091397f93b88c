/*
 * Processor subclass codes: 0–3, then steps of 16 up to 64, and 128 for Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCICPUSubClass
    {
        I386 = 0,
        I486 = 1,
        Pentium = 2,
        P6 = 3,
        Alpha = 16,
        PowerPC = 32,
        MIPS = 48,
        Coprocessor = 64,
        Other = 128,
    }
}
