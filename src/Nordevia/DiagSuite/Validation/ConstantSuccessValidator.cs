namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// For values that are only shown: always succeeds, with no message.
    /// </summary>
    public class ConstantSuccessValidator : Validator
    {
        private readonly ValidatableViewModel _parentVM;

        public ConstantSuccessValidator(ValidatableViewModel parentVM)
        {
            _parentVM = parentVM;
        }

        public override ValidationResult Validate()
        {
            return ValidationResult.ResultSuccess(_parentVM, null);
        }
    }
}
