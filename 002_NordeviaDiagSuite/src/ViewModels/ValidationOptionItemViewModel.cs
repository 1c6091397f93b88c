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
        private readonly ValidationOptionsWindowViewModel _parent;
        private ValidationStatus _status;
        private bool _isEnabled;

        public ValidationOptionItemViewModel(ValidationOptionsWindowViewModel parent, ValidationRule rule, ValidationResultTemplate template)
        {
            _parent = parent;

            Rule = rule;

            RuleCategory = DetermineCategory();

            // The sample is made without a source and marked not ignorable so the preview always
            // shows the chosen severity.
            ResultDemo = template.CreateValidationResult(null);
            ResultDemo.IsIgnorable = false;

            Message = template.Message;

            // Status is assigned before IsEnabled so that a disabled rule ends with the sample
            // reset to Ok with no message; the reverse order would leave the template severity
            // showing.
            Status = template.Status;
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
                    ResultDemo.Status = Status;
                    ResultDemo.Message = Message;
                }
                else
                {
                    ResultDemo.Status = ValidationStatus.Ok;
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
                ResultDemo.Status = Status;
                ResultDemo.Message = Message;
                _parent.HasUnsavedChanges = true;
            }
        }

        public ValidationResult ResultDemo { get; }

        /// <summary>
        /// Groups rules for display; any rule not listed here, including newly added ones, falls
        /// into "Other".
        /// </summary>
        private string DetermineCategory()
        {
            switch (Rule)
            {
                // Safe mode and missing driver share the "System" category though listed as
                // separate cases.
                case ValidationRule.InsideSafeMode:
                    return "System";

                case ValidationRule.DriverNotInstalled:
                    return "System";

                case ValidationRule.VideoWallConfigurationInvalid:
                    return "Video Wall";

                case ValidationRule.ComparisonIdentical:
                case ValidationRule.ComparisonDifferent:
                case ValidationRule.ComparisonFailed:
                    return "Snapshot Comparison";

                case ValidationRule.ChassisTemperatureAmbientSensor0High:
                case ValidationRule.ChassisTemperatureAmbientSensor0Normal:
                case ValidationRule.ChassisTemperatureAmbientSensor0Low:
                case ValidationRule.ChassisTemperatureAmbientSensor3High:
                case ValidationRule.ChassisTemperatureAmbientSensor3Normal:
                case ValidationRule.ChassisTemperatureAmbientSensor3Low:
                case ValidationRule.ChassisFanRotorSpeedNormal:
                case ValidationRule.ChassisFanRotorSpeedFast:
                case ValidationRule.ChassisFanRotorSpeedSlow:
                case ValidationRule.ChassisFanPercentDutyNormal:
                case ValidationRule.ChassisFanPercentDutyHigh:
                case ValidationRule.ChassisFanPercentDutyLow:
                    return "Chassis";

                case ValidationRule.ChassisPsuTemperatureAmbientSensor0High:
                case ValidationRule.ChassisPsuTemperatureAmbientSensor0Normal:
                case ValidationRule.ChassisPsuTemperatureAmbientSensor0Low:
                case ValidationRule.ChassisPsuTemperatureAmbientSensor1High:
                case ValidationRule.ChassisPsuTemperatureAmbientSensor1Normal:
                case ValidationRule.ChassisPsuTemperatureAmbientSensor1Low:
                    return "Chassis Psu";

                case ValidationRule.OutputOverviewVideoIndexError:
                case ValidationRule.OutputOverviewConnectorIndexError:
                case ValidationRule.OutputOverviewFormatError:
                case ValidationRule.OutputOverviewFormatMismatch:
                    return "Output Overview";

                case ValidationRule.OutputDeviceCardQueryFailed:
                case ValidationRule.OutputDeviceCardQueryPerformed:
                case ValidationRule.OutputDeviceCardQueryNotPerformed:
                    return "Output Device";

                case ValidationRule.OutputScreenFailedToGetState:
                case ValidationRule.OutputScreenFailedToGetConfig:
                case ValidationRule.OutputScreenTemperatureMainBoardNormal:
                case ValidationRule.OutputScreenTemperatureMainBoardHigh:
                case ValidationRule.OutputScreenTemperatureMainBoardLow:
                case ValidationRule.OutputScreenPortNormal:
                case ValidationRule.OutputScreenContentProtectionDisabled:
                case ValidationRule.OutputScreenContentProtectionHdcpPerformed:
                case ValidationRule.OutputScreenContentProtectionHdcpNotPerformed:
                case ValidationRule.OutputScreenContentProtectionHdcp1x:
                case ValidationRule.OutputScreenContentProtectionHdcp2x:
                case ValidationRule.OutputScreenContentProtectionHdcp14Normal:
                case ValidationRule.OutputScreenContentProtectionHdcp22Normal:
                case ValidationRule.OutputScreenEdidCurrent:
                    return "Output Screen";
                
                case ValidationRule.InputDeviceCardQueryFailed:
                case ValidationRule.InputDeviceCardQueryPerformed:
                case ValidationRule.InputDeviceCardQueryNotPerformed:
                case ValidationRule.InputDeviceCardTemperatureNormal:
                    return "Input Device";

                case ValidationRule.InputCaptureDeviceFailedToGetState:
                case ValidationRule.InputCaptureDeviceFailedToGetConfig:
                case ValidationRule.InputCaptureDeviceFailedToGetSignalDetection:
                case ValidationRule.InputCaptureDeviceFailedToGetContentProtectionStatus:
                case ValidationRule.InputCaptureDeviceFailedToGetErrors:
                case ValidationRule.InputCaptureDeviceEncodingCriticalErrorsPresent:
                case ValidationRule.InputCaptureDeviceNoSignal:
                case ValidationRule.InputCaptureDeviceSignalDetected:
                case ValidationRule.InputCaptureDeviceContentProtectionNotRequired:
                case ValidationRule.InputCaptureDeviceContentProtectionSupported:
                case ValidationRule.InputCaptureDeviceContentProtectionNotSupported:
                case ValidationRule.InputCaptureDeviceContentProtectionNotSet:
                    return "Input Capture";

                case ValidationRule.InputChannelMisalignedMatchingExpected:
                case ValidationRule.InputChannelMisalignedMismatchFound:
                case ValidationRule.InputChannelMisalignedPlaidFound:
                    return "Input Channel";

                case ValidationRule.JALNOVIOCardQueryFailed:
                case ValidationRule.JALNOVIOCardQueryPerformed:
                case ValidationRule.JALNOVIOCardQueryNotPerformed:
                case ValidationRule.JALNOVIOCardTemperatureNormal:
                case ValidationRule.JALNOVIOCardTemperatureHigh:
                case ValidationRule.JALNOVIOCardTemperatureLow:
                    return "JALNOVIO Device";

                case ValidationRule.SystemProcessorUsageNormal:
                case ValidationRule.SystemProcessorUsageHigh:
                    return "Processor";

                default:
                    return "Other";
            }
        }
    }
}
