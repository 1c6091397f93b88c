/*
 * Picks the ValidationRule to report when a hardware-monitor reading is missing or falls outside a
 * limit. There are four limit checks (user max, fixed max, user min, fixed min) plus the
 * missing-value case, and each has one overload per parameter enum: chassis, chassis PSU, CPU,
 * GPU, JALNOVIO and Vision. The methods share no state and none calls another, so callers may use
 * them in any order. Each one is a plain enum-to-enum lookup. Members that are listed return a
 * specific rule, and every other value falls through to AlwaysSuccessful, so an unmapped breach is
 * reported as a pass rather than throwing.
 */
namespace Nordevia.DiagSuite.Utilities
{
    using Nordevia.DiagSuite.Validation.Rules;
    using SDK.HWMonitorManaged;

    /// <summary>
    /// Maps a hardware-monitor parameter and a kind of limit breach to the ValidationRule to
    /// report. Any parameter without a specific rule gets AlwaysSuccessful, which keeps
    /// CreateResult away from unmapped keys.
    /// </summary>
    public static class HardwareValidationUtilities
    {
        #region Public Methods and Operators

        /// <summary>
        /// Missing readings never produce a warning or error for any parameter type; every overload
        /// returns AlwaysSuccessful.
        /// </summary>
        public static ValidationRule FindRuleForMissingValue(ChassisParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// The param argument is never read; it only steers overload resolution, so any
        /// ChassisPsuParameter value gives the same result.
        /// </summary>
        public static ValidationRule FindRuleForMissingValue(ChassisPsuParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// As with the other missing-value overloads, callers get a passing rule here even for
        /// Temperature, which does have rules for exceeding a maximum.
        /// </summary>
        public static ValidationRule FindRuleForMissingValue(CpuParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForMissingValue(GpuParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForMissingValue(JalnovioParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForMissingValue(VisionParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        #endregion

        #region Methods

        /// <summary>
        /// TemperatureSBC and the three fan speeds have their own rules. All the listed voltage sensors
        /// share the single chassis voltage rule, so the resulting message does not say which rail
        /// went out of range.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMax(ChassisParameter param)
        {
            // The switch has no default branch, so unlisted members leave it and reach the final
            // return. For example, VoltageMgmt returns ChassisVoltageExceedsUserMax and
            // TemperatureSBC returns ChassisSBCTemperatureExceedsUserMax.
            switch (param)
            {
                // These fourteen voltage labels fall through to one return. The same fourteen
                // appear in all four chassis lookups, so a rail listed in only some of them would
                // be checked against only those limits.
                case ChassisParameter.Voltage12V:
                case ChassisParameter.VoltageInput12V:
                case ChassisParameter.VoltageInput3V3:
                case ChassisParameter.VoltageInput5V:
                case ChassisParameter.VoltageMc33884:
                case ChassisParameter.VoltageMgmt:
                case ChassisParameter.VoltagePex0Core:
                case ChassisParameter.VoltagePex0Mgt:
                case ChassisParameter.VoltagePex1Core:
                case ChassisParameter.VoltagePex1Mgt:
                case ChassisParameter.VoltageSensor1:
                case ChassisParameter.VoltageSensor2:
                case ChassisParameter.VoltageSensor3:
                case ChassisParameter.Voltage3V3:
                    return ValidationRule.ChassisVoltageExceedsUserMax;
                case ChassisParameter.TemperatureSBC:
                    return ValidationRule.ChassisSBCTemperatureExceedsUserMax;
                // The left, middle and right fans share one rule, so the reported rule does not
                // tell which fan breached.
                case ChassisParameter.FanSpeedLeft:
                case ChassisParameter.FanSpeedMiddle:
                case ChassisParameter.FanSpeedRight:
                    return ValidationRule.ChassisFanSpeedExceedsUserMax;
            }

            // Reached by any ChassisParameter not listed above, including a cast integer that is
            // not a defined member. A breach on such a parameter is treated as a pass.
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// Current parameters (InputCurrent, OutputCurrent) are grouped with the voltages and map
        /// to the PSU voltage rule.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMax(ChassisPsuParameter param)
        {
            // Temperature is the only PSU member with its own rule. For example, OutputCurrent
            // returns ChassisPsuVoltageExceedsUserMax and Temperature returns
            // ChassisPsuTemperatureExceedsUserMax.
            switch (param)
            {
                case ChassisPsuParameter.Temperature:
                    return ValidationRule.ChassisPsuTemperatureExceedsUserMax;
                case ChassisPsuParameter.InputCurrent:
                case ChassisPsuParameter.InputVoltage:
                case ChassisPsuParameter.OutputCurrent:
                case ChassisPsuParameter.OutputVoltage:
                case ChassisPsuParameter.ShuntVoltage:
                    return ValidationRule.ChassisPsuVoltageExceedsUserMax;
            }

            // Any PSU member not listed above, or an undefined value, produces no breach.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMax(CpuParameter param)
        {
            // Temperature is the only CpuParameter with a maximum rule; every other member takes
            // the AlwaysSuccessful branch.
            if (param == CpuParameter.Temperature)
            {
                return ValidationRule.ProcessorHardwareTemperatureExceedsUserMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMax(GpuParameter param)
        {
            // GPU temperature maps to the OutputDevice rule, so code that searches for rule names
            // containing Gpu will not find it.
            if (param == GpuParameter.Temperature)
            {
                return ValidationRule.OutputDeviceTemperatureExceedsUserMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// All five JALNOVIO temperature sensors share one core-temperature rule.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMax(JalnovioParameter param)
        {
            // BoardTemperature is grouped with the four CPU sensors, so an overheating board is
            // reported under the same core-temperature rule as an overheating CPU.
            switch (param)
            {
                case JalnovioParameter.CPU1Temperature:
                case JalnovioParameter.BoardTemperature:
                case JalnovioParameter.CPU2Temperature:
                case JalnovioParameter.CPU3Temperature:
                case JalnovioParameter.CPU4Temperature:
                    return ValidationRule.JALNOVIOCoreTemperatureExceedsUserMax;
            }

            // Every JALNOVIO member other than these five temperatures yields a pass.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMax(VisionParameter param)
        {
            // Vision temperature maps to the InputDevice rule.
            if (param == VisionParameter.Temperature)
            {
                return ValidationRule.InputDeviceTemperatureExceedsUserMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// Covers the same parameters as the user-max lookup, but returns the Error-severity
        /// fixed-limit rules.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingFixedMax(ChassisParameter param)
        {
            // The case labels match the user-max chassis overload one for one; only the returned
            // rules differ. For example, VoltageSensor2 returns ChassisVoltageExceedsFixedMax
            // instead of ChassisVoltageExceedsUserMax.
            switch (param)
            {
                case ChassisParameter.Voltage12V:
                case ChassisParameter.VoltageInput12V:
                case ChassisParameter.VoltageInput3V3:
                case ChassisParameter.VoltageInput5V:
                case ChassisParameter.VoltageMc33884:
                case ChassisParameter.VoltageMgmt:
                case ChassisParameter.VoltagePex0Core:
                case ChassisParameter.VoltagePex0Mgt:
                case ChassisParameter.VoltagePex1Core:
                case ChassisParameter.VoltagePex1Mgt:
                case ChassisParameter.VoltageSensor1:
                case ChassisParameter.VoltageSensor2:
                case ChassisParameter.VoltageSensor3:
                case ChassisParameter.Voltage3V3:
                    return ValidationRule.ChassisVoltageExceedsFixedMax;
                // On the chassis, TemperatureSBC has rules only for maximums. Its minimum lookups
                // send it to AlwaysSuccessful.
                case ChassisParameter.TemperatureSBC:
                    return ValidationRule.ChassisSBCTemperatureExceedsFixedMax;
                case ChassisParameter.FanSpeedLeft:
                case ChassisParameter.FanSpeedMiddle:
                case ChassisParameter.FanSpeedRight:
                    return ValidationRule.ChassisFanSpeedExceedsFixedMax;
            }

            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMax(ChassisPsuParameter param)
        {
            // Uses the same grouping as the PSU user-max overload: Temperature on its own,
            // currents and voltages under one voltage rule.
            switch (param)
            {
                case ChassisPsuParameter.Temperature:
                    return ValidationRule.ChassisPsuTemperatureExceedsFixedMax;
                case ChassisPsuParameter.InputCurrent:
                case ChassisPsuParameter.InputVoltage:
                case ChassisPsuParameter.OutputCurrent:
                case ChassisPsuParameter.OutputVoltage:
                case ChassisPsuParameter.ShuntVoltage:
                    return ValidationRule.ChassisPsuVoltageExceedsFixedMax;
            }

            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMax(CpuParameter param)
        {
            // Only CPU Temperature has a fixed-maximum rule, matching the user-max overload.
            if (param == CpuParameter.Temperature)
            {
                return ValidationRule.ProcessorHardwareTemperatureExceedsFixedMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMax(GpuParameter param)
        {
            // Like the user-max variant, the GPU temperature check reports under the OutputDevice
            // rule.
            if (param == GpuParameter.Temperature)
            {
                return ValidationRule.OutputDeviceTemperatureExceedsFixedMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMax(JalnovioParameter param)
        {
            // All five JALNOVIO temperature sensors, including BoardTemperature, map to one
            // fixed-max core-temperature rule.
            switch (param)
            {
                case JalnovioParameter.CPU1Temperature:
                case JalnovioParameter.BoardTemperature:
                case JalnovioParameter.CPU2Temperature:
                case JalnovioParameter.CPU3Temperature:
                case JalnovioParameter.CPU4Temperature:
                    return ValidationRule.JALNOVIOCoreTemperatureExceedsFixedMax;
            }

            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMax(VisionParameter param)
        {
            // Vision temperature reports under the InputDevice fixed-max rule.
            if (param == VisionParameter.Temperature)
            {
                return ValidationRule.InputDeviceTemperatureExceedsFixedMax;
            }
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// TemperatureSBC is not listed, so a low SBC temperature falls through to AlwaysSuccessful. Only
        /// voltages and fan speeds have lower-limit rules.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMin(ChassisParameter param)
        {
            // Uses the same fourteen voltage labels as the maximum lookups plus the three fans.
            // For example, FanSpeedMiddle returns ChassisFanSpeedExceedsUserMin and VoltageInput5V
            // returns ChassisVoltageExceedsUserMin.
            switch (param)
            {
                case ChassisParameter.Voltage12V:
                case ChassisParameter.VoltageInput12V:
                case ChassisParameter.VoltageInput3V3:
                case ChassisParameter.VoltageInput5V:
                case ChassisParameter.VoltageMc33884:
                case ChassisParameter.VoltageMgmt:
                case ChassisParameter.VoltagePex0Core:
                case ChassisParameter.VoltagePex0Mgt:
                case ChassisParameter.VoltagePex1Core:
                case ChassisParameter.VoltagePex1Mgt:
                case ChassisParameter.VoltageSensor1:
                case ChassisParameter.VoltageSensor2:
                case ChassisParameter.VoltageSensor3:
                case ChassisParameter.Voltage3V3:
                    return ValidationRule.ChassisVoltageExceedsUserMin;
                case ChassisParameter.FanSpeedLeft:
                case ChassisParameter.FanSpeedMiddle:
                case ChassisParameter.FanSpeedRight:
                    return ValidationRule.ChassisFanSpeedExceedsUserMin;
            }

            // TemperatureSBC arrives here along with any unlisted value, so a reading below its
            // user minimum produces no breach.
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// PSU Temperature is not listed, so only the current and voltage readings can breach a
        /// lower limit.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMin(ChassisPsuParameter param)
        {
            // Temperature is not a case label, so it reaches the final return.
            switch (param)
            {
                case ChassisPsuParameter.InputCurrent:
                case ChassisPsuParameter.InputVoltage:
                case ChassisPsuParameter.OutputCurrent:
                case ChassisPsuParameter.OutputVoltage:
                case ChassisPsuParameter.ShuntVoltage:
                    // Currents and voltages share one lower-limit rule, so the rule alone does not
                    // show which PSU reading was low.
                    return ValidationRule.ChassisPsuVoltageExceedsUserMin;
            }

            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// Low readings are not checked for CPU, GPU, JALNOVIO or Vision parameters; each of these
        /// overloads returns AlwaysSuccessful.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingUserMin(CpuParameter param)
        {
            // The param argument is not read; every CpuParameter value gives a pass for a low
            // reading.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMin(GpuParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMin(JalnovioParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingUserMin(VisionParameter param)
        {
            return ValidationRule.AlwaysSuccessful;
        }

        /// <summary>
        /// Mirrors the user-min lookup parameter for parameter, but returns the Error-severity
        /// fixed-limit rules.
        /// </summary>
        public static ValidationRule FindRuleForValueExceedingFixedMin(ChassisParameter param)
        {
            // The label list matches the user-min chassis overload exactly. For example,
            // VoltagePex1Core returns ChassisVoltageExceedsFixedMin and FanSpeedLeft returns
            // ChassisFanSpeedExceedsFixedMin.
            switch (param)
            {
                case ChassisParameter.Voltage12V:
                case ChassisParameter.VoltageInput12V:
                case ChassisParameter.VoltageInput3V3:
                case ChassisParameter.VoltageInput5V:
                case ChassisParameter.VoltageMc33884:
                case ChassisParameter.VoltageMgmt:
                case ChassisParameter.VoltagePex0Core:
                case ChassisParameter.VoltagePex0Mgt:
                case ChassisParameter.VoltagePex1Core:
                case ChassisParameter.VoltagePex1Mgt:
                case ChassisParameter.VoltageSensor1:
                case ChassisParameter.VoltageSensor2:
                case ChassisParameter.VoltageSensor3:
                case ChassisParameter.Voltage3V3:
                    return ValidationRule.ChassisVoltageExceedsFixedMin;
                case ChassisParameter.FanSpeedLeft:
                case ChassisParameter.FanSpeedMiddle:
                case ChassisParameter.FanSpeedRight:
                    return ValidationRule.ChassisFanSpeedExceedsFixedMin;
            }

            // TemperatureSBC and unlisted values fall through here as well, so the chassis has no
            // fixed minimum for temperature.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMin(ChassisPsuParameter param)
        {
            // Temperature is missing here as it is from the PSU user-min lookup, so a PSU
            // temperature cannot breach either lower limit.
            switch (param)
            {
                case ChassisPsuParameter.InputCurrent:
                case ChassisPsuParameter.InputVoltage:
                case ChassisPsuParameter.OutputCurrent:
                case ChassisPsuParameter.OutputVoltage:
                case ChassisPsuParameter.ShuntVoltage:
                    return ValidationRule.ChassisPsuVoltageExceedsFixedMin;
            }
            // Reached by Temperature and by any PSU value not listed above.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMin(CpuParameter param)
        {
            // As with the user-min overload, no CPU reading can breach a fixed minimum.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMin(GpuParameter param)
        {
            // GPU readings have no fixed-minimum rule; the argument is ignored.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMin(JalnovioParameter param)
        {
            // JALNOVIO readings have no fixed-minimum rule; the argument is ignored.
            return ValidationRule.AlwaysSuccessful;
        }

        public static ValidationRule FindRuleForValueExceedingFixedMin(VisionParameter param)
        {
            // Vision readings have no fixed-minimum rule, completing the set in which only chassis
            // and PSU parameters have lower-limit checks.
            return ValidationRule.AlwaysSuccessful;
        }

        #endregion
    }
}
