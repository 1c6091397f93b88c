/*
 * Flag set of AGP transfer speeds; each member is one bit, so several can combine.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCIAGPSpeed
    {
        None = 0,
        DefaultSpeed = 1,
        X1 = 2,
        X2 = 4,
        X4 = 8,
        X8 = 16,
    }
}
