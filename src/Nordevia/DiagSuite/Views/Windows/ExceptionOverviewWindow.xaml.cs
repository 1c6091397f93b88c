namespace Nordevia.DiagSuite.Views.Windows
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows;

    using Nordevia.DiagSuite.Extensions;
    using Nordevia.DiagSuite.ViewModels;

    /// <summary>
    /// Interaction logic for ExceptionOverviewWindow.xaml
    /// </summary>
    public partial class ExceptionOverviewWindow : Window
    {
        private readonly Exception _exception;
        private readonly string _title;
        private readonly string _appName;
        private readonly string _crashHandlerText;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionOverviewWindow"/> class.
        /// </summary>
        public ExceptionOverviewWindow(Exception ex, string title, string appName, string crashHandlerText)
        {
            this.InitializeComponent();
            // These values are kept because the overview view model takes no crash handler text,
            // yet the details window needs all four.
            this._exception = ex;
            this._title = title;
            this._appName = appName;
            this._crashHandlerText = crashHandlerText;
            this.BringToFront();

            this.DataContext = new ExceptionOverviewWindowViewModel(ex, title, appName);
        }

        /// <summary>
        /// Closing the window any way, including the title bar button, ends the application. No
        /// return to the normal UI is possible from here.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void OnDetailsClick(object sender, RoutedEventArgs e)
        {
            // The overview is hidden rather than closed, because its Closed handler would shut the
            // application down before the details window appears.
            this.Hide();
            var exceptionWindow = new ExceptionWindow(this._exception, this._title, this._appName, this._crashHandlerText);
            // ShowDialog blocks until the details window closes, and that window's own Closed
            // handler already requests shutdown.
            exceptionWindow.ShowDialog();
            Application.Current.Shutdown();
        }

        private void OnQuitClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void OnRestartClick(object sender, RoutedEventArgs e)
        {
            // Skip(1) drops the executable path so only user arguments are passed on. Each one is
            // wrapped in quotes with inner quotes escaped and the backslashes before a quote or
            // the end doubled, so a"b is passed as "a\"b", C:\dir\ as "C:\dir\\", and arguments
            // with spaces stay whole.
            var restartArguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(arg => arg.QuoteArgument()));
            Process.Start(Application.ResourceAssembly.Location, restartArguments);
            // Shutdown comes after Process.Start so the new instance is launched before this one
            // exits. The two instances briefly run side by side.
            Application.Current.Shutdown();
        }
    }
}
