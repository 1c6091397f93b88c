/*
 * Top-level device class codes 0 to 12 without gaps; most classes, such as Disk or Bridge, have a
 * matching subclass enum alongside.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIClass
    {
        Reserved = 0,
        Disk = 1,
        Network = 2,
        Display = 3,
        Multimedia = 4,
        Memory = 5,
        Bridge = 6,
        Communication = 7,
        SystemPeripheral = 8,
        Input = 9,
        DockingStation = 10,
        CPU = 11,
        SerialBus = 12,
    }
}
