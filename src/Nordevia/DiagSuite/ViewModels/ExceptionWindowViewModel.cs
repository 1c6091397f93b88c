// ReSharper disable once CheckNamespace
namespace Nordevia.DiagSuite.ViewModels
{
    using System;

    /// <summary>
    /// Abstraction of the ExceptionWindow state.
    /// </summary>
    public class ExceptionWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionWindowViewModel"/> class.
        /// </summary>
        public ExceptionWindowViewModel(Exception ex, string title, string appName, string crashHandlerText)
        {
            // The exception is kept whole, and the details box shows its string form, including
            // type, message and stack trace.
            this.Exception = ex;
            this.Title = title;
            this.AppName = appName;
            // CrashHandlerText is shown above the details as free text, and null leaves that line
            // blank.
            this.CrashHandlerText = crashHandlerText;
        }

        /// <summary>Gets the exception.</summary>
        /// <value>The exception.</value>
        public Exception Exception { get; }

        /// <summary>Gets the title.</summary>
        /// <value>The title.</value>
        public string Title { get; }

        /// <summary>Gets the name of the application.</summary>
        /// <value>The name of the application.</value>
        public string AppName { get; }

        /// <summary>Gets the crash handler text.</summary>
        /// <value>The crash handler text.</value>
        public string CrashHandlerText { get; }
    }
}
