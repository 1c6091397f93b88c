using System;

namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// A result made of named results, filled through the indexer and followed from AttachAll
    /// until it is disposed.
    /// </summary>
    public class ListeningValidationResult : ValidationResult, IDisposable
    {
        public ListeningValidationResult(ValidatableViewModel source, ValidationStatus status, string message)
            : base(source, status, message)
        {
        }

        /// <summary>
        /// An unknown name gives null. Setting a name replaces its result.
        /// </summary>
        public ValidationResult this[string name]
        {
            get => GetResult(name);
            set => SetResult(name, value);
        }

        /// <summary>
        /// Starts following every named result and takes their combined outcome.
        /// </summary>
        public void AttachAll()
        {
            Attach();
        }

        public void Dispose()
        {
            Detach();
        }
    }
}
