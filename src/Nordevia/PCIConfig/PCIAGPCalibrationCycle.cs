/*
 * Named calibration periods use codes 0–3, and 7 means none is needed.
 */
namespace Nordevia.PCIConfig
{
    [System.Serializable]
    public enum PCIAGPCalibrationCycle
    {
        Cycle4MS = 0,
        Cycle16MS = 1,
        Cycle64MS = 2,
        Cycle256MS = 3,
        NotNeeded = 7,
    }
}
