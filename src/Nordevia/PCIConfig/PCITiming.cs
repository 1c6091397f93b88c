/*
 * Timing grades 0–2 run from fast to slow; 3 marks Unknown.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCITiming
    {
        Fast = 0,
        Medium = 1,
        Slow = 2,
        Unknown = 3,
    }
}
