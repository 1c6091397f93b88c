namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// Error a twin display device reports. OK is zero; every other value is a failure.
    /// </summary>
    public enum TwinErrorCode
    {
        OK = 0,
        UnexpectedConfiguration,
        NoSlaveDeviceFound,
        GetRangesFailed,
        VerifyRangesFailed,
        MmioMappingFailed,
        FrameAddressInvalid,
        RomMappingFailed,
        RomMismatch,
        FindAdapterFailed,
        InitializeFailed,
        SetModeFailed,
        AccessRangeFailed,
        ShareMemoryFailed,
        ChallengeFailed,
        ChallengeExpired,
        MemoryAllocationFailed,
        IOMappingFailed,
        InvalidParameters,
        InvalidState,
        OperationFailed,
        GPURegistryFailed,
    }
}
