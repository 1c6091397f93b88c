namespace Nordevia.DiagSuite.Validation.Rules
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The status, message and enabled flag of one rule; saved in the settings as part of the
    /// ValidationRuleDatabase.
    /// </summary>
    [Serializable]
    public class ValidationResultTemplate
    {
        #region Constructors and Destructors

        /// <summary>
        /// For the XML serializer.
        /// </summary>
        public ValidationResultTemplate()
        {
            this.IsEnabled = true;
        }

        public ValidationResultTemplate(ValidationRule rule, ValidationStatus status, string message, bool isEnabled)
        {
            this.Rule = rule;
            this.Status = status;
            this.Message = message;
            this.IsEnabled = isEnabled;
        }

        #endregion

        #region Properties

        [XmlAttribute("Rule")]
        public ValidationRule Rule { get; set; }

        [XmlAttribute("Status")]
        public ValidationStatus Status { get; set; }

        [XmlAttribute("Message")]
        public string Message { get; set; }

        [XmlAttribute("IsEnabled")]
        public bool IsEnabled { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A disabled rule gives Success with no message, as if it were not applied. Results from
        /// rules can be ignored.
        /// </summary>
        public ValidationResult CreateValidationResult(ValidatableViewModel viewModel)
        {
            return this.IsEnabled
                ? new ValidationResult(viewModel, this.Status, this.Message) { IsIgnorable = true }
                : new ValidationResult(viewModel, ValidationStatus.Success, null) { IsIgnorable = true };
        }

        #endregion
    }
}
