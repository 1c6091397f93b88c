/*
 * Storage controller subclass codes 0–7 in sequence, plus 128 for Other.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIDiskSubClass
    {
        SCSI = 0,
        IDE = 1,
        Floppy = 2,
        IPI = 3,
        RAID = 4,
        ATA = 5,
        SATA = 6,
        SAS = 7,
        Other = 128,
    }
}
