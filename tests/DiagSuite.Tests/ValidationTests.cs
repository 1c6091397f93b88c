/*
 * Tests the validation layer through a small Page view model whose layout delegate chooses what
 * its ValidationContext watches. Rules come from ValidationRuleBase: saved templates in a
 * ValidationRuleDatabase override the defaults, and changes made later through
 * ValidationResultsMap appear after RefreshAllResults. HardwareParameterValidator compares a
 * reading against the ranges loaded by LocalXmlHardwareInformationService. Its readings are
 * written to a temp folder and deleted in Dispose. Several tests check that child and group
 * results roll up to the page. The worst status and its message win, and re-validation follows
 * property change notifications.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels;
using SDK.HWMonitorManaged;
using Xunit;

namespace DiagSuite.Tests
{
    public class ValidationTests : IDisposable
    {
        /// <summary>
        /// Two ranges: CPU temperature (fixed 0..100, user 10..80) and the fan speed of the
        /// backplane named VSN188 (fixed 500..6000, user 1000..5000). The assertions below follow
        /// from these bounds.
        /// </summary>
        private const string Ranges = @"<defaults>
  <cpu><temperature median=""50"" fixedMin=""0"" fixedMax=""100"" userMin=""10"" userMax=""80"" /></cpu>
  <backplane name=""VSN188""><fanSpeed median=""3000"" fixedMin=""500"" fixedMax=""6000"" userMin=""1000"" userMax=""5000"" /></backplane>
</defaults>";

        private readonly string _root = Path.Combine(Path.GetTempPath(), "validation-" + Guid.NewGuid().ToString("N"));

        /// <summary>A page whose validation the test lays out; it holds processor monitors as the host overview does and a snapshot comparison as the overview window does.</summary>
        private class Page : ValidatableViewModel
        {
            /// <summary>
            /// Called from CreateValidationContext, so each test decides the page's children,
            /// groups and validators.
            /// </summary>
            private readonly Action<Page, ValidationContext> _layout;

            public Page(Action<Page, ValidationContext> layout) => _layout = layout;

            public List<ProcessorViewModel> Processors { get; } = new List<ProcessorViewModel>();

            public SnapshotComparisonViewModel Comparison { get; } = new SnapshotComparisonViewModel();

            /// <summary>
            /// Raises the property change that validators listen for. A null name stands for a
            /// change of every property.
            /// </summary>
            public void Announce(string propertyName) => OnNamedPropertyChanged(propertyName);

            public override void CreateValidationContext(ValidationContext context) => _layout(this, context);
        }

        public ValidationTests() => Directory.CreateDirectory(_root);

        public void Dispose() => Directory.Delete(_root, true);

        /// <summary>The hardware information service over the shipped catalogue and the given ranges, both written to files as ServiceBundle does.</summary>
        private LocalXmlHardwareInformationService Service(string ranges)
        {
            // Both files are rewritten on every call into the same folder, so the latest ranges
            // text is what the service loads.
            var infoPath = Path.Combine(_root, "HardwareInfo.xml");
            var rangesPath = Path.Combine(_root, "HardwareParams.xml");
            File.WriteAllText(infoPath, Files.HardwareInfo);
            File.WriteAllText(rangesPath, ranges);
            return new LocalXmlHardwareInformationService(infoPath, rangesPath);
        }

        private static Page Root(ValidationRuleBase ruleBase, Action<Page, ValidationContext> layout = null)
        {
            // The default layout does nothing, so the page has rules but nothing of its own to
            // validate; CreateResultForRule still works.
            var page = new Page(layout ?? ((p, c) => { }));
            page.CreateValidationContext(ruleBase);
            return page;
        }

        private static (ValidationStatus, string) Outcome(ValidationResult result) => (result.Status, result.Message);

        [Fact]
        public void SavedRuleWinsOverTheDefault()
        {
            var database = new ValidationRuleDatabase();
            // Two saved templates for the same rule. The assertion below shows the first one is
            // used and the later duplicate is ignored.
            database.Rules.Add(new ValidationResultTemplate(ValidationRule.OutputNoConnection, ValidationStatus.Error, "Unplugged", true));
            database.Rules.Add(new ValidationResultTemplate(ValidationRule.OutputNoConnection, ValidationStatus.Success, "Later duplicate", true));
            var page = Root(new ValidationRuleBase(database));

            var saved = page.CreateResultForRule(ValidationRule.OutputNoConnection);
            Assert.Equal((ValidationStatus.Error, "Unplugged"), Outcome(saved));
            // The result records the page that created it as its Source.
            Assert.Same(page, saved.Source);
            // A rule with no saved template falls back to its default status and message.
            Assert.Equal((ValidationStatus.Error, "Current signal is not a supported mode"), Outcome(page.CreateResultForRule(ValidationRule.OutputSignalUnsupported)));
            Assert.Equal((ValidationStatus.Warning, "Output has no display attatched"),
                Outcome(Root(ValidationRuleBase.CreateDefaults()).CreateResultForRule(ValidationRule.OutputNoConnection)));
        }

        [Fact]
        public void DisplayCardTemperatureIsCheckedAgainstTheShippedRanges()
        {
            var service = Service(Files.HardwareParams);
            var page = Root(ValidationRuleBase.CreateDefaults());
            // A null reading is checked first and passes.
            int? reading = null;
            var validator = new HardwareParameterValidator(page, service, GpuParameter.Temperature, "Display Card", () => reading);

            // The shipped ranges: fixed 0..95, user 5..85; display cards have no rule for low readings.
            var expected = new Dictionary<int, (ValidationStatus, string)>
            {
                // A reading passes up to the user maximum (85 inclusive). From 86 up to the fixed
                // maximum of 95 it is a warning. It becomes an error only strictly above 95, as
                // the 95 and 96 cases show. 2 is below the user minimum of 5 but still passes.
                [50] = (ValidationStatus.Success, null),
                [85] = (ValidationStatus.Success, null),
                [2] = (ValidationStatus.Success, null),
                [90] = (ValidationStatus.Warning, "Temperature is unusually high"),
                [95] = (ValidationStatus.Warning, "Temperature is unusually high"),
                [96] = (ValidationStatus.Error, "Temperature is very high"),
            };
            Assert.Equal((ValidationStatus.Success, null), Outcome(validator.Validate()));
            foreach (var pair in expected)
            {
                reading = pair.Key;
                Assert.Equal(pair.Value, Outcome(validator.Validate()));
            }

            // A card the ranges file does not name has no limits.
            reading = 200;
            // 200 would be far above any limit, yet it passes because "Other Card" has no range.
            Assert.Equal(ValidationStatus.Success, new HardwareParameterValidator(page, service, GpuParameter.Temperature, "Other Card", () => reading).Validate().Status);
        }

        [Fact]
        public void ProcessorResultsBubbleUpToTheirParent()
        {
            var service = Service(Ranges);
            var cpus = new[] { new ProxyHardwareMonitorCPU { Temperature = 40 }, new ProxyHardwareMonitorCPU { Temperature = 40 } };
            var host = new Page((p, c) =>
            {
                // Attaches the Processors collection as a child under the group "Temperatures", so
                // each processor's result feeds both the page and that group.
                c.AttachChild(nameof(Page.Processors), "Temperatures");
                c.AttachChild(nameof(Page.Comparison));
            });
            // Each processor view model reads its own proxy CPU, so setting Temperature below
            // re-validates that processor without any further call.
            host.Processors.AddRange(cpus.Select((cpu, i) => new ProcessorViewModel(service, cpu, i, null)));
            var ruleBase = ValidationRuleBase.CreateDefaults();
            host.CreateValidationContext(ruleBase);
            // With every temperature in range, the page shows the comparison child's success
            // message.
            Assert.Equal((ValidationStatus.Success, "No snapshot to compare to"), Outcome(host.ValidationResult));

            // 90 is over the user maximum of 80 but under the fixed 100, so it is a warning.
            cpus[1].Temperature = 90;
            Assert.Equal((ValidationStatus.Warning, "Temperature is unusually high"), Outcome(host.Processors[1].ValidationResult));
            Assert.Equal((ValidationStatus.Warning, "Temperature is unusually high"), Outcome(host.ValidationResult));
            Assert.Equal(ValidationStatus.Warning, host.ValidationResult.Groups["Temperatures"].Status);

            cpus[0].Temperature = 101;
            // 101 is over the fixed maximum; the error outranks the other processor's warning at
            // the page.
            Assert.Equal((ValidationStatus.Error, "Temperature is very high"), Outcome(host.ValidationResult));

            cpus[0].Temperature = 40;
            // A processor with no reading passes, so the page drops back to success.
            cpus[1].Temperature = null;
            Assert.Equal(ValidationStatus.Success, host.ValidationResult.Status);

            // Any hardware change in the report is an error by default. It comes from the
            // comparison child, so the Temperatures group stays successful.
            host.Comparison.UpdateComparison(new SnapshotComparisonReport { HardwareChanges = { new SnapshotHardwareChanged(HardwareChangeType.Added, null, null) } });
            Assert.Equal((ValidationStatus.Error, "There has been hardware changes since the snapshot was created"), Outcome(host.ValidationResult));
            Assert.Equal(ValidationStatus.Success, host.ValidationResult.Groups["Temperatures"].Status);

            // A severity changed on the options page reaches the children when the root is refreshed.
            ruleBase.ValidationResultsMap[ValidationRule.SnapshotComparisonHardwareChangesDetected].Status = ValidationStatus.Warning;
            host.ValidationContext.RefreshAllResults();
            Assert.Equal(ValidationStatus.Warning, host.ValidationResult.Status);
        }

        [Fact]
        public void SavedRulesSurviveASaveAndLoadOfTheSettingsBlock()
        {
            var path = Path.Combine(_root, "SettingsBlock.xml");
            var settings = new LocalSettingsService(path);
            var set = settings.GetDefaultSettings();
            // Saved into the default set's database. The boolean is the template's enabled flag,
            // as the assertions below show.
            set.ValidationDatabase.Rules.Add(new ValidationResultTemplate(ValidationRule.ChassisFanSpeedExceedsUserMax, ValidationStatus.Error, "Fan too fast", true));
            set.ValidationDatabase.Rules.Add(new ValidationResultTemplate(ValidationRule.InputCaptureNoSignal, ValidationStatus.Warning, "Capture has no input signal", false));
            // Stores the edited set under its own name, which writes the settings file at path.
            settings.UpdateSetings(set.Name, set.Name, set);

            // A fresh service reads the file back, so the rule base sees only what was saved.
            var page = Root(new ValidationRuleBase(new LocalSettingsService(path).GetDefaultSettings().ValidationDatabase));
            Assert.Equal((ValidationStatus.Error, "Fan too fast"), Outcome(page.CreateResultForRule(ValidationRule.ChassisFanSpeedExceedsUserMax)));
            // A disabled rule passes silently; an unsaved rule keeps its default.
            Assert.Equal((ValidationStatus.Success, null), Outcome(page.CreateResultForRule(ValidationRule.InputCaptureNoSignal)));
            Assert.Equal((ValidationStatus.Error, "Fan speed is very high"), Outcome(page.CreateResultForRule(ValidationRule.ChassisFanSpeedExceedsFixedMax)));
        }

        [Fact]
        public void EveryRuleHasADefaultAndEveryLimitItsRule()
        {
            var defaults = ValidationRuleBase.CreateDefaults();
            // A missing default for any rule value fails here, naming that rule.
            Assert.All(Enum.GetValues(typeof(ValidationRule)).Cast<ValidationRule>(), rule => Assert.True(defaults.ValidationResultsMap.ContainsKey(rule), rule.ToString()));

            // Chassis fans take the range of the backplane with the chassis's slot count and have rules on both sides.
            var service = Service(Ranges);
            var page = Root(defaults);
            int? reading = null;
            // With the last two arguments the validator looks up the fan range by platform and
            // slot count rather than by card name.
            Func<int, HardwareParameterValidator> fan = slots => new HardwareParameterValidator(page, service, ChassisParameter.FanSpeedLeft, SupportedPlatform.None, slots, () => reading);
            var expected = new Dictionary<int, (ValidationStatus, string)>
            {
                // Against 500..6000 fixed and 1000..5000 user: 5500 and 800 fall between the user
                // and fixed bounds and warn. 6500 and 400 fall beyond the fixed bounds and are
                // errors. 3000 passes.
                [3000] = (ValidationStatus.Success, null),
                [5500] = (ValidationStatus.Warning, "Fan speed is unusually high"),
                [6500] = (ValidationStatus.Error, "Fan speed is very high"),
                [800] = (ValidationStatus.Warning, "Fan speed is unusually low"),
                [400] = (ValidationStatus.Error, "Fan speed is very low"),
            };
            foreach (var pair in expected)
            {
                reading = pair.Key;
                Assert.Equal(pair.Value, Outcome(fan(6).Validate()));
            }
            // No backplane in Ranges matches four slots, so no limit applies to whatever reading
            // is left.
            Assert.Equal(ValidationStatus.Success, fan(4).Validate().Status);

            // A processor's own limit replaces the fixed maximum of the ranges file.
            reading = 75;
            // With no processor limit, 75 is checked against the file: it is under the user
            // maximum of 80, so it passes.
            Assert.Equal(ValidationStatus.Success, new HardwareParameterValidator(page, service, null, CpuParameter.Temperature, () => reading).Validate().Status);
            // A limit of 70 replaces the fixed maximum, so 75 becomes an error.
            Assert.Equal((ValidationStatus.Error, "Temperature is very high"), Outcome(new HardwareParameterValidator(page, service, 70, CpuParameter.Temperature, () => reading).Validate()));
        }

        [Fact]
        public void GroupsListenersAndChangedRulesReachTheResult()
        {
            var ruleBase = ValidationRuleBase.CreateDefaults();
            var fanRule = ValidationRule.ChassisFanSpeedExceedsFixedMax;
            var inputRule = ValidationRule.AlwaysSuccessful;
            var inputRuns = 0;
            var page = Root(ruleBase, (p, c) =>
            {
                // Declares System as the namespace holding Chassis and Inputs, so System shows the
                // worse of the two. A group not declared here, such as Outputs, reads as null.
                c.SetGroupNamespace("System", "Chassis", "Inputs");
                // The fan rule's default is an error, so Chassis and System start as errors.
                c.AttachProperty("Fan").AddGroup("Chassis").SetValidator(() => p.CreateResultForRule(fanRule));
                // The input validator re-runs only on a change to "Input" or to every property;
                // inputRuns counts each run, including the first at setup.
                c.AttachProperty("Input").AddGroups("Inputs").AddPropertyChangedListener("Input")
                    .SetValidator(() => { inputRuns++; return p.CreateResultForRule(inputRule); });
            });
            var groups = page.ValidationResult.Groups;
            Assert.Equal((ValidationStatus.Error, ValidationStatus.Success, ValidationStatus.Error), (groups["Chassis"].Status, groups["Inputs"].Status, groups["System"].Status));
            Assert.Null(groups["Outputs"]);

            // Only the listened name, or a change of every property, validates the input again.
            inputRule = ValidationRule.InputCaptureNoSignal;
            // A change to another name leaves the input alone: one run, still the old rule's
            // success.
            page.Announce("Fan");
            Assert.Equal((1, ValidationStatus.Success), (inputRuns, groups["Inputs"].Status));
            page.Announce("Input");
            page.Announce(null);
            // Two more runs pick up InputCaptureNoSignal, whose default is a warning.
            Assert.Equal((3, ValidationStatus.Warning), (inputRuns, groups["Inputs"].Status));

            // A rule disabled on the options page reaches the results once they are refreshed.
            ruleBase.ValidationResultsMap[ValidationRule.ChassisFanSpeedExceedsFixedMax].IsEnabled = false;
            // After refresh the disabled fan rule passes, and the input's warning becomes the
            // worst result in System and on the page.
            page.ValidationContext.RefreshAllResults();
            Assert.Equal(ValidationStatus.Success, groups["Chassis"].Status);
            Assert.Equal((ValidationStatus.Warning, "Capture has no input signal"), Outcome(groups["System"]));
            Assert.Equal((ValidationStatus.Warning, "Capture has no input signal"), Outcome(page.ValidationResult));
        }
    }
}
