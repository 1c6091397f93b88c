/*
 * Builds and holds a lookup from each ValidationRule to a ValidationResultTemplate carrying a
 * status, an optional message and an enabled flag, and turns a rule plus a view model into a
 * ValidationResult by delegating to that template. An instance is built either through
 * CreateDefaults, which fills the map only from the built-in table, or through the public
 * constructor, which loads a ValidationRuleDatabase first and then adds the built-in table. Every
 * insertion goes through SafeAddMapping, which never overwrites an existing key, so whichever
 * source adds a rule first decides its status and message. CreateResult only reads the map, so any
 * rule it is asked about must have been added by one of those two paths.
 */
namespace Nordevia.DiagSuite.Validation.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Owns the rule-to-template map that CreateResult reads; the map is filled entirely during
    /// construction, and nothing in this class adds to it afterwards.
    /// </summary>
    public class ValidationRuleBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// Private, so code outside the class reaches it only through CreateDefaults; with no
        /// database involved, every rule in the built-in table gets exactly the status and message
        /// listed in AddDefaultRuleMappings.
        /// </summary>
        private ValidationRuleBase()
        {
            // The dictionary must exist before AddDefaultRuleMappings runs, because SafeAddMapping
            // calls ContainsKey and Add on it and would hit a null reference otherwise.
            this.ValidationResultsMap = new Dictionary<ValidationRule, ValidationResultTemplate>();

            this.AddDefaultRuleMappings();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gives callers a way to get the built-in mappings without supplying a database, since the
        /// parameterless constructor is not accessible to them.
        /// </summary>
        public static ValidationRuleBase CreateDefaults()
        {
            return new ValidationRuleBase();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Public setter, so callers can replace or edit the map after construction; anything they
        /// remove or swap out is no longer seen by CreateResult, which reads whatever dictionary
        /// this property holds at call time.
        /// </summary>
        public Dictionary<ValidationRule, ValidationResultTemplate> ValidationResultsMap { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Builds the map from a database so that stored settings take precedence over the built-in
        /// table; a null database fails with a NullReferenceException when Rules is read.
        /// </summary>
        public ValidationRuleBase(ValidationRuleDatabase database)
        {
            this.ValidationResultsMap = new Dictionary<ValidationRule, ValidationResultTemplate>();

            // Database entries are added in enumeration order, and if the same rule appears twice
            // only the first entry is kept, because SafeAddMapping ignores a key that is already
            // present.
            foreach (var validationRuleTemplate in database.Rules)
            {
                // Copies the stored status, message and enabled flag as they are. For example, a
                // database entry giving ChassisFanSpeedExceedsUserMax the status Error is added
                // here, and the built-in Warning for that rule is skipped later.
                this.SafeAddMapping(
                    validationRuleTemplate.Rule,
                    validationRuleTemplate.Status,
                    validationRuleTemplate.Message,
                    validationRuleTemplate.IsEnabled);
            }

            // Runs after the database loop so it only fills in rules the database did not mention;
            // swapping the order would let the built-in table override stored settings.
            this.AddDefaultRuleMappings();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Looks up the template with the Dictionary indexer, so a rule that neither the database
        /// nor the built-in table added throws KeyNotFoundException instead of returning a default
        /// result; the template itself decides how the view model shapes the result.
        /// </summary>
        public ValidationResult CreateResult(ValidatableViewModel viewModel, ValidationRule rule)
        {
            // The rule is not passed on to the template; the template was built with its own copy
            // of the rule in SafeAddMapping.
            return this.ValidationResultsMap[rule].CreateValidationResult(viewModel);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fixed fallback table. Measurement rules follow one pattern: the User limit maps to
        /// Warning and the Fixed limit maps to Error, so ChassisVoltageExceedsUserMin gives a
        /// Warning while ChassisVoltageExceedsFixedMin gives an Error. Each entry is skipped if the
        /// rule is already in the map.
        /// </summary>
        private void AddDefaultRuleMappings()
        {
            // Passes no message, so the template for this rule is built with a null message and
            // the enabled flag left at true.
            this.SafeAddMapping(ValidationRule.AlwaysSuccessful, ValidationStatus.Success);
            this.SafeAddMapping(ValidationRule.SystemDriverNotFound, ValidationStatus.Error, "Driver could not be found");
            // Maps to Success while still supplying a descriptive message, so the result keeps its
            // text without counting as a warning or error; several later entries follow the same
            // pattern.
            this.SafeAddMapping(ValidationRule.SystemIsInSafeMode, ValidationStatus.Success, "System is in safe mode");
            this.SafeAddMapping(
                ValidationRule.VideoWallAreaNotFound,
                ValidationStatus.Error,
                "Wall area could not be found");

            // The three snapshot-comparison rules cover the outcomes of one comparison: changes
            // found map to Error, while no changes and no snapshot both map to Success.
            this.SafeAddMapping(
                ValidationRule.SnapshotComparisonHardwareChangesDetected,
                ValidationStatus.Error,
                "There has been hardware changes since the snapshot was created");
            this.SafeAddMapping(
                ValidationRule.SnapshotComparisonNoHardwareChangesDetected,
                ValidationStatus.Success,
                "No hardware changes since the snapshot was created");
            this.SafeAddMapping(
                ValidationRule.SnapshotComparisonNothingToCompareTo,
                ValidationStatus.Success,
                "No snapshot to compare to");

            // From here through the PSU entries, the same threshold texts are reused across
            // different components, so two rules can share a message and differ only in the rule
            // key.
            this.SafeAddMapping(
                ValidationRule.ChassisHasUnprogrammedEEPROM,
                ValidationStatus.Success,
                "Backplane has an unprogrammed EEPROM");
            this.SafeAddMapping(
                ValidationRule.ChassisFoundFanWhereUnexpected,
                ValidationStatus.Warning,
                "A fan has been plugged in where no fan was expected");
            this.SafeAddMapping(
                ValidationRule.ChassisSBCTemperatureExceedsUserMax,
                ValidationStatus.Warning,
                "Temperature is unusually high");
            this.SafeAddMapping(
                ValidationRule.ChassisSBCTemperatureExceedsFixedMax,
                ValidationStatus.Error,
                "Temperature is very high");
            this.SafeAddMapping(
                ValidationRule.ChassisFanSpeedExceedsUserMax,
                ValidationStatus.Warning,
                "Fan speed is unusually high");
            this.SafeAddMapping(
                ValidationRule.ChassisFanSpeedExceedsFixedMax,
                ValidationStatus.Error,
                "Fan speed is very high");
            this.SafeAddMapping(
                ValidationRule.ChassisFanSpeedExceedsUserMin,
                ValidationStatus.Warning,
                "Fan speed is unusually low");
            this.SafeAddMapping(
                ValidationRule.ChassisFanSpeedExceedsFixedMin,
                ValidationStatus.Error,
                "Fan speed is very low");
            this.SafeAddMapping(
                ValidationRule.ChassisVoltageExceedsUserMax,
                ValidationStatus.Warning,
                "Voltage is unusually high");
            this.SafeAddMapping(
                ValidationRule.ChassisVoltageExceedsFixedMax,
                ValidationStatus.Error,
                "Voltage is very high");
            this.SafeAddMapping(
                ValidationRule.ChassisVoltageExceedsUserMin,
                ValidationStatus.Warning,
                "Voltage is unusually low");
            this.SafeAddMapping(
                ValidationRule.ChassisVoltageExceedsFixedMin,
                ValidationStatus.Error,
                "Voltage is very low");

            this.SafeAddMapping(
                ValidationRule.ChassisPsuTemperatureExceedsUserMax,
                ValidationStatus.Warning,
                "Temperature is unusually high");
            this.SafeAddMapping(
                ValidationRule.ChassisPsuTemperatureExceedsFixedMax,
                ValidationStatus.Error,
                "Temperature is very high");
            this.SafeAddMapping(
                ValidationRule.ChassisPsuVoltageExceedsUserMax,
                ValidationStatus.Warning,
                "Voltage is unusually high");
            this.SafeAddMapping(
                ValidationRule.ChassisPsuVoltageExceedsFixedMax,
                ValidationStatus.Error,
                "Voltage is very high");
            this.SafeAddMapping(
                ValidationRule.ChassisPsuVoltageExceedsUserMin,
                ValidationStatus.Warning,
                "Voltage is unusually low");
            this.SafeAddMapping(
                ValidationRule.ChassisPsuVoltageExceedsFixedMin,
                ValidationStatus.Error,
                "Voltage is very low");

            // Output overview entries: a missing setup is an Error, while unused outputs, too few
            // outputs and more than one genlock chain are only Warnings.
            this.SafeAddMapping(
                ValidationRule.OutputOverviewSetupNotFound,
                ValidationStatus.Error,
                "Setup configuration could not be found");
            this.SafeAddMapping(
                ValidationRule.OutputOverviewSetupLeavesOutputsUnused,
                ValidationStatus.Warning,
                "Configuration leaves some display card outputs unused");
            this.SafeAddMapping(
                ValidationRule.OutputOverviewSetupNotEnoughOutputs,
                ValidationStatus.Warning,
                "Configuration requires more display card outputs than are present");
            this.SafeAddMapping(
                ValidationRule.OutputOverviewMoreThanOneGenlockChain,
                ValidationStatus.Warning,
                "More than one genlock chain is an unusual setup");

            this.SafeAddMapping(
                ValidationRule.OutputDeviceDriverProblem,
                ValidationStatus.Error,
                "Output device driver has a problem");
            this.SafeAddMapping(
                ValidationRule.OutputDeviceHasNoScreens,
                ValidationStatus.Warning,
                "Display card has no active outputs");
            this.SafeAddMapping(
                ValidationRule.OutputDeviceTemperatureExceedsUserMax,
                ValidationStatus.Warning,
                "Temperature is unusually high");
            this.SafeAddMapping(
                ValidationRule.OutputDeviceTemperatureExceedsFixedMax,
                ValidationStatus.Error,
                "Temperature is very high");

            // Per-output checks mix statuses, with no connection treated as a Warning and an
            // unsupported signal or a non-okay status treated as an Error.
            this.SafeAddMapping(ValidationRule.OutputNoConnection, ValidationStatus.Warning, "Output has no display attatched");
            this.SafeAddMapping(ValidationRule.OutputNoEdids, ValidationStatus.Success, "Monitor is connected but not reporting EDIDs");
            this.SafeAddMapping(ValidationRule.OutputSignalUnsupported, ValidationStatus.Error, "Current signal is not a supported mode");
            this.SafeAddMapping(ValidationRule.OutputTwinStatusNotOkay, ValidationStatus.Error, "Output status is not 'Okay'");
            this.SafeAddMapping(ValidationRule.OutputCannotDisplayAnHDCPInput, ValidationStatus.Warning, "An input is using HDCP which will not work correctly on this display");
            this.SafeAddMapping(ValidationRule.OutputHDCPStateMachineBadState, ValidationStatus.Warning, "HDCP state machine is not in the 'Okay' state");

            // Link entries: using no lanes, a lane problem, zero downstream devices and no
            // training attempt are Errors, while slow training or training still in progress are
            // only Warnings.
            this.SafeAddMapping(ValidationRule.OutputNotUsingAnyLanes, ValidationStatus.Error, "Link is making use of no lanes");
            this.SafeAddMapping(ValidationRule.OutputLaneReportingProblem, ValidationStatus.Error, "Link lane is reporting a problem");
            this.SafeAddMapping(ValidationRule.OutputConnectionHasNoDevices, ValidationStatus.Error, "There is a connection but the downstream device count is zero");
            this.SafeAddMapping(ValidationRule.OutputLinkTrainingTookLongTime, ValidationStatus.Warning, "Link training took an unusually high number of cycles");
            this.SafeAddMapping(ValidationRule.OutputConnectionNoTrainingAttempt, ValidationStatus.Error, "There is a connection but no attempt was made to train it");
            this.SafeAddMapping(ValidationRule.OutputLinkTrainingInProgress, ValidationStatus.Warning, "Link is still being trained");

            this.SafeAddMapping(ValidationRule.OutputIssueReadingFromDisplay, ValidationStatus.Warning, "Problems have occured when reading from the display");
            this.SafeAddMapping(ValidationRule.OutputIssueWritingToDisplay, ValidationStatus.Warning, "Problems have occured when writing to the display");

            // Input device entries: too few inputs is an Error, but too many is only a Warning.
            this.SafeAddMapping(ValidationRule.InputDeviceDriverProblem, ValidationStatus.Error, "Input device driver has a problem");
            this.SafeAddMapping(ValidationRule.InputDeviceTemperatureExceedsUserMax, ValidationStatus.Warning, "Temperature is unusually high");
            this.SafeAddMapping(ValidationRule.InputDeviceTemperatureExceedsFixedMax, ValidationStatus.Error, "Temperature is very high");
            this.SafeAddMapping(ValidationRule.InputDeviceNotEnoughInputs, ValidationStatus.Error, "Card has fewer inputs than it should");
            this.SafeAddMapping(ValidationRule.InputDeviceTooManyInputs, ValidationStatus.Warning, "Card has more inputs than it should");

            // Input capture entries: a missing signal is a Warning, while firmware, channel, EDID
            // and history failures are Errors; rules that could not be determined stay at Warning.
            this.SafeAddMapping(ValidationRule.InputCaptureSignalOutOfRange, ValidationStatus.Warning, "Signal is out of range");
            this.SafeAddMapping(ValidationRule.InputCaptureNoSignal, ValidationStatus.Warning, "Capture has no input signal");
            this.SafeAddMapping(ValidationRule.InputHasSignalButNoHistory, ValidationStatus.Error, "Card has input but no input history entries");
            this.SafeAddMapping(
                ValidationRule.InputNoSignalButPreviouslyDid,
                ValidationStatus.Warning,
                "Capture currently has no input signal but previously did");
            this.SafeAddMapping(ValidationRule.InputCouldNotDetermineIfHDCPSupported, ValidationStatus.Warning, "Could not determine if HDCP is supported");
            this.SafeAddMapping(ValidationRule.InputCouldNotDetermineIfHDCPEnabled, ValidationStatus.Warning, "Could not determine if HDCP is enabled");
            this.SafeAddMapping(ValidationRule.InputFirmwareNotRunning, ValidationStatus.Error, "Firmware is not running");
            this.SafeAddMapping(ValidationRule.InputCouldNotDetermineIfFirmwareRunning, ValidationStatus.Warning, "Could not determine status of card firmware");
            this.SafeAddMapping(ValidationRule.InputFirmwareNotLoaded, ValidationStatus.Error, "Card firmware has not been loaded");
            this.SafeAddMapping(ValidationRule.InputCouldNotFindAnyChannels, ValidationStatus.Error, "Could not find any channels for the input");
            this.SafeAddMapping(ValidationRule.InputCouldNotReadEdid, ValidationStatus.Error, "Failed to read input EDIDs");
            this.SafeAddMapping(ValidationRule.InputCurrentSignalIsUnsupportedMode, ValidationStatus.Warning, "Current signal is not a supported mode");
            this.SafeAddMapping(ValidationRule.InputChannelCouldNotDetermineIfTimedOut, ValidationStatus.Warning, "Could not determine if the capture channel has timed out");
            this.SafeAddMapping(ValidationRule.InputChannelTimedOut, ValidationStatus.Error, "Capture channel has timed out");
            this.SafeAddMapping(ValidationRule.InputChannelCouldNotDetermineIfRunning, ValidationStatus.Warning, "Could not determine if the capture channel is running");

            // The JALNOVIO entries follow the same User/Fixed temperature split as the other
            // devices, with a driver problem and a missing configuration treated as Errors.
            this.SafeAddMapping(ValidationRule.JALNOVIODeviceDriverProblem, ValidationStatus.Error, "JALNOVIO device driver has a problem");
            this.SafeAddMapping(ValidationRule.JALNOVIODeviceHasNoEthernetConnections, ValidationStatus.Warning, "No correctly configured ethernet connections");
            this.SafeAddMapping(ValidationRule.JALNOVIODeviceCouldNotFindConfiguration, ValidationStatus.Error, "Could not find device configuration");
            this.SafeAddMapping(ValidationRule.SXQDeviceCouldNotDetermineLoad, ValidationStatus.Warning, "Could not read card load");
            this.SafeAddMapping(ValidationRule.JALNOVIODeviceIdle, ValidationStatus.Warning, "Device is idle");
            this.SafeAddMapping(ValidationRule.JALNOVIOCoreTemperatureExceedsUserMax, ValidationStatus.Warning, "Temperature is unusually high");
            this.SafeAddMapping(ValidationRule.JALNOVIOCoreTemperatureExceedsFixedMax, ValidationStatus.Error, "Temperature is very high");

            // Last built-in entries; any ValidationRule value not listed here or supplied by a
            // database has no template, and CreateResult throws for it.
            this.SafeAddMapping(ValidationRule.ProcessorHardwareTemperatureExceedsUserMax, ValidationStatus.Warning, "Temperature is unusually high");
            this.SafeAddMapping(ValidationRule.ProcessorHardwareTemperatureExceedsFixedMax, ValidationStatus.Error, "Temperature is very high");
        }

        /// <summary>
        /// Single insertion point for both constructors. Optional parameters mean a call that
        /// supplies only a rule and a status gets a null message and isEnabled true.
        /// </summary>
        private void SafeAddMapping(
            ValidationRule rule,
            ValidationStatus status,
            string message = null,
            bool isEnabled = true)
        {
            // Never overwrites a key that is already present: the first insertion for a rule wins.
            // Without this check, Dictionary.Add would throw ArgumentException whenever the
            // built-in table reached a rule the database had already added.
            if (!this.ValidationResultsMap.ContainsKey(rule))
            {
                // Stores the rule inside the template as well as using it as the key, so the
                // template carries its own rule when it builds a result.
                this.ValidationResultsMap.Add(rule, new ValidationResultTemplate(rule, status, message, isEnabled));
            }
        }

        #endregion
    }
}
