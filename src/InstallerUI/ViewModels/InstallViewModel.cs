/*
 * Drives the installer's WPF screens on top of a WiX Burn bootstrapper. It tracks two kinds of
 * state: the screen being shown (InstallGuiState) and where the product stands (State). It copies
 * the user's choices into Burn variables through BootstrapperModel. Detection sets State to
 * Present or NotPresent. An install, uninstall or repair command switches to the Executing screen
 * and calls PlanAction; OnPlanComplete then calls ApplyAction, and the apply events update
 * Progress and Message. Cancelling sets State to Cancelled, which every later event handler checks
 * so it can return Result.Cancel or shut the dispatcher down.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using InstallerUI.Enums;
using InstallerUI.Models;
using InstallerUI.ViewModels.Commands;

namespace InstallerUI.ViewModels
{
    public class InstallViewModel : INotifyPropertyChanged
    {
        private readonly BootstrapperModel _model;

        private InstallState _state = InstallState.Initializing;
        private InstallGuiState _installGuiState = InstallGuiState.SelectingInstallType;
        private bool _isLicenseAgreementChecked;
        private int _progress;
        /// <summary>
        /// Divisor for Progress, which adds the cache and execute percentages and divides the sum
        /// by this count. With 3, cache at 90 and execute at 60 give (90 + 60) / 3 = 50.
        /// </summary>
        private int _numberOfInstallationSteps = 3; // assume cache, execute, and analyze by default, for progress calculation
        private int _cacheProgress;
        private int _executeProgress;
        private string _message;
        /// <summary>
        /// Shown on the single action button until OnApplyComplete changes it to "Finish".
        /// </summary>
        private string _userActionButtonText = "Cancel";

        /// <summary>
        /// Kept in a settable field because OnApplyComplete swaps the cancel command for the finish
        /// command.
        /// </summary>
        private RelayCommand _userActionButtonCommand;

        private string _serverHost;
        private int _serverPort;
        private bool _installServer;
        private bool _isServerLaunchedOnStartup;
        private bool _installViewer;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// _model must be assigned before the property setters below, because they write Burn
        /// variables through it. The commands must exist before IsLicenseAgreementChecked is set,
        /// because its setter calls RefreshCommands, which raises events on them.
        /// </summary>
        public InstallViewModel(BootstrapperModel model)
        {
            _model = model;
            WireUpEventHandlers();
            BackToStartCommand = new RelayCommand(BackToStartExecute);
            InstallAsViewerCommand = new RelayCommand(InstallAsViewerExecute, InstallCanExecute);
            InstallAsServerCommand = new RelayCommand(InstallAsServerExecute, InstallCanExecute);
            StartServerInstallCommand = new RelayCommand(StartServerInstallExecute, InstallCanExecute);
            UninstallCommand = new RelayCommand(UninstallExecute, UninstallCanExecute);
            RepairCommand = new RelayCommand(RepairExecute, RepairCanExecute);
            UserActionButtonCommand = new RelayCommand(CancelInstallExecute, CancelInstallCanExecute);
            LicenseAgreementCommand = new RelayCommand(OpenLicenseFileExecute);
            IsLicenseAgreementChecked = false;
            Message = "Preparing";
            IsInstallingServer = false;
            IsServerLaunchedOnStartup = true;
            // If Dns.GetHostName throws, the host falls back to an empty string, and that empty
            // value is still written to the ServerHost Burn variable.
            try
            {
                ServerHost = Dns.GetHostName();
            }
            catch (Exception)
            {
                ServerHost = "";
            }
            ServerPort = 8000;
            IsInstallingViewer = false;
        }


        #region Commands
        public RelayCommand BackToStartCommand { get; }
        public RelayCommand InstallAsViewerCommand { get; }
        public RelayCommand InstallAsServerCommand { get; }
        public RelayCommand StartServerInstallCommand { get; }
        public RelayCommand UninstallCommand { get; }
        public RelayCommand RepairCommand { get; }

        /// <summary>
        /// Raises PropertyChanged so the button binding picks up the replacement command after
        /// apply completes.
        /// </summary>
        public RelayCommand UserActionButtonCommand
        {
            get { return _userActionButtonCommand; }
            set
            {
                _userActionButtonCommand = value; OnPropertyChanged("UserActionButtonCommand");
            }
        }

        public RelayCommand LicenseAgreementCommand { get; }

        #endregion

        #region Properties
        /// <summary>
        /// Raises the change and refreshes CanExecute only when the value differs, since the
        /// install, uninstall and cancel commands all depend on State.
        /// </summary>
        public InstallState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                    RefreshCommands();
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is the same.
        /// </summary>
        public InstallGuiState InstallGuiState
        {
            get { return _installGuiState; }
            set { _installGuiState = value; OnPropertyChanged("InstallGuiState"); }
        }

        /// <summary>
        /// Each of these setters also stores the value as a Burn variable, so the engine sees the
        /// user's choice; bool values are stored as 1 or 0.
        /// </summary>
        public string ServerHost
        {
            get { return _serverHost; }
            set { _serverHost = value; _model.SetStringBurnVariable("ServerHost", value); OnPropertyChanged("ServerHost"); }
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; _model.SetNumericBurnVariable("ServerPort", value); OnPropertyChanged("ServerPort"); }
        }

        public bool IsInstallingViewer
        {
            get { return _installViewer; }
            set { _installViewer = value; _model.SetNumericBurnVariable("IsInstallingViewer", value ? 1 : 0); OnPropertyChanged("IsInstallingViewer"); }
        }

        public bool IsInstallingServer
        {
            get { return _installServer; }
            set { _installServer = value; _model.SetNumericBurnVariable("IsInstallingServer", value ? 1 : 0); OnPropertyChanged("IsInstallingServer"); }
        }

        public bool IsServerLaunchedOnStartup
        {
            get { return _isServerLaunchedOnStartup; }
            set { _isServerLaunchedOnStartup = value; _model.SetNumericBurnVariable("IsServerLaunchedOnStartup", value ? 1 : 0); OnPropertyChanged("IsServerLaunchedOnStartup"); }
        }

        /// <summary>
        /// Re-evaluates the commands because InstallCanExecute requires this box to be checked.
        /// </summary>
        public bool IsLicenseAgreementChecked
        {
            get { return _isLicenseAgreementChecked; }
            set
            {
                _isLicenseAgreementChecked = value;
                OnPropertyChanged("IsLicenseAgreementChecked");
                RefreshCommands();
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string UserActionButtonText
        {
            get { return _userActionButtonText; }
            set
            {
                _userActionButtonText = value;
                OnPropertyChanged("UserActionButtonText");
            }
        }
        #endregion

        #region Command Execute/CanExecute
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional skips the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void BackToStartExecute(object parameter)
        {
            InstallGuiState = InstallGuiState.SelectingInstallType;
        }

        /// <summary>
        /// The viewer install plans right away. The server install goes first to the options
        /// screen, and StartServerInstallExecute plans it from there.
        /// </summary>
        private void InstallAsViewerExecute(object parameter)
        {
            IsInstallingViewer = true;
            IsInstallingServer = false;
            _numberOfInstallationSteps = 3;
            InstallGuiState = InstallGuiState.Executing;
            _model.PlanAction(LaunchAction.Install);
        }

        private void InstallAsServerExecute(object parameter)
        {
            IsInstallingViewer = false;
            IsInstallingServer = true;
            InstallGuiState = InstallGuiState.ShowingServerInstallOptions;
        }

        private void StartServerInstallExecute(object parameter)
        {
            _numberOfInstallationSteps = 3;
            InstallGuiState = InstallGuiState.Executing;
            _model.PlanAction(LaunchAction.Install);
        }

        /// <summary>
        /// Shared by both install commands and the server start command: the product must be absent
        /// and the license accepted.
        /// </summary>
        private bool InstallCanExecute(object parameter)
        {
            return State == InstallState.NotPresent && IsLicenseAgreementChecked;
        }

        private void UninstallExecute(object parameter)
        {
            // For uninstall the divisor is 1, so Progress equals the sum of the cache and execute
            // percentages.
            _numberOfInstallationSteps = 1;
            InstallGuiState = InstallGuiState.Executing;
            _model.PlanAction(LaunchAction.Uninstall);
        }

        private bool UninstallCanExecute(object parameter)
        {
            return State == InstallState.Present;
        }

        private void RepairExecute(object parameter)
        {
            _numberOfInstallationSteps = 3;
            InstallGuiState = InstallGuiState.Executing;
            _model.PlanAction(LaunchAction.Repair);
        }

        private bool RepairCanExecute(object parameter)
        {
            return State == InstallState.Present;
        }

        private void OpenLicenseFileExecute(object parameter)
        {
            var assembly = Assembly.GetAssembly(typeof(InstallViewModel));

            var assemblyName = assembly.GetName().FullName.Split(',')[0];
            const string LicenseFile = "License.rtf";
            var resourceStreamPath = $"{assemblyName}.Resources.{LicenseFile}";

            using (var ms = assembly.GetManifestResourceStream(resourceStreamPath))
            using (var sr = new System.IO.StreamReader(ms))
            {
                // A new Guid in the name gives each click its own temp file.
                var tempFileName = Path.GetTempPath() + Guid.NewGuid() + ".rtf";
                using (var writer = new StreamWriter(tempFileName, false)) writer.Write(sr.ReadToEnd());
                Process.Start(tempFileName);
            }
        }

        /// <summary>
        /// Outside Applying, cancelling ends the UI at once by shutting down the dispatcher.
        /// </summary>
        private void CancelInstallExecute(object parameter)
        {
            _model.LogMessage("Cancelling");
            // if we're in the middle of applying changes, wait for apply to complete to cancel after
            if (State == InstallState.Applying)
            {
                // Apply keeps running. The package and progress handlers then return
                // Result.Cancel, and CancelInstallCanExecute turns false.
                State = InstallState.Cancelled;
            }
            else
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
            }
        }

        /// <summary>
        /// Once State is Cancelled the button is disabled, so the user cannot cancel twice.
        /// </summary>
        private bool CancelInstallCanExecute(object parameter)
        {
            return State != InstallState.Cancelled;
        }

        /// <summary>
        /// Attached to the action button only by OnApplyComplete.
        /// </summary>
        private void FinishCommandExecute(object parameter)
        {
            CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Subscribes to every model event this view model reacts to. The constructor calls it
        /// once, before any planning can start.
        /// </summary>
        private void WireUpEventHandlers()
        {
            _model.DetectPackageComplete += OnDetectPackageComplete;
            _model.PlanComplete += OnPlanComplete;
            _model.ApplyComplete += OnApplyComplete;
            _model.ApplyBegin += OnApplyBegin;
            _model.ExecutePackageBegin += OnExecutePackageBegin;
            _model.ExecutePackageComplete += OnExecutePackageComplete;
            _model.CacheAcquireProgress += OnCacheAcquireProgress;
            _model.ExecuteProgress += OnExecuteProgress;
        }

        /// <summary>
        /// Runs on the UI dispatcher so CanExecuteChanged is raised on the UI thread, whichever
        /// thread changed State or the license flag.
        /// </summary>
        private void RefreshCommands()
        {
            CustomBootstrapperApplication.Dispatcher.Invoke(() =>
            {
                BackToStartCommand.RaiseCanExecuteChangedEvent();
                InstallAsViewerCommand.RaiseCanExecuteChangedEvent();
                InstallAsServerCommand.RaiseCanExecuteChangedEvent();
                UninstallCommand.RaiseCanExecuteChangedEvent();
                UserActionButtonCommand.RaiseCanExecuteChangedEvent();
                LicenseAgreementCommand.RaiseCanExecuteChangedEvent();
            });
        }

        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Only this package decides State; detection results for other packages are ignored. A
            // present product goes straight to the uninstall screen.
            if (e.PackageId.Equals("DiagSuiteInstaller.msi", StringComparison.Ordinal))
            {
                State = e.State == PackageState.Present ? InstallState.Present : InstallState.NotPresent;
                if (State == InstallState.Present)
                {
                    InstallGuiState = InstallGuiState.Uninstall;
                }
            }
        }

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            // A cancel that arrives during planning ends the UI without applying.
            if (State == InstallState.Cancelled)
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
                return;
            }

            // Apply starts only after planning finishes, continuing the flow that PlanAction
            // began.
            _model.ApplyAction();
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // FinalResult is stored before the cancel check, so it is recorded even when the UI
            // shuts down.
            _model.FinalResult = e.Status;
            if (State == InstallState.Cancelled)
            {
                CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
                return;
            }

            // A zero status sets the success text. Any other status keeps the last message, such
            // as a package error from OnExecutePackageComplete. State, Progress and the Finish
            // button are set either way.
            if (e.Status == 0)
            {
                Message = "Completed Successfully";
            }
            State = InstallState.Present;
            Progress = 100;
            UserActionButtonText = "Finish";
            UserActionButtonCommand = new RelayCommand(FinishCommandExecute);

            // When the user agrees, shutdown.exe is asked to restart in one second; then the
            // dispatcher is shut down and the process exits with code 0.
            if (e.Restart == ApplyRestart.RestartRequired)
            {
                if (MessageBox.Show("Would you like to restart now?", "Restart Required", MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    Process.Start("shutdown.exe", "-r -t 1");
                    CustomBootstrapperApplication.Dispatcher.InvokeShutdown();
                    Environment.Exit(0);
                }
            }
        }

        private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            // Marks the window in which a cancel only flags State instead of closing the UI.
            State = InstallState.Applying;
        }

        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // stop processing on cancel
            if (State == InstallState.Cancelled)
            {
                // Setting Result.Cancel tells the engine to stop before running this package.
                e.Result = Result.Cancel;
            }
        }

        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // stop processing on cancel
            if (State == InstallState.Cancelled)
            {
                e.Result = Result.Cancel;
            }

            if (e.Status != 0)
            {
                // The status is formatted as hex: 1603 becomes "643", giving "Package: Diagnostic
                // Suite encountered error 0x643".
                var error = e.Status.ToString("X");
                Message = $"Package: {LookupPackageName(e.PackageId)} encountered error 0x{error}";
            }
        }

        private void OnCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            _cacheProgress = e.OverallPercentage;
            // Uses the last execute percentage. With a divisor of 3, cache at 90 and execute at 0
            // give 30.
            Progress = (_cacheProgress + _executeProgress) / _numberOfInstallationSteps;
            Message = $"Processing: {LookupPackageName(e.PayloadId)}";

            // stop processing on cancel
            if (State == InstallState.Cancelled)
            {
                e.Result = Result.Cancel;
            }
        }

        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            // Paired with _cacheProgress: cache at 100 and execute at 50 over 3 steps give 50.
            _executeProgress = e.OverallPercentage;
            Progress = (_cacheProgress + _executeProgress) / _numberOfInstallationSteps;
            Message = $"Processing: {LookupPackageName(e.PackageId)}";

            // stop processing on cancel
            if (State == InstallState.Cancelled)
            {
                e.Result = Result.Cancel;
            }
        }
        #endregion

        /// <summary>
        /// Maps known package or payload ids to display names; any other id is returned unchanged,
        /// so messages always show some name.
        /// </summary>
        private string LookupPackageName(string packageId)
        {
            switch (packageId)
            {
                case "NetFx461":
                    return "Microsoft .Net Framework v4.6.1";
                case "Vc120x64":
                    return "Microsoft Visual C++ 2013 Redistributable";
                case "DiagSuiteInstaller.msi":
                    return "Diagnostic Suite";
                default:
                    return packageId;
            }
        }
    }
}
