/*
 * Communication controller subclass codes 0–5, with 128 for anything outside them.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCICommunicationSubClass
    {
        Serial = 0,
        Parallel = 1,
        MultiPortSerial = 2,
        Modem = 3,
        IEEE488 = 4,
        SmartCard = 5,
        Other = 128,
    }
}
