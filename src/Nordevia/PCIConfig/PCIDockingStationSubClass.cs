/*
 * Docking station subclass: only Generic (0) and Other (128) exist.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIDockingStationSubClass
    {
        Generic = 0,
        Other = 128,
    }
}
