/*
 * Network controller subclass codes 0–6 in sequence, plus 128 for Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCINetworkSubClass
    {
        Ethernet = 0,
        TokenRing = 1,
        FDDI = 2,
        ATM = 3,
        ISDN = 4,
        WorldFip = 5,
        PICMG = 6,
        Other = 128,
    }
}
