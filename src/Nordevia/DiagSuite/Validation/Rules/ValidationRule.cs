using System;

namespace Nordevia.DiagSuite.Validation.Rules
{
    /// <summary>
    /// Enumerates available validation rules.
    /// </summary>
    [Serializable]
    public enum ValidationRule
    {
        /// <summary>
        /// This rule always returns <see cref="ValidationStatus.Success"/>.
        /// </summary>
        AlwaysSuccessful,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when the required Windows driver is not found.
        /// </summary>
        SystemDriverNotFound,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when the host PC is running in safe mode.
        /// </summary>
        SystemIsInSafeMode,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when the HardwareArea for the selected Videowall is not found.
        /// </summary>
        VideoWallAreaNotFound,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the system hardware has changed since the previous snapshot.
        /// </summary>
        SnapshotComparisonHardwareChangesDetected,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Success"/> when the system hardware has not changed since the previous snapshot.
        /// </summary>
        SnapshotComparisonNoHardwareChangesDetected,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when there is no previous snapshot for the system hardware.
        /// </summary>
        SnapshotComparisonNothingToCompareTo,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the PSU has an EEPROM that is unprogrammed.
        /// </summary>
        ChassisHasUnprogrammedEEPROM,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a fan is present and not expected.
        /// </summary>
        ChassisFoundFanWhereUnexpected,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the SBC's temperature exceeds the user preference defined maximum.
        /// </summary>
        ChassisSBCTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the SBC's temperature exceeds the fixed defined maximum.
        /// </summary>
        ChassisSBCTemperatureExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a fan's speed exceeds the user preference defined maximum.
        /// </summary>
        ChassisFanSpeedExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a fan's speed exceeds the fixed defined maximum.
        /// </summary>
        ChassisFanSpeedExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a fan's speed is below the user preference defined minimum.
        /// </summary>
        ChassisFanSpeedExceedsUserMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a fan's speed is below the fixed defined minimum.
        /// </summary>
        ChassisFanSpeedExceedsFixedMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a voltage exceeds the user preference defined maximum.
        /// </summary>
        ChassisVoltageExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a voltage exceeds the fixed defined maximum.
        /// </summary>
        ChassisVoltageExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a voltage is below the user preference defined minimum.
        /// </summary>
        ChassisVoltageExceedsUserMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a voltage is below the fixed defined minimum.
        /// </summary>
        ChassisVoltageExceedsFixedMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the PSU temperature exceeds the user preference defined maximum.
        /// </summary>
        ChassisPsuTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the PSU temperature exceeds the fixed defined maximum.
        /// </summary>
        ChassisPsuTemperatureExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when PSU voltage exceeds the user preference defined maximum.
        /// </summary>
        ChassisPsuVoltageExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when PSU voltage exceeds the fixed defined maximum.
        /// </summary>
        ChassisPsuVoltageExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when PSU voltage falls below the user preference defined minimum.
        /// </summary>
        ChassisPsuVoltageExceedsUserMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when PSU voltage falls below the fixed defined minimum.
        /// </summary>
        ChassisPsuVoltageExceedsFixedMin,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the Output Overview section is expected but not found.
        /// </summary>
        OutputOverviewSetupNotFound,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the Output Overview section suggests there are not enough displays to utilise all available output connectors.
        /// </summary>
        OutputOverviewSetupLeavesOutputsUnused,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when the Output Overview section suggests there are not enough outputs to populate all screens on an output device.
        /// </summary>
        OutputOverviewSetupNotEnoughOutputs,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the Output Overview section has unusual genlock settings.
        /// </summary>
        OutputOverviewMoreThanOneGenlockChain,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) has driver problems.
        /// </summary>
        OutputDeviceDriverProblem,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when a screen is expected but not found on an output device (video server).
        /// </summary>
        OutputDeviceHasNoScreens,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) temperature exceeds the user preference defined maximum.
        /// </summary>
        OutputDeviceTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) temperature exceeds the fixed defined maximum.
        /// </summary>
        OutputDeviceTemperatureExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when there is no physical connection on a port.
        /// </summary>
        OutputNoConnection,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when there is no EDID data on a port.
        /// </summary>
        OutputNoEdids,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a signal is present at the output and outside of the device's, or connected display's requirements or recommendations.
        /// </summary>
        OutputSignalUnsupported,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) suspects there is a cabling issue between two servers.
        /// </summary>
        OutputTwinStatusNotOkay,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the input signal is HDCP and the output device (video server) is not HDCP capable.
        /// </summary>
        OutputCannotDisplayAnHDCPInput,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) has entered an unexpected HDCP state.
        /// </summary>
        OutputHDCPStateMachineBadState,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the port is connected to a cable,
        /// but the display is not running as it should when the port is not setup correctly to support the lanes.
        /// </summary>
        OutputNotUsingAnyLanes,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the output device (video server) reports an error against a particular lane.
        /// </summary>
        OutputLaneReportingProblem,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when you have a port connected to a screen, but we have not managed to train a signal.
        /// </summary>
        OutputConnectionHasNoDevices,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when link training takes an unusually long time.
        /// </summary>
        OutputLinkTrainingTookLongTime,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when there has been no training attempt against an expected connected device.
        /// </summary>
        OutputConnectionNoTrainingAttempt,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when link training is still in progress against an expected connected device.
        /// </summary>
        OutputLinkTrainingInProgress,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when previous read attempts against the device have been unsuccessful.
        /// </summary>
        OutputIssueReadingFromDisplay,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when previous write attempts against the device have been unsuccessful.
        /// </summary>
        OutputIssueWritingToDisplay,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the input device (video server) has driver problems.
        /// </summary>
        InputDeviceDriverProblem,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the input device (video server) temperature exceeds the user preference defined maximum.
        /// </summary>
        InputDeviceTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the input device (video server) temperature exceeds the fixed defined maximum.
        /// </summary>
        InputDeviceTemperatureExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when not enough ports are physically connected.
        /// </summary>
        InputDeviceNotEnoughInputs,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when physically connected ports exceeds the capacity in the setup.
        /// </summary>
        InputDeviceTooManyInputs,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a signal is present at the input and outside of the device's, or connected display's requirements or recommendations.
        /// </summary>
        InputCaptureSignalOutOfRange,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when no signal is currently detected at the input.
        /// </summary>
        InputCaptureNoSignal,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when no signal is currently present at the input, but there has been signal at some point after the last capture kick off.
        /// </summary>
        InputHasSignalButNoHistory,

        /// <summary>
        ///  This rule returns <see cref="ValidationStatus.Warning"/> when signal is the above scenario is lost.
        /// </summary>
        InputNoSignalButPreviouslyDid,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if the capture device support HDCP.
        /// </summary>
        InputCouldNotDetermineIfHDCPSupported,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if the capture device can accept HDCP content.
        /// </summary>
        InputCouldNotDetermineIfHDCPEnabled,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that the video server's firmware is not running.
        /// </summary>
        InputFirmwareNotRunning,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if the video server's firmware is running.
        /// </summary>
        InputCouldNotDetermineIfFirmwareRunning,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if the video server's firmware is loaded.
        /// </summary>
        InputFirmwareNotLoaded,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to return details of any capture channels, despite inputs being connected.
        /// </summary>
        InputCouldNotFindAnyChannels,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to read the physical Extended Display Identification Data (EDID) from a given input.
        /// </summary>
        InputCouldNotReadEdid,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the HDMI input is supposed to be supporting a 4K UHD signal, but does not.
        /// </summary>
        InputCurrentSignalIsUnsupportedMode,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if a given capture channel on an input has timed out.
        /// </summary>
        InputChannelCouldNotDetermineIfTimedOut,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when a given capture channel on an input has timed out.
        /// </summary>
        InputChannelTimedOut,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine if a given capture channel on an input is actually running.
        /// </summary>
        InputChannelCouldNotDetermineIfRunning,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Error"/> when the JALNOVIO (video server) has driver problems.
        /// </summary>
        JALNOVIODeviceDriverProblem,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the JALNOVIO (video server) reports that it is not connected to an Ethernet switch or PC.
        /// </summary>
        JALNOVIODeviceHasNoEthernetConnections,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine the technical configuration of the JALNOVIO.
        /// </summary>
        JALNOVIODeviceCouldNotFindConfiguration,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the device driver reports that it is unable to determine how much load there is on a given JALNOVIO.
        /// </summary>
        SXQDeviceCouldNotDetermineLoad,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when are no manufacturer defined limits on the load (usage) of an JALNOVIO.
        /// </summary>
        JALNOVIODeviceIdle,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the JALNOVIO's temperature exceeds the user preference defined maximum.
        /// </summary>
        JALNOVIOCoreTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the JALNOVIO's temperature exceeds the fixed defined maximum.
        /// </summary>
        JALNOVIOCoreTemperatureExceedsFixedMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the processor responsible for executing all of the tasks associated with the application is too hot.
        /// </summary>
        ProcessorHardwareTemperatureExceedsUserMax,

        /// <summary>
        /// This rule returns <see cref="ValidationStatus.Warning"/> when the processor responsible for executing all of the tasks associated with the application is dangerously hot.
        /// </summary>
        ProcessorHardwareTemperatureExceedsFixedMax,
    };
}
