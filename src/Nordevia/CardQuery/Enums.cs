namespace Nordevia.CardQuery
{
	/// <summary>
	/// State of a capture card's firmware, as its watermark reports it. Only Ready counts as healthy.
	/// </summary>
	public enum FirmwareState
	{
		Uninitialized,
		Reset,
		NewLoad,
		Loaded,
		PciTargetFailure,
		MemoryFailure,
		Flashing,
		FlashRead,
		FlashWrite,
		FlashReadFinished,
		FlashWriteFinished,
		FlashOnly,
		ResourceFailure,
		RegistryPathWrong,
		FileNotFound,
		Invalid,
		InvalidOem,
		TestPci,
		TestMemory,
		LocatingFirmware,
		UploadingFirmware,
		WaitingForHandshake,
		Ready,
	}

	/// <summary>
	/// Result of the last HDCP authentication on a DisplayPort output.
	/// </summary>
	public enum HDCPAuthResultCode
	{
		NoStatus,
		Okay,
		Pending,
		Reserved,
		DisplayIncapable,
		NoDownstreamDevicesAttached,
		DdcReadTimeoutFailure,
		DdcReadHdcpTimeout,
		DdcReadRepeaterReadyTimeout,
		DdcReadReadyTO,
		TimeoutFailure,
		TimedOut,
		ReadComTimedOut,
		WriteComTimedOut,
		DdcWriteFailed,
		DdcRequestWriteFail,
		DdcReadFailed,
		DdcReadHdcpFailed,
		DdcIoParameterError,
		DdcIoGeneralError,
		DdcIoIrqError,
		InfoRequested,
		AuthenticationAlreadyDone,
		AuthenticationFailed,
		DdcNoHdcpCap,
		ValidationInvalid,
		BadHdcpReceiverCert,
		AuthenticationFailed_2,
		AuthenticationFailedV2,
		NotReady,
		FailedCheckBstatus,
		DevexceedReceivers,
		CascadingExceeded,
		CipherSyncLost,
		ReauthenticationRequested,
		MaximumAttemptsExceeded,
	}

	/// <summary>
	/// Kind of device on a DisplayPort downstream port (DPCD DOWNSTREAM_PORT type).
	/// </summary>
	public enum DisplayPortNativeSinkType
	{
		DisplayPort,
		AnalogVGA,
		DVI,
		HDMI,
		OtherNoEDID,
		DisplayPortPlusPlus,
		Wireless,
	}

	/// <summary>
	/// EDID display type (feature support bits 4-3): colour type for analog inputs, colour encoding
	/// for digital ones.
	/// </summary>
	public enum EDIDDisplayType
	{
		MonochromeOrRGB444,
		RGBColorOrRGB444YCrCb444,
		NonRGBColorOrRGB444YCrCb422,
		UndefinedOrRGB444YCrCb444YCrCb422,
	}

	/// <summary>
	/// Where in the EDID a standard timing was found.
	/// </summary>
	public enum EDIDStandardTimingSource
	{
		EstablishedTimings,
		StandardTimings,
		DetailedTimingDescriptor,
	}
}
