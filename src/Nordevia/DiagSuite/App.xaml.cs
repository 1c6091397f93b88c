/*
 * Starts the application. OnStartup builds the service bundle from the command-line arguments,
 * registers its six services, builds the overview view model from them and shows it as the main
 * window. OnExit disposes the view model first, then the services, from the snapshots service down
 * to the settings service. ShowException handles both failures during startup and exceptions that
 * reach the dispatcher later, and picks the window by the innermost exception.
 */
using System;
using System.ServiceModel;
using System.Windows;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.ViewModels;
using Nordevia.DiagSuite.Views.Windows;

namespace Nordevia.DiagSuite
{
    /// <summary>
    /// Builds the services from the command line, registers them and shows the overview window;
    /// unhandled exceptions end in the exception windows.
    /// </summary>
    public partial class App : Application
    {
        private ServiceBundle _serviceBundle;
        private OverviewWindowViewModel _overviewWindowViewModel;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Setting Handled keeps the application running after an exception on the UI thread,
            // so only the exception window appears.
            DispatcherUnhandledException += (sender, args) =>
            {
                args.Handled = true;
                ShowException(args.Exception);
            };

            try
            {
                // -setup gives no bundle: the app ends without a window.
                _serviceBundle = ServiceBundle.CreateServiceBundle(e.Args)();
                // The return matters: without it, the registration calls below would run against a
                // null bundle.
                if (_serviceBundle == null)
                {
                    Shutdown();
                    return;
                }

                // Every service is registered before the view model receives them.
                _serviceBundle.SettingsService.Register();
                _serviceBundle.SystemService.Register();
                _serviceBundle.HardwareInformation.Register();
                _serviceBundle.HardwareService.Register();
                _serviceBundle.VideoWallService.Register();
                _serviceBundle.SnapshotsService.Register();

                _overviewWindowViewModel = new OverviewWindowViewModel(_serviceBundle.SettingsService, _serviceBundle.SystemService, _serviceBundle.VideoWallService,
                    _serviceBundle.HardwareService, _serviceBundle.HardwareInformation, _serviceBundle.SnapshotsService);
                MainWindow = new OverviewWindow { DataContext = _overviewWindowViewModel };
                MainWindow.Show();
            }
            catch (Exception ex)
            {
                // A failure here can leave the application with no main window, so the exception
                // window may be all that is shown.
                ShowException(ex);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Null-conditional because startup may have ended before the view model was created,
            // for example on the -setup path or after an exception.
            _overviewWindowViewModel?.Dispose();
            if (_serviceBundle != null)
            {
                // Each entry is checked for null, so a bundle with a missing service still
                // disposes the rest.
                foreach (IDisposable service in new IDisposable[] { _serviceBundle.SnapshotsService, _serviceBundle.HardwareService, _serviceBundle.VideoWallService,
                    _serviceBundle.HardwareInformation, _serviceBundle.SystemService, _serviceBundle.SettingsService })
                {
                    service?.Dispose();
                }
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Connection (WCF) failures get the short overview, anything else the full exception text.
        /// </summary>
        private static void ShowException(Exception ex)
        {
            const string title = "Unexpected Error";
            const string crashHandlerText = "An unexpected error occurred. Restart the application or quit.";

            // GetBaseException returns the innermost exception. A communication failure wrapped in
            // other exceptions therefore still gets the overview window, while the full window
            // receives the outer exception with its whole chain.
            var baseException = ex.GetBaseException();
            if (baseException is CommunicationException || baseException is TimeoutException || baseException is ObjectDisposedException)
            {
                new ExceptionOverviewWindow(baseException, title, Strings.AppName, crashHandlerText).Show();
            }
            else
            {
                new ExceptionWindow(ex, title, Strings.AppName, crashHandlerText).Show();
            }
        }
    }
}
