namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// Defines a common interface for handling validation results from the <see cref="ValidationManager"/> class.
    /// </summary>
    public interface IValidationResult
    {
        /// <summary>
        /// Gets or sets wether this result should be ignored when evaluating the final validation status.
        /// </summary>
        bool IsIgnored { get; set; }

        /// <summary>
        /// Gets or sets wether this result can be ignored at all.
        /// </summary>
        bool IsIgnorable { get; set; }

        /// <summary>
        /// Gets or sets the current validation result status.
        /// </summary>
        ValidationStatus Status { get; set; }

        /// <summary>
        /// Gets the current status from when the object was created.
        /// </summary>
        ValidationStatus BackingStatus { get; }

        /// <summary>
        /// Gets or sets the current validation result message.
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Gets the current message from when the object was created.
        /// </summary>
        string BackingMessage { get; }
    }

    /// <summary>
    /// Lists possible validation outcomes
    /// </summary>
    public enum ValidationStatus
    {
        /// <summary>
        ///  Validation was successful.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The validation result is a warning.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Validation failed.
        /// </summary>
        Error = 2
    };
}
