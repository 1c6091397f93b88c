namespace Nordevia.DiagSuite.ViewModels
{
    using System;

    /// <summary>
    /// Abstraction of the AboutWindow information like copyright, version etc.
    /// </summary>
    public class AboutWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutWindowViewModel"/> class.
        /// </summary>
        public AboutWindowViewModel(string appName, string copyrightNotice, Version version)
        {
            // Values are stored as given with no null checks. A null Version shows as an empty
            // line in the window.
            this.ApplicationName = appName;
            this.CopyrightNotice = copyrightNotice;
            this.AssemblyVersion = version;
        }

        /// <summary>Gets the name of the application.</summary>
        /// <value>The name of the application.</value>
        public string ApplicationName { get; }

        /// <summary>Gets the copyright notice of the application.</summary>
        /// <value>The copyright notice of the application.</value>
        public string CopyrightNotice { get; }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        public Version AssemblyVersion { get; }
    }
}
