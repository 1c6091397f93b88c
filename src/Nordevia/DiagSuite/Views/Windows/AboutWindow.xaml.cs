namespace Nordevia.DiagSuite.Views.Windows
{
    using System.Windows;

    using Nordevia.DiagSuite.Extensions;
    using Nordevia.DiagSuite.ViewModels;

    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutWindow"/> class.
        /// </summary>
        public AboutWindow(string appName, string copyrightNotice, System.Version version)
        {
            this.InitializeComponent();
            this.HandleDisposableViewModel();
            this.BringToFront();

            this.DataContext = new AboutWindowViewModel(appName, copyrightNotice, version);
        }

        /// <summary>
        /// This only closes the about box. The owner window and the application keep running.
        /// </summary>
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
