/*
 * Wraps one validation rule as an editable row: a severity, an enabled flag, a fixed message and
 * category, and a sample ValidationResult that the setters keep in step. Both the Status and
 * IsEnabled setters update the sample and set HasUnsavedChanges on the owning options window. The
 * constructor runs both setters, so building a row already marks the window as changed. The
 * category is worked out once from a switch over the rule, and ValidStatuses feeds the severity
 * selector. The preview message always comes from the template and cannot be edited through this
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// One editable row in the validation options, holding a rule's severity and enabled flag plus
    /// a sample result previewing them.
    /// </summary>
    public class ValidationOptionItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Must be non-null before any setter runs, since the constructor's Status assignment
        /// already writes its HasUnsavedChanges.
        /// </summary>
        private readonly ValidationOptionsWindowViewModel _parent;
        private ValidationStatus _status;
        private bool _isEnabled;

        public ValidationOptionItemViewModel(ValidationOptionsWindowViewModel parent, ValidationRule rule, ValidationResultTemplate template)
        {
            _parent = parent;

            Rule = rule;

            // Rule has to be set first because DetermineCategory switches on it; called earlier,
            // it would categorise the enum's default value instead.
            RuleCategory = DetermineCategory();

            // The sample is made without a source and marked not ignorable so the preview always
            // shows the chosen severity.
            ResultDemo = template.CreateValidationResult(null);
            ResultDemo.IsIgnorable = false;

            // Fixed for the row's lifetime; both setters copy it into the sample whenever they
            // show the severity again.
            Message = template.Message;

            // Status is assigned before IsEnabled so that a disabled rule ends with the sample
            // reset to Ok with no message; the reverse order would leave the template severity
            // showing.
            Status = template.Status;
            // After this line the sample matches the template: its severity and message if
            // enabled, or Success with no message if not.
            IsEnabled = template.IsEnabled;
        }

        /// <summary>
        /// Built from every ValidationStatus value on each read, so new enum members appear in the
        /// selector automatically.
        /// </summary>
        public List<ValidationStatus> ValidStatuses =>
            Enum.GetValues(typeof(ValidationStatus)).OfType<ValidationStatus>().ToList();

        public ValidationRule Rule { get; }

        public string RuleCategory { get; }


        /// <summary>
        /// There is no equality check, so assigning the current value still raises notification and
        /// marks the window unsaved. For example, with Status set to Error, setting this to false
        /// shows Success with no message, and setting it to true again shows Error with the
        /// template message.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
                _parent.HasUnsavedChanges = true;

                // A disabled rule previews as Ok with no message, matching how it would appear
                // when not applied.
                if (_isEnabled)
                {
                    // Rebuilt from the current Status and Message rather than from a stored copy,
                    // so a severity chosen while the row was disabled is what reappears.
                    ResultDemo.Status = Status;
                    ResultDemo.Message = Message;
                }
                else
                {
                    ResultDemo.Status = ValidationStatus.Success;
                    ResultDemo.Message = null;
                }
            }
        }

        public string Message { get; }

        /// <summary>
        /// Changing the severity updates the sample even while the rule is disabled, which
        /// overrides the Ok preview until IsEnabled is set again.
        /// </summary>
        public ValidationStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
                // Reads back the field just assigned, so the sample and the selector always agree.
                ResultDemo.Status = Status;
                ResultDemo.Message = Message;
                // Marked unsaved on every assignment, including the constructor's initial one from
                // the template.
                _parent.HasUnsavedChanges = true;
            }
        }

        /// <summary>
        /// Created once in the constructor; only its Status and Message change afterwards, so the
        /// same instance is kept and bindings to it never need to be re-pointed.
        /// </summary>
        public ValidationResult ResultDemo { get; }

        /// <summary>
        /// Groups rules for display; any rule not listed here, including newly added ones, falls
        /// into "Other".
        /// </summary>
        private string DetermineCategory()
        {
            // Evaluated once from the constructor and stored in RuleCategory, so changing this
            // mapping affects only rows built afterwards.
            switch (Rule)
            {
                // Safe mode and missing driver share the "System" category though listed as
                // separate cases.
                case ValidationRule.SystemIsInSafeMode:
                    return "System";

                case ValidationRule.SystemDriverNotFound:
                    return "System";

                case ValidationRule.VideoWallAreaNotFound:
                    return "Video Wall";

                // All three comparison outcomes, including the case with no report to compare
                // against, share one category so that they are listed together.
                case ValidationRule.SnapshotComparisonHardwareChangesDetected:
                case ValidationRule.SnapshotComparisonNoHardwareChangesDetected:
                case ValidationRule.SnapshotComparisonNothingToCompareTo:
                    return "Snapshot Comparison";

                // Chassis rules whose names contain Psu are kept out of this list and go to the
                // separate "Chassis Psu" category below.
                case ValidationRule.ChassisHasUnprogrammedEEPROM:
                case ValidationRule.ChassisFoundFanWhereUnexpected:
                case ValidationRule.ChassisSBCTemperatureExceedsUserMax:
                case ValidationRule.ChassisSBCTemperatureExceedsFixedMax:
                case ValidationRule.ChassisFanSpeedExceedsUserMax:
                case ValidationRule.ChassisFanSpeedExceedsFixedMax:
                case ValidationRule.ChassisFanSpeedExceedsUserMin:
                case ValidationRule.ChassisFanSpeedExceedsFixedMin:
                case ValidationRule.ChassisVoltageExceedsUserMax:
                case ValidationRule.ChassisVoltageExceedsFixedMax:
                case ValidationRule.ChassisVoltageExceedsUserMin:
                case ValidationRule.ChassisVoltageExceedsFixedMin:
                    return "Chassis";

                case ValidationRule.ChassisPsuTemperatureExceedsUserMax:
                case ValidationRule.ChassisPsuTemperatureExceedsFixedMax:
                case ValidationRule.ChassisPsuVoltageExceedsUserMax:
                case ValidationRule.ChassisPsuVoltageExceedsFixedMax:
                case ValidationRule.ChassisPsuVoltageExceedsUserMin:
                case ValidationRule.ChassisPsuVoltageExceedsFixedMin:
                    return "Chassis Psu";

                // Output rules are split three ways: setup-level rules here, per-device rules
                // under "Output Device" and per-connection rules under "Output Screen".
                case ValidationRule.OutputOverviewSetupNotFound:
                case ValidationRule.OutputOverviewSetupLeavesOutputsUnused:
                case ValidationRule.OutputOverviewSetupNotEnoughOutputs:
                case ValidationRule.OutputOverviewMoreThanOneGenlockChain:
                    return "Output Overview";

                case ValidationRule.OutputDeviceDriverProblem:
                case ValidationRule.OutputDeviceHasNoScreens:
                case ValidationRule.OutputDeviceTemperatureExceedsUserMax:
                case ValidationRule.OutputDeviceTemperatureExceedsFixedMax:
                    return "Output Device";

                case ValidationRule.OutputNoConnection:
                case ValidationRule.OutputNoEdids:
                case ValidationRule.OutputSignalUnsupported:
                case ValidationRule.OutputTwinStatusNotOkay:
                case ValidationRule.OutputCannotDisplayAnHDCPInput:
                case ValidationRule.OutputHDCPStateMachineBadState:
                case ValidationRule.OutputNotUsingAnyLanes:
                case ValidationRule.OutputLaneReportingProblem:
                case ValidationRule.OutputConnectionHasNoDevices:
                case ValidationRule.OutputLinkTrainingTookLongTime:
                case ValidationRule.OutputConnectionNoTrainingAttempt:
                case ValidationRule.OutputLinkTrainingInProgress:
                case ValidationRule.OutputIssueReadingFromDisplay:
                case ValidationRule.OutputIssueWritingToDisplay:
                    return "Output Screen";
                
                // Input rules are likewise split into "Input Device", "Input Capture" and "Input
                // Channel" by these case lists, not by any naming pattern.
                case ValidationRule.InputDeviceDriverProblem:
                case ValidationRule.InputDeviceTemperatureExceedsUserMax:
                case ValidationRule.InputDeviceTemperatureExceedsFixedMax:
                case ValidationRule.InputDeviceNotEnoughInputs:
                case ValidationRule.InputDeviceTooManyInputs:
                    return "Input Device";

                case ValidationRule.InputCaptureSignalOutOfRange:
                case ValidationRule.InputCaptureNoSignal:
                case ValidationRule.InputHasSignalButNoHistory:
                case ValidationRule.InputNoSignalButPreviouslyDid:
                case ValidationRule.InputCouldNotDetermineIfHDCPSupported:
                case ValidationRule.InputCouldNotDetermineIfHDCPEnabled:
                case ValidationRule.InputFirmwareNotRunning:
                case ValidationRule.InputCouldNotDetermineIfFirmwareRunning:
                case ValidationRule.InputFirmwareNotLoaded:
                case ValidationRule.InputCouldNotFindAnyChannels:
                case ValidationRule.InputCouldNotReadEdid:
                case ValidationRule.InputCurrentSignalIsUnsupportedMode:
                    return "Input Capture";

                case ValidationRule.InputChannelCouldNotDetermineIfTimedOut:
                case ValidationRule.InputChannelTimedOut:
                case ValidationRule.InputChannelCouldNotDetermineIfRunning:
                    return "Input Channel";

                case ValidationRule.JALNOVIODeviceDriverProblem:
                case ValidationRule.JALNOVIODeviceHasNoEthernetConnections:
                case ValidationRule.JALNOVIODeviceCouldNotFindConfiguration:
                // Grouping follows these case lists rather than name prefixes, so this SXQ rule is
                // shown under "JALNOVIO Device".
                case ValidationRule.SXQDeviceCouldNotDetermineLoad:
                case ValidationRule.JALNOVIODeviceIdle:
                case ValidationRule.JALNOVIOCoreTemperatureExceedsUserMax:
                case ValidationRule.JALNOVIOCoreTemperatureExceedsFixedMax:
                    return "JALNOVIO Device";

                case ValidationRule.ProcessorHardwareTemperatureExceedsUserMax:
                case ValidationRule.ProcessorHardwareTemperatureExceedsFixedMax:
                    return "Processor";

                // Returned for any value not matched above, for example a rule cast from an
                // unlisted integer.
                default:
                    return "Other";
            }
        }
    }
}
