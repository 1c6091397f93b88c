/*
 * Two-way choice of device complexity: Bridge is 0, Simple is 1.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIXDeviceComplexity
    {
        Bridge = 0,
        Simple = 1,
    }
}
