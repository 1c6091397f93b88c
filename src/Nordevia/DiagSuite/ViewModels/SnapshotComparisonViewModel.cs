/*
 * Holds the result of a hardware snapshot comparison and turns it into a validation message.
 * UpdateComparison stores the report, splits its hardware changes into added and removed lists,
 * refreshes validation and notifies bindings. A null report means there is nothing to compare. The
 * validator picks one of three rules from ValidComparison and HasDifferences.
 */
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
    public class SnapshotComparisonViewModel : ValidatableViewModel
    {
        private SnapshotComparisonReport _comparison;

        public SnapshotComparisonViewModel()
        {
            // Passing null at construction leaves both lists empty rather than null before any
            // report arrives.
            UpdateComparison(null);
        }

        public bool ValidComparison => _comparison != null;

        public bool HasDifferences => ValidComparison && _comparison.HasDifferences;

        /// <summary>
        /// Shows fallback text until a validation result exists.
        /// </summary>
        public string ComparisonReport => ValidationResult?.Message ?? "Awaiting validation";

        public List<SnapshotHardwareChanged> AddedHardware { get; private set; }

        public List<SnapshotHardwareChanged> RemovedHardware { get; private set; }

        public override void CreateValidationContext(ValidationContext context)
        {
            context.SetValidator(() =>
            {
                // A null report fails both checks and falls through to the nothing-to-compare
                // rule.
                if (ValidComparison && !HasDifferences)
                    return CreateResultForRule(ValidationRule.SnapshotComparisonNoHardwareChangesDetected);

                if (ValidComparison && HasDifferences)
                    return CreateResultForRule(ValidationRule.SnapshotComparisonHardwareChangesDetected);

                return CreateResultForRule(ValidationRule.SnapshotComparisonNothingToCompareTo);
            });
        }

        public void UpdateComparison(SnapshotComparisonReport report)
        {
            _comparison = report;

            if (_comparison != null)
            {
                // A change whose type is neither Added nor Removed appears in neither list.
                AddedHardware = _comparison.HardwareChanges.Where(change => change.ChangeType == HardwareChangeType.Added).ToList();
                RemovedHardware = _comparison.HardwareChanges.Where(change => change.ChangeType == HardwareChangeType.Removed).ToList();
            }
            else
            {
                AddedHardware = new List<SnapshotHardwareChanged>();
                RemovedHardware = new List<SnapshotHardwareChanged>();
            }

            // The null check covers calls made before a validation context exists, such as the one
            // in the constructor.
            ValidationContext?.RefreshAllResults();
            // A null property name signals under INotifyPropertyChanged that all properties
            // changed, so bound lists and flags refresh together.
            OnNamedPropertyChanged(null);
        }
    }
}
