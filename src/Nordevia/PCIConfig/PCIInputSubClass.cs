/*
 * Input device subclass codes 0–4, with 128 for Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIInputSubClass
    {
        Keyboard = 0,
        Digitizer = 1,
        Mouse = 2,
        Scanner = 3,
        GamePort = 4,
        Other = 128,
    }
}
