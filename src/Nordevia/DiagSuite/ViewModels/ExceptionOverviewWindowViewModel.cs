/*
 * Turns an exception into a short, user-facing message for the exception overview window, and
 * passes the title and application name through unchanged. The constructor tests the exception
 * against a fixed sequence of WCF and system exception types and keeps the message of the first
 * match. All three values are set once and exposed as read-only properties.
 */
namespace Nordevia.DiagSuite.ViewModels
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Abstraction of the ExceptionOverviewWindow state.
    /// </summary>
    public class ExceptionOverviewWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionOverviewWindowViewModel"/> class.
        /// </summary>
        public ExceptionOverviewWindowViewModel(Exception ex, string title, string appName)
        {
            this.Title = title;
            this.AppName = appName;

            // The order matters because the first match wins: most of the specific types tested
            // here derive from CommunicationException, so the general branch must stay last among
            // them or it would hide their messages.
            if (ex is EndpointNotFoundException)
            {
                this.ExceptionMessage = "Remote host could not be found";
            }
            else if (ex is AddressAlreadyInUseException)
            {
                this.ExceptionMessage = "Specified port is already in use";
            }
            else if (ex is TimeoutException)
            {
                this.ExceptionMessage = "Connection with the remote host timed out";
            }
            else if (ex is CommunicationObjectAbortedException)
            {
                this.ExceptionMessage = "Connection could not be established because it has been aborted";
            }
            else if (ex is ServerTooBusyException)
            {
                this.ExceptionMessage = "Server is too busy to process the request";
            }
            else if (ex is ChannelTerminatedException || ex is ObjectDisposedException)
            {
                this.ExceptionMessage = "Connection was terminated by the remote host";
            }
            else if (ex is FaultException || ex is CommunicationObjectFaultedException || ex is CommunicationException)
            {
                // Catches any CommunicationException subclass that no earlier branch matched.
                this.ExceptionMessage = "A problem occured on the remote host";
            }
            else
            {
                // Also reached when ex is null, since a null reference fails every `is` test.
                this.ExceptionMessage = "An unknown exception occured";
            }
        }

        /// <summary>Gets the title.</summary>
        /// <value>The title.</value>
        public string Title { get; }

        /// <summary>Gets the name of the application.</summary>
        /// <value>The name of the application.</value>
        public string AppName { get; }

        /// <summary>Gets the exception message.</summary>
        /// <value>The exception message.</value>
        public string ExceptionMessage { get; }
    }
}
