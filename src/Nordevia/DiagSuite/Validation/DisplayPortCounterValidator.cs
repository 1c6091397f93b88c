/*
 * Reports a validation failure each time a polled counter has grown since the previous Validate
 * call, and success for the parent view model otherwise.
 */
using System;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Validation
{
    public class DisplayPortCounterValidator : Validator
    {
        private readonly ValidatableViewModel _parentVM;
        private readonly Func<int> _counterReader;
        private readonly Func<ValidationResult> _failureGenerator;
        private int _prevValue;

        public DisplayPortCounterValidator(ValidatableViewModel parentVM, Func<int> counterReader,
               Func<ValidationResult> failureGenerator)
        {
            _parentVM = parentVM;
            _counterReader = counterReader;
            _failureGenerator = failureGenerator;
            _prevValue = 0;
        }
        
        public override ValidationResult Validate()
        {
            var counter = _counterReader();
            // A stored zero means there is no baseline yet, so that reading only records one;
            // readings 0, 3, 5 give success, success, failure, and a falling counter just lowers
            // the baseline.
            if (_prevValue != 0 && counter > _prevValue)
            {
                // The baseline moves up before failing, so a counter that stays at 5 after rising
                // fails once and then succeeds.
                _prevValue = counter;
                return _failureGenerator();
            }

            _prevValue = counter;
            return ValidationResult.ResultSuccess(_parentVM, null);
        }
    }
}
