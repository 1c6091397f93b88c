using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerUI.Views;
using InstallerUI.Models;

namespace InstallerUI
{
    /// <summary>
    ///     A custom WiX bootstrapper application class.
    ///     This application is shown to the user when they run the installer, and the application
    ///     displays various installation progress to the user.
    /// </summary>
    public class CustomBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        ///     The WPF Dispatcher instance for the BootstrapperApplication instance.
        /// </summary>
        public static Dispatcher Dispatcher { get; set; }

        /// <summary>
        ///     Returns true if the application is running in silent mode (i.e. neither a full nor a
        ///     passive user interface is displayed).
        /// </summary>
        public virtual bool RunningSilent
        {
            // Any Display value other than Full or Passive, including None and Embedded, counts as
            // silent.
            get => (Command.Display != Display.Full) && (Command.Display != Display.Passive);
        }

        /// <summary>
        ///     The method that is run when the bootstrapper application is run by the user. This is
        ///     bootstrapper app's entry point.
        /// </summary>
        protected override void Run()
        {
            // Created first on both paths because its constructor hooks the engine events, which
            // has to happen before Plan or Detect is called.
            BootstrapperModel model = new BootstrapperModel(this);
            LaunchAction action;

            if (RunningSilent)
            {
                Engine.Log(LogLevel.Debug, "Running without UI");
                action = Command.Action;
                // Subscribed before detection starts, so each step runs only once the one before
                // it completes, and the engine quits with the status of the last step.
                DetectComplete += (object sender, DetectCompleteEventArgs args) =>
                {
                    if (args.Status < 0)
                    {
                        Engine.Quit(args.Status);
                        return;
                    }

                    model.PlanAction(action);
                };
                model.PlanComplete += (object sender, PlanCompleteEventArgs args) =>
                {
                    if (args.Status < 0)
                    {
                        Engine.Quit(args.Status);
                        return;
                    }

                    model.ApplyAction();
                };
                model.ApplyComplete += (object sender, ApplyCompleteEventArgs args) => Engine.Quit(args.Status);

                Engine.Detect();
                // SetWindowHandle is never called on this path, so Apply receives IntPtr.Zero, and
                // the static Dispatcher stays unset.
                return;
            }

            Engine.Log(LogLevel.Debug, "Showing UI window");

            // Creates a WPF Dispatcher for the current thread so that the WPF window can
            // be run on its own thread
            Dispatcher = Dispatcher.CurrentDispatcher;

            // Create WPF application view based on BootstrapperModel object
            InstallView installView = new InstallView(model);

            // The model's constructor has already attached its forwarding handlers, so detection
            // results reach whoever subscribed to the model.
            Engine.Detect(); // Kick off detection process

            // The window handle (i.e. hwnd) is required when calling Apply as is it used to help
            // scope progress and error window messages to the correct instance of the bootstrapper
            // application. Therefore, the windows handler needs to be setup (which is taken
            // care of in the SetWindowHandle method.)
            model.SetWindowHandle(installView);

            // Display the WPF application window and processes its messages
            installView.Show();

            // Runs the Dispatcher
            Dispatcher.Run();

            // after the dispatcher has been shut down (i.e. the main window has been closed, killing the application), quit processing
            // the bootstrapper application.
            Engine.Quit(model.FinalResult);
        }
    }
}
