namespace Nordevia.DiagSuite.Views.Windows
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;

    using Nordevia.DiagSuite.Extensions;
    using Nordevia.DiagSuite.ViewModels;

    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionWindow"/> class.
        /// </summary>
        public ExceptionWindow(Exception caughtException, string title, string appName, string crashHandlerText)
        {
            this.InitializeComponent();
            this.BringToFront();

            this.DataContext = new ExceptionWindowViewModel(caughtException, title, appName, crashHandlerText);
        }

        /// <summary>
        /// Any close, including the title bar button, shuts the whole application down, because
        /// this window is only shown after a crash.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void OnQuitClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void OnRestartClick(object sender, RoutedEventArgs e)
        {
            // Skip(1) drops the executable path. Each remaining argument is quoted with inner
            // quotes escaped and the backslashes before a quote or the end doubled, for example
            // a"b becomes "a\"b" and C:\dir\ becomes "C:\dir\\", so arguments survive the restart
            // whole.
            var restartArguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(arg => arg.QuoteArgument()));
            Process.Start(Application.ResourceAssembly.Location, restartArguments);
            // The new process is started first, so for a moment both instances run.
            Application.Current.Shutdown();
        }
    }
}
