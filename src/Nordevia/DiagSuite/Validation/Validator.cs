namespace Nordevia.DiagSuite.Validation
{
    /// <summary>
    /// Turns a reading into a result each time the property it is set on is validated.
    /// </summary>
    public abstract class Validator
    {
        public abstract ValidationResult Validate();
    }
}
