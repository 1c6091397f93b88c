/*
 * Multimedia subclass codes; value 3 is named UnknownValue3, and 128 is Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIMultimediaSubClass
    {
        Video = 0,
        Audio = 1,
        Telephony = 2,
        UnknownValue3 = 3,
        Other = 128,
    }
}
