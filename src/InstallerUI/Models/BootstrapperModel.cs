using System.Windows.Interop;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Windows;

namespace InstallerUI.Models
{
    /// <summary>
    /// Re-raises the application's engine events with the model as sender, so the view layer
    /// subscribes here instead of to the bootstrapper application.
    /// </summary>
    public class BootstrapperModel
    {
        private readonly CustomBootstrapperApplication _app;

        private IntPtr _hwnd;

        public BootstrapperModel(CustomBootstrapperApplication app)
        {
            _app = app;
            // Stays zero until SetWindowHandle is called; ApplyAction passes whatever value is
            // held at that moment.
            _hwnd = IntPtr.Zero;

            // Setup WiX bootstrapper application events for the WPF UI to use (e.g. so MVVM of actual WPF
            // application knows when to update etc.)
            _app.DetectPackageComplete += (object s, DetectPackageCompleteEventArgs e) =>
            {
                // Dropped when nobody has subscribed; the engine's own args object is passed on
                // rather than a new one.
                this.DetectPackageComplete?.Invoke(this, e);
            };

            _app.PlanComplete += (object s, PlanCompleteEventArgs e) =>
            {
                this.PlanComplete?.Invoke(this, e);
            };

            _app.ApplyComplete += (object s, ApplyCompleteEventArgs e) =>
            {
                this.ApplyComplete?.Invoke(this, e);
            };

            _app.ApplyBegin += (object s, ApplyBeginEventArgs e) =>
            {
                this.ApplyBegin?.Invoke(this, e);
            };

            _app.ExecutePackageBegin += (object s, ExecutePackageBeginEventArgs e) =>
            {
                this.ExecutePackageBegin?.Invoke(this, e);
            };

            _app.ExecutePackageComplete += (object s, ExecutePackageCompleteEventArgs e) =>
            {
                this.ExecutePackageComplete?.Invoke(this, e);
            };

            _app.CacheAcquireProgress += (object s, CacheAcquireProgressEventArgs e) =>
            {
                this.CacheAcquireProgress?.Invoke(this, e);
            };

            _app.ExecuteProgress += (object s, ExecuteProgressEventArgs e) =>
            {
                this.ExecuteProgress?.Invoke(this, e);
            };
        }

        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;

        /// <summary>
        /// Handed to Engine.Quit as the exit code once the window's dispatcher stops; 0 unless
        /// something sets it.
        /// </summary>
        public int FinalResult { get; set; }

        /// <summary>
        ///     Stores the handle of the specified window, which is passed to the engine when applying.
        /// </summary>
        public void SetWindowHandle(Window view)
        {
            WindowInteropHelper wih = new WindowInteropHelper(view);
            // Read once here; the stored value is not refreshed if the window's handle changes
            // later.
            _hwnd = wih.Handle;
        }

        /// <summary>
        ///     Queues the specified action to the bootstrapper engine, so that when the engine is applied, the steps needed for the specified
        ///     action (only the specified action) are planned.
        /// </summary>
        public void PlanAction(LaunchAction action)
        {
            // Planning completes asynchronously and is reported through PlanComplete, so
            // ApplyAction belongs after that event.
            _app.Engine.Plan(action);
        }

        /// <summary>
        ///     Applies all previously queued actions (typically after a call to PlanAction).
        /// </summary>
        public void ApplyAction()
        {
            _app.Engine.Apply(_hwnd);
        }

        /// <summary>
        ///     Logs a message to the bootstrapper engine log.
        /// </summary>
        public void LogMessage(string message)
        {
            _app.Engine.Log(LogLevel.Standard, message);
        }

        /// <summary>
        ///     Sets a numeric WiX burn variable to the specified value.
        /// </summary>
        public void SetNumericBurnVariable(string variableName, int value)
        {
            // The int is widened to the engine's 64-bit numeric variable type.
            _app.Engine.NumericVariables[variableName] = value;
        }

        /// <summary>
        ///     Sets a string WiX burn variable to the specified value.
        /// </summary>
        public void SetStringBurnVariable(string variableName, string value)
        {
            _app.Engine.StringVariables[variableName] = value;
        }
    }
}
