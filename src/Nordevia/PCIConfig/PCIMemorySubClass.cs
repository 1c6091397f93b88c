/*
 * Memory controller subclass: RAM is 0, flash 1, Other 128.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIMemorySubClass
    {
        RAM = 0,
        FlashMemory = 1,
        Other = 128,
    }
}
