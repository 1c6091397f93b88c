using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// A view model that validates what it shows. The root is given the rule base; every view
    /// model attached below it gets a context sharing that rule base, filled by its override of
    /// CreateValidationContext and then validated.
    /// </summary>
    public abstract class ValidatableViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until the view model is the root or has been attached to a parent.
        /// </summary>
        public ValidationContext ValidationContext { get; private set; }

        public ValidationResult ValidationResult => ValidationContext?.ValidationResult;

        /// <summary>
        /// Makes this view model the root of a validation tree using the given rules.
        /// </summary>
        public void CreateValidationContext(ValidationRuleBase ruleBase)
        {
            JoinValidation(ruleBase);
        }

        /// <summary>
        /// Attaches properties, children and validators; the base attaches nothing.
        /// </summary>
        public virtual void CreateValidationContext(ValidationContext context)
        {
        }

        public ValidationResult CreateResultForRule(ValidationRule rule)
        {
            return ValidationContext.RuleBase.CreateResult(this, rule);
        }

        internal ValidationContext JoinValidation(ValidationRuleBase ruleBase)
        {
            if (ValidationContext == null)
            {
                ValidationContext = new ValidationContext(this, ruleBase);
                CreateValidationContext(ValidationContext);
                ValidationContext.RefreshOwnResults();
            }

            return ValidationContext;
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                ValidationContext?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
