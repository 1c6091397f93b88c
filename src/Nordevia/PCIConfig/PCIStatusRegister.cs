/*
 * Status register flags, one bit each; bits 0–2, 9 and 10 have no member, so a value holding them
 * formats as a plain number.
 */
using System;

namespace Nordevia.PCIConfig
{
    [System.Serializable]
    [Flags]
    public enum PCIStatusRegister
    {
        None = 0,
        InterruptStatus = 8,
        HasCapabilitiesList = 16,
        Is66MegaHertz = 32,
        UserDefinableFeatures = 64,
        FastTransactions = 128,
        MasterPartityError = 256,
        SignaledTargetAbort = 2048,
        ReceivedTargetAbort = 4096,
        ReceivedMasterAbort = 8192,
        SignaledSErr = 16384,
        DetectedParityError = 32768,
    }
}
