namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIDisplaySubClass
    {
        VGA = 0,
        SuperVGA = 1,
        XGA = 2,
        NonVGA3D = 2,
        Other = 128,
    }
}
