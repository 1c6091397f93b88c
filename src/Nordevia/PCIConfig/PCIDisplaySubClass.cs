namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIDisplaySubClass
    {
        VGA = 0,
        // Super VGA controllers are VGA-compatible and report subclass 0.
        SuperVGA = 0,
        XGA = 1,
        NonVGA3D = 2,
        Other = 128,
    }
}
