/*
 * Single-bit command register flags covering bits 0 through 10 in order, so values combine with OR
 * and None means every bit is clear.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCICommandRegister
    {
        None = 0,
        IOSpace = 1,
        MemorySpace = 2,
        BusMaster = 4,
        SpecialCycles = 8,
        Invalidate = 16,
        VGASnoop = 32,
        ParityError = 64,
        WaitCycle = 128,
        SErrEnabled = 256,
        FastTransactions = 512,
        InterruptDisabled = 1024,
    }
}
