/*
 * Turns a hardware-monitor reading into a validation result for a view model. Each public
 * constructor looks up a range entry from the hardware information service, keyed by board,
 * backplane, card name or no name depending on the parameter kind. It also finds the five rules
 * for that parameter and passes everything to the private constructor. Validate reads the current
 * value through the stored delegate and returns the result for the first limit that is broken.
 * That result comes from the parent view model's rule base, so the parent must have a validation
 * context before Validate runs.
 */
using System;
using System.Linq;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation.Config;
using Nordevia.DiagSuite.Validation.Rules;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// Checks a hardware-monitor reading against the range the parameter ranges file gives for
    /// its device: a missing reading, then the fixed limits, then the user limits, each reported
    /// with the rule HardwareValidationUtilities names for the parameter. A reading within every
    /// limit, or one with no range, succeeds.
    /// </summary>
    public class HardwareParameterValidator : Validator
    {
        private readonly ValidatableViewModel _parentVM;
        /// <summary>
        /// Called again on each Validate, so the result follows the reading at validation time, not
        /// at construction.
        /// </summary>
        private readonly Func<int?> _valueReader;
        /// <summary>
        /// May be null when no range entry was found; then only the missing-value and fixed-maximum
        /// checks can fail.
        /// </summary>
        private readonly HardwareMonitorRangeConfig _range;
        /// <summary>
        /// Kept apart from the range because the CPU constructor can override it. When null, the
        /// fixed-maximum check never fails, because a lifted comparison with null is false.
        /// </summary>
        private readonly float? _fixedMax;
        private readonly ValidationRule _missingValueRule;
        private readonly ValidationRule _fixedMaxRule;
        private readonly ValidationRule _fixedMinRule;
        private readonly ValidationRule _userMaxRule;
        private readonly ValidationRule _userMinRule;

        /// <summary>
        /// SBC readings use the range of the platform's board; the other chassis readings use the
        /// range of the backplane with the given slot count.
        /// </summary>
        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            ChassisParameter param, SupportedPlatform platform, int slotCount, Func<int?> valueReader)
            : this(parentVM, valueReader,
                hardwareInformationService.FindParameterRange(param, HardwareMonitorConfig.IsSbcParameter(param)
                    ? platform.ToString()
                    : hardwareInformationService.GetHardwareInformation()?.Backplanes.FirstOrDefault(backplane => backplane.SlotCount == slotCount)?.Name),
                null,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        /// <summary>
        /// Every chassis has the same PSU ranges: the unnamed PSU entry of the ranges file.
        /// </summary>
        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            ChassisPsuParameter param, Func<int?> valueReader)
            : this(parentVM, valueReader, hardwareInformationService.FindParameterRange(param, null), null,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        /// <summary>
        /// The range entry is looked up by the card's name. The vision and Jalnovio constructors
        /// below do the same for their parameter kinds.
        /// </summary>
        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            GpuParameter param, string cardName, Func<int?> valueReader)
            : this(parentVM, valueReader, hardwareInformationService.FindParameterRange(param, cardName), null,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            VisionParameter param, string cardName, Func<int?> valueReader)
            : this(parentVM, valueReader, hardwareInformationService.FindParameterRange(param, cardName), null,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            JalnovioParameter param, string cardName, Func<int?> valueReader)
            : this(parentVM, valueReader, hardwareInformationService.FindParameterRange(param, cardName), null,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        /// <summary>
        /// Uses the unnamed CPU entry of the ranges file; a given maximum temperature is the
        /// processor's own limit and replaces the fixed maximum.
        /// </summary>
        public HardwareParameterValidator(ValidatableViewModel parentVM, IHardwareInformationService hardwareInformationService,
            int? maxTemp, CpuParameter param, Func<int?> valueReader)
            : this(parentVM, valueReader, hardwareInformationService.FindParameterRange(param, null), maxTemp,
                HardwareValidationUtilities.FindRuleForMissingValue(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingFixedMin(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMax(param),
                HardwareValidationUtilities.FindRuleForValueExceedingUserMin(param))
        {
        }

        /// <summary>
        /// Shared by every public constructor; only the CPU one passes a non-null fixedMax.
        /// </summary>
        private HardwareParameterValidator(ValidatableViewModel parentVM, Func<int?> valueReader, HardwareMonitorRangeConfig range,
            int? fixedMax, ValidationRule missingValueRule, ValidationRule fixedMaxRule, ValidationRule fixedMinRule,
            ValidationRule userMaxRule, ValidationRule userMinRule)
        {
            _parentVM = parentVM;
            _valueReader = valueReader;
            _range = range;
            // A given fixedMax wins over the range's. Example: a CPU limit of 100 with a range
            // FixedMax of 90 keeps 100, so a reading of 95 passes this check and goes on to the
            // other limits.
            _fixedMax = fixedMax ?? range?.FixedMax;
            _missingValueRule = missingValueRule;
            _fixedMaxRule = fixedMaxRule;
            _fixedMinRule = fixedMinRule;
            _userMaxRule = userMaxRule;
            _userMinRule = userMinRule;
        }

        public override ValidationResult Validate()
        {
            // Read once, so every check below compares the same reading.
            var value = _valueReader();
            if (value == null)
            {
                // A missing reading is reported before any limit, whatever the range holds.
                return _parentVM.CreateResultForRule(_missingValueRule);
            }

            // Checked before the range's user limits, so a reading beyond both maximums reports
            // the fixed rule. Example: with fixedMax 90 and UserMax 80, a reading of 95 gives the
            // fixed-maximum rule and 85 gives the user-maximum rule.
            if (value > _fixedMax)
            {
                return _parentVM.CreateResultForRule(_fixedMaxRule);
            }

            // With no range, a present reading succeeds if it is at or under fixedMax, and also
            // when fixedMax is null.
            if (_range != null)
            {
                // The fixed minimum is tested before either user limit, so a reading below
                // FixedMin never reaches the user-minimum rule.
                if (value < _range.FixedMin)
                {
                    return _parentVM.CreateResultForRule(_fixedMinRule);
                }

                if (value > _range.UserMax)
                {
                    return _parentVM.CreateResultForRule(_userMaxRule);
                }

                if (value < _range.UserMin)
                {
                    return _parentVM.CreateResultForRule(_userMinRule);
                }
            }

            // The success result has no message, and unlike the rule results it is not marked
            // ignorable here.
            return ValidationResult.ResultSuccess(_parentVM, null);
        }
    }
}
