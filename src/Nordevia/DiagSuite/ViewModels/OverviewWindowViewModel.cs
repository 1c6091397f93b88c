/*
 * Builds the main overview window's view-model graph from the hardware tree and lets the user
 * browse it with back and forward history, a breadcrumb chain, the snapshot tools and
 * single-instance tool windows. The constructor runs in a fixed order: it pushes refresh rates to
 * the hardware service, builds System, builds the chassis view models, and only then creates their
 * slots. After that it derives the ordered input, output and JALNOVIO lists, sets the first view,
 * and attaches validation last. Navigation state is the current view plus two stacks. Each
 * navigation command updates them together and then refreshes the CanExecute of both history
 * commands. Choosing a snapshot starts a numbered background comparison, and only the newest one
 * may publish its report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Commands;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using Nordevia.DiagSuite.Views.Windows;
using Action = System.Action;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Forms.Clipboard;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Root view model of the overview window. It overrides CreateValidationContext to attach its
    /// children to validation by property name, and Dispose(bool) to dispose the child view models
    /// it created.
    /// </summary>
    public class OverviewWindowViewModel : ValidatableViewModel
    {
        #region Fields

        private readonly ISettingsService _settingsService;
        private readonly ISystemService _systemService;
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;
        private readonly ISnapshotsService _snapshotsService;

        /// <summary>
        /// The back stack holds views left by SelectView or GoForward, and the forward stack holds
        /// views left by GoBack. SelectView empties the forward stack, so forward history exists
        /// only right after going back.
        /// </summary>
        private readonly Stack<INavigatableViewModel> _backStack;
        private readonly Stack<INavigatableViewModel> _forwardStack;

        /// <summary>
        /// This can differ from the last value assigned to CurrentView, because the setter replaces
        /// a link slot with the chassis it links to.
        /// </summary>
        private INavigatableViewModel _currentView;

        /// <summary>
        /// Each window field is non-null only while that window is open. Its Closed handler sets it
        /// back to null, so the next command creates a new window instead of focusing a closed one.
        /// </summary>
        private PCIBusWindow _currentPCIWindow;
        private OptionsWindow _currentOptionsWindow;
        private BackpanelPrinterWindow _currentBackpanelWindow;
        private SystemGraphWindow _currentSysGraphWindow;

        private SnapshotDescriptor _selectedDescriptor;
        private bool _isSnapshotSelectionValid;
        /// <summary>
        /// Counts the comparisons started by SelectedSnapshot, and each background compare captures
        /// its own number. A report is applied only if that number is still the latest one.
        /// </summary>
        private int _comparisonNumber;
        
        #endregion

        #region Forward Commands

        public RelayCommand GoBackCommand { get; }

        public RelayCommand GoForwardCommand { get; }

        public RelayCommand SaveSnapshotCommand { get; }

        public RelayCommand OpenSnapshotCommand { get; }


        public RelayCommand ViewPciBusCommand { get; }

        public RelayCommand ViewOptionsWindowCommand { get; }

        public RelayCommand ViewBackpanelPrinterCommand { get; }

        public RelayCommand ViewSystemGraphWindowCommand { get; }


        public RelayCommand ShowAboutCommand { get; }


        public RelayCommand SelectViewCommand { get; }


        public RelayCommand CreateSnapshotCommand { get; }

        public RelayCommand DeleteSelectedSnapshotCommand { get; }

        public RelayCommand SaveSelectedSnapshotCommand { get; }

        public RelayCommand OpenSelectedSnapshotCommand { get; }

        #endregion

        #region Forward Properties

        /// <summary>
        /// The setter stores the view, raises the change and then rebuilds NavigationChain from the
        /// stored view, not from the assigned value.
        /// </summary>
        public INavigatableViewModel CurrentView
        {
            get => _currentView;
            set
            {
                // A link slot is never shown itself. Navigation lands on its LinkedChassis, so
                // reading CurrentView back returns that chassis and not the slot.
                if (value is ChassisFilledLinkSlotViewModel linkSlot)
                {
                    _currentView = linkSlot.LinkedChassis;
                }
                else
                {
                    _currentView = value;
                }

                OnPropertyChanged(nameof(CurrentView));
                
                // Walks Parent links from the current view up to a view with no parent, then
                // reverses the list so the root comes first. If C's parent is B and B has no
                // parent, the walk collects [C, B] and the chain shows [B, C].
                var tempList = new List<INavigatableViewModel>();
                var navigationPart = CurrentView;
                while(navigationPart != null)
                {
                    tempList.Add(navigationPart);
                    navigationPart = navigationPart.Parent;
                }

                tempList.Reverse();
                
                // The collection is emptied and refilled in place because the property has only a
                // getter, so bindings keep the same instance.
                NavigationChain.Clear();
                tempList.ForEach(navItem => { NavigationChain.Add(navItem); });
            }
        }

        public MTObservableCollection<INavigatableViewModel> NavigationChain { get; }

        public VideoWallViewModel VideoWall { get; }

        /// <summary>
        /// False when the heading resource equals either of the two literal headings compared here;
        /// any other heading counts as valid.
        /// </summary>
        public bool IsOemSystemTagValid => Strings.HeadingText != @"OEM_SYSTEM_TAG Diagnostics" && Strings.HeadingText != @" Diagnostics";

        /// <summary>
        /// This stays null when the hardware service is in Snapshot mode, because the constructor
        /// assigns it only in the other branch.
        /// </summary>
        public MTObservableCollection<SnapshotDescriptor> Snapshots { get; }


        /// <summary>
        /// Bindings use this to hide the comparison while a compare is running. It is false from
        /// the moment a compare starts until the newest compare has applied its report.
        /// </summary>
        public bool IsSnapshotSelectionValid
        {
            get => _isSnapshotSelectionValid;
            set
            {
                _isSnapshotSelectionValid = value;
                OnPropertyChanged(nameof(IsSnapshotSelectionValid));
            }
        }

        /// <summary>
        /// A comparison starts when either descriptor is null or their CreationDates differ.
        /// Picking another descriptor with the same CreationDate stores it and raises the change,
        /// but keeps the current report.
        /// </summary>
        public SnapshotDescriptor SelectedSnapshot
        {
            get => _selectedDescriptor;
            set
            {
                // do not allow comparison if its the same snapshot or a semantically equal snapshot
                if (value == null || _selectedDescriptor == null || value.CreationDate != _selectedDescriptor.CreationDate)
                {
                    // The comparison is marked invalid before the background compare starts and
                    // valid again only when the latest compare finishes, so bindings can hide stale
                    // results while the new report is built.
                    IsSnapshotSelectionValid = false;
                    // If snapshot A is selected and then snapshot B, they get numbers 1 and 2.
                    // Should A's compare finish last, 1 != 2 and its report is dropped.
                    var comparison = ++_comparisonNumber;

                    // CompareToCurrent runs on a worker thread; the report is applied back on the
                    // dispatcher, unless a later selection has started another compare meanwhile.
                    // A null selection is still passed to CompareToCurrent, so the service decides
                    // what comparing against nothing means.
                    App.Current.Dispatcher.ForwardExceptions(async () =>
                    {
                        SnapshotComparisonReport report = await Task.Run(() => { return _snapshotsService.CompareToCurrent(value); });
                        // A stale compare returns without touching the flag, so it stays false
                        // until the newer compare sets it.
                        if (comparison != _comparisonNumber) return;
                        // The existing comparison view model is updated in place, so its bindings
                        // and its validation attachment stay intact.
                        InitialSnapshotComparison.UpdateComparison(report);
                        IsSnapshotSelectionValid = true;
                    });
                }

                _selectedDescriptor = value;
                OnPropertyChanged(nameof(SelectedSnapshot));
            }
        }

        public SnapshotComparisonViewModel InitialSnapshotComparison { get; set; }
        
        /// <summary>
        /// This matches the constructor's test for creating InitialSnapshotComparison and
        /// Snapshots, so the comparison UI appears only when those exist.
        /// </summary>
        public bool IsSnapshotComparisonValid => _hardwareService.ServiceMode != ServiceMode.Snapshot;

        public SystemViewModel System { get; }

        public OverviewHostViewModel Host { get; }

        public List<ChassisViewModel> Chassis { get; }

        /// <summary>
        /// Chassis, Inputs, Outputs and JALNOVIO are built once in the constructor and never replaced,
        /// so these counts stay fixed for the lifetime of the view model.
        /// </summary>
        public bool HasChassis => Chassis.Count != 0;


        /// <summary>
        /// Capture slots from every chassis, sorted by the DisplayedIndex of each slot's first
        /// capture.
        /// </summary>
        public List<ChassisFilledCaptureSlotViewModel> Inputs { get; }

        /// <summary>
        /// Counts captures across all capture slots; two slots with 2 and 4 captures give 6.
        /// </summary>
        public int InputCaptures => Inputs.Sum(input => input.Captures.Count);

        public bool HasInputs => Inputs.Count != 0;


        public List<ChassisFilledDisplaySlotViewModel> Outputs { get; }

        /// <summary>
        /// Counts screens across all display slots, in the same way as InputCaptures.
        /// </summary>
        public int OutputScreens => Outputs.Sum(output => output.Screens.Count);

        public bool HasOutputs => Outputs.Count != 0;

        /// <summary>
        /// JALNOVIO slots keep chassis order and slot order, with no sorting.
        /// </summary>
        public List<ChassisFilledJALNOVIOSlotViewModel> JALNOVIO { get; }

        public bool HasJALNOVIO => JALNOVIO.Count != 0;

        public ChassisOverviewViewModel ChassisOverview { get; }

        public InputOverviewViewModel InputOverview { get; }

        public OutputOverviewViewModel OutputOverview { get; }

        public JALNOVIOOverviewViewModel JalnovioOverview { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// The services are stored first because ApplyHardwareSettings, which runs next, reads them
        /// through the fields.
        /// </summary>
        public OverviewWindowViewModel(ISettingsService settingsService, ISystemService systemService, IVideoWallService videoWallService, IHardwareService hardwareService, IHardwareInformationService hardwareInformationService, ISnapshotsService snapshotsService)
        {
            _settingsService = settingsService;
            _systemService = systemService;
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformationService;
            _snapshotsService = snapshotsService;

            // Refresh and query rates are set on the hardware service before the hardware tree is
            // read and the view models start using it.
            ApplyHardwareSettings();
            
            _backStack = new Stack<INavigatableViewModel>();
            _forwardStack = new Stack<INavigatableViewModel>();

            NavigationChain = new MTObservableCollection<INavigatableViewModel>();

            GoBackCommand = new RelayCommand(GoBackExecute, GoBackCanExecute);
            GoForwardCommand = new RelayCommand(GoForwardExecute, GoForwardCanExecute);
            SaveSnapshotCommand = new RelayCommand(SaveSnapshotExecute);
            OpenSnapshotCommand = new RelayCommand(OpenSnapshotExecute);

            ViewPciBusCommand = new RelayCommand(ViewPciBusExecute);
            ViewOptionsWindowCommand = new RelayCommand(ViewOptionsWindowExecute);
            ViewBackpanelPrinterCommand = new RelayCommand(ViewBackpanelPrinterCommandExecute);
            ViewSystemGraphWindowCommand = new RelayCommand(ViewSystemGraphWindowExecute);
            
            ShowAboutCommand = new RelayCommand(ShowAboutExecute);

            SelectViewCommand = new RelayCommand(SelectViewExecute);
            CreateSnapshotCommand = new RelayCommand(CreateSnapshotExecute, CreateSnapshotCanExecute);
            DeleteSelectedSnapshotCommand = new RelayCommand(DeleteSelectedSnapshotExecute, DeleteSelectedSnapshotCanExecute);
            OpenSelectedSnapshotCommand = new RelayCommand(OpenSelectedSnapshotExecute, OpenSelectedSnapshotCanExecute);
            SaveSelectedSnapshotCommand = new RelayCommand(SaveSelectedSnapshotExecute, SaveSelectedSnapshotCanExecute);
            // needs to be created first because rest of graph constructions needs these to link chassis slots to systems slots
            System = new SystemViewModel(systemService);

            Host = new OverviewHostViewModel(hardwareService,hardwareInformationService);

            // Creates one ChassisViewModel per chassis in the hardware tree, in tree order.
            var chassisModels = hardwareService.GetHardwareTree().Chassis;
            Chassis = chassisModels.Select(chassis => new ChassisViewModel(
                settingsService, systemService, hardwareService, hardwareInformationService, videoWallService,
                chassis)).ToList();

            // Slots are created in a second pass, once every chassis view model exists, because
            // each chassis gets the complete list.
            Chassis.ForEach(chassis => chassis.CreateSlots(Chassis));

            // The sort key is a nullable int. A slot without captures gives null, and null sorts
            // before any value, so first indexes 3, none and 1 come out as none, 1, 3. OrderBy is
            // stable, so equal keys keep chassis order.
            var orderedInputs = Chassis.SelectMany(chassis => chassis.Slots.OfType<ChassisFilledCaptureSlotViewModel>()).OrderBy(input => input.Captures.FirstOrDefault()?.DisplayedIndex);
            var orderedOutputs = Chassis.SelectMany(chassis => chassis.Slots.OfType<ChassisFilledDisplaySlotViewModel>()).OrderBy(output => output.Screens.FirstOrDefault()?.DisplayedIndex);

            Inputs = orderedInputs.ToList();
            Outputs = orderedOutputs.ToList();
            JALNOVIO = Chassis.SelectMany(chassis => chassis.Slots.OfType<ChassisFilledJALNOVIOSlotViewModel>()).ToList();
            // The video wall gets the sorted Outputs list, so it sees display slots in
            // screen-index order.
            VideoWall = new VideoWallViewModel(settingsService, videoWallService, Outputs);

            // In Snapshot mode, Snapshots, InitialSnapshotComparison and SelectedSnapshot all stay
            // null.
            if (hardwareService.ServiceMode != ServiceMode.Snapshot)
            {
                InitialSnapshotComparison = new SnapshotComparisonViewModel();
                MTObservableCollection<SnapshotDescriptor> descriptors = _snapshotsService.GetSnapshotDescriptions();
                Snapshots = descriptors;
                // This assignment goes through the property setter, so it starts the first
                // background comparison. With an empty list it compares against null.
                SelectedSnapshot = descriptors.FirstOrDefault();
            }

            // Flattens captures and screens in the sorted slot order; the overviews and every
            // screen share these lists.
            var allInputs = Inputs.SelectMany(input => input.Captures).ToList();
            var allOutputs = Outputs.SelectMany(output => output.Screens).ToList();

            // Every screen gets the same two list instances rather than its own copies.
            Outputs.ForEach(card => card.Screens.ForEach(output =>
            {
                output.Inputs = allInputs;
                output.Outputs = allOutputs;
            }));

            ChassisOverview = new ChassisOverviewViewModel(Chassis);
            InputOverview = new InputOverviewViewModel(allInputs);
            OutputOverview = new OutputOverviewViewModel(systemService, hardwareService, allOutputs, allInputs);

            JalnovioOverview = new JALNOVIOOverviewViewModel(JALNOVIO);

            // Set after the whole graph exists so the chain can be built; both stacks are still
            // empty, so back and forward start disabled.
            CurrentView = System;

            // Validation is set up last, once every property that CreateValidationContext names
            // has been assigned.
            CreateValidationContext(new Validation.Rules.ValidationRuleBase(settingsService.GetDefaultSettings().ValidationDatabase));
        }

        #endregion

        #region Forward Methods

        /// <summary>
        /// The group namespace for Chassis, Inputs, Outputs and JALNOVIO is declared before the
        /// children that use those names are attached. Each AttachChild call names the child
        /// property and then any further names it is filed under.
        /// </summary>
        public override void CreateValidationContext(Validation.ValidationContext context)
        {
            context.AttachChild(nameof(VideoWall));
            context.AttachChild(nameof(InitialSnapshotComparison));
            context.SetGroupNamespace("System", nameof(Chassis), nameof(Inputs), nameof(Outputs), nameof(JALNOVIO));
            context.AttachChild(nameof(ChassisOverview),nameof(System), nameof(Chassis));
            context.AttachChild(nameof(InputOverview),nameof(System), nameof(Inputs));
            context.AttachChild(nameof(OutputOverview), nameof(System), nameof(Outputs));
            context.AttachChild(nameof(JalnovioOverview),nameof(System), nameof(JALNOVIO));
            context.AttachChild(nameof(System), nameof(System));
            context.AttachChild(nameof(Host), nameof(System));
            context.AttachChild(nameof(Chassis), nameof(System), nameof(Chassis));
            context.AttachChild(nameof(Inputs), nameof(System), nameof(Inputs));
            context.AttachChild(nameof(Outputs), nameof(System), nameof(Outputs));
            context.AttachChild(nameof(JALNOVIO),nameof(System), nameof(JALNOVIO));
        }

        /// <summary>
        /// Each refresh setting is read as whole seconds, defaulting to 1, so a stored 5 becomes a
        /// 5-second period. The three query rates are passed through unchanged and default to 2.
        /// TemperatureSBC uses the same setting key as the CPU temperature.
        /// </summary>
        public void ApplyHardwareSettings()
        {
            // chassis
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.TemperatureLeft, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.TemperatureMiddle, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.TemperatureRight, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.FanSpeedLeft, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisFanSpeedRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.FanSpeedRight, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisFanSpeedRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.FanSpeedMiddle, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("ChassisFanSpeedRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.ChassisParameter.TemperatureSBC, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("SystemCPUTemperatureRefreshRate", 1)));
           
            // cpu
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.CpuParameter.Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("SystemCPUTemperatureRefreshRate", 1)));
       
            // input
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.VisionParameter.Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("InputTemperatureRefreshRate", 1)));
          
            // output
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.GpuParameter.Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("OutputTemperatureRefreshRate", 1)));
          
            // jalnovio
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.JalnovioParameter.BoardTemperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.JalnovioParameter.CPU1Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.JalnovioParameter.CPU2Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.JalnovioParameter.CPU3Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1)));
            _hardwareService.SetRefreshRate(SDK.HWMonitorManaged.JalnovioParameter.CPU4Temperature, TimeSpan.FromSeconds(_settingsService.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1)));

            // query rates
            _hardwareService.SetInputQueryRate(_settingsService.GetCurrentIntValue("InputCardQueryRate", 2));
            _hardwareService.SetOutputQueryRate(_settingsService.GetCurrentIntValue("OutputCardQueryRate", 2));
            _hardwareService.SetJalnovioQueryRate(_settingsService.GetCurrentIntValue("JALNOVIOCardQueryRate", 2));
        }

        /// <summary>
        /// Repeated calls return at the guard. Child view models are disposed only when disposing
        /// is true, and the base class is still called either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {     
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                VideoWall.Dispose();
                // InitialSnapshotComparison is null in Snapshot mode, hence the conditional call.
                // VideoWall and OutputOverview are always assigned by the constructor.
                InitialSnapshotComparison?.Dispose();
                System?.Dispose();
                Chassis.ForEach(chassis => chassis?.Dispose());
                Inputs.ForEach(input => input?.Dispose());
                Outputs.ForEach(output => output?.Dispose());
                JALNOVIO.ForEach(jalnovio => jalnovio?.Dispose());
                OutputOverview.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The current view goes onto the forward stack before the back stack is popped, so
        /// GoForward can return to it. Both commands re-check CanExecute because both stack counts
        /// changed.
        /// </summary>
        private void GoBackExecute(object parameter)
        {
            if (_backStack.Any())
            {
                _forwardStack.Push(CurrentView);
                CurrentView = _backStack.Pop();

                GoForwardCommand.RaiseCanExecuteChangedEvent();
                GoBackCommand.RaiseCanExecuteChangedEvent();
            }
        }

        /// <summary>
        /// Enabled while there is any back history.
        /// </summary>
        private bool GoBackCanExecute(object parameter)
        {
            return _backStack.Any();
        }

        /// <summary>
        /// This mirrors GoBackExecute with the two stacks swapped.
        /// </summary>
        private void GoForwardExecute(object parameter)
        {
            if (_forwardStack.Any())
            {
                _backStack.Push(CurrentView);
                CurrentView = _forwardStack.Pop();
                
                GoForwardCommand.RaiseCanExecuteChangedEvent();
                GoBackCommand.RaiseCanExecuteChangedEvent();
            }
        }

        /// <summary>
        /// Enabled only after going back, until SelectView clears the forward stack.
        /// </summary>
        private bool GoForwardCanExecute(object parameter)
        {
            return _forwardStack.Any();
        }

        /// <summary>
        /// Saves the live system's snapshot to a file the user picks. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void SaveSnapshotExecute(object parameter)
        {
            SaveFileDialog saveSnapshotDialog = new SaveFileDialog
            {
                Filter = "Snapshot Files (.snp)|*.snp|All Files (*.*)|*.*",
                FilterIndex = 1
            };

            if (saveSnapshotDialog.ShowDialog() == DialogResult.OK)
            {
                // The snapshot is gathered and written on a worker thread so the UI stays
                // responsive; the dialog's FileName is read inside the task after the dialog has
                // closed. A failure is thrown again on the dispatcher, where the user is shown it.
                App.Current.Dispatcher.ForwardExceptions(() => Task.Run(() =>
                {
                    var snapshot = _snapshotsService.GetCurrentSnapshot();
                    SystemSnapshot.SaveSnapshot(saveSnapshotDialog.FileName, snapshot);
                }));
            }
        }

        /// <summary>
        /// Opens a snapshot file in a separate reader process. The error box appears only when a
        /// file was picked and the launch returned false; cancelling shows nothing.
        /// </summary>
        private void OpenSnapshotExecute(object parameter)
        {
            OpenFileDialog openSnapshotDialog = new OpenFileDialog
            {
                Filter = "Snapshot Files (.snp)|*.snp|All Files (*.*)|*.*",
                FilterIndex = 1,
                CheckFileExists = true,
                Multiselect = false
            };

            if (openSnapshotDialog.ShowDialog() == DialogResult.OK && !LaunchUtilities.LaunchSnapshot(openSnapshotDialog.FileName))
            {
                MessageBox.Show("Failed to start snapshot reader", Strings.AppName, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Keeps a single PCI bus window: the first call creates and shows it, and later calls
        /// bring the open one to the front.
        /// </summary>
        private void ViewPciBusExecute(object parameter)
        {
            if (_currentPCIWindow == null)
            {
                _currentPCIWindow = new PCIBusWindow(_systemService, _hardwareService, _hardwareInformationService);
                _currentPCIWindow.Closed += (sender, args) =>
                {
                    _currentPCIWindow = null;
                };

                _currentPCIWindow.Show();
            }
            else
            {
                _currentPCIWindow.BringToFront();
            }
        }

        private void ViewOptionsWindowExecute(object parameter)
        {
            if (_currentOptionsWindow == null)
            {
                // The options window gets this view model as well as the settings service.
                _currentOptionsWindow = new OptionsWindow(_settingsService,this);
                _currentOptionsWindow.Closed += (sender, args) =>
                {
                    _currentOptionsWindow = null;
                };

                _currentOptionsWindow.Show();
            }
            else
            {
                _currentOptionsWindow.BringToFront();
            }
        }

        private void ViewBackpanelPrinterCommandExecute(object parameter)
        {
            if (_currentBackpanelWindow == null)
            {
                // The backpanel printer window works on the same Chassis list that is shown here.
                _currentBackpanelWindow = new BackpanelPrinterWindow(Chassis,_systemService);
                _currentBackpanelWindow.Closed += (sender, args) =>
                {
                    _currentBackpanelWindow = null;
                };

                _currentBackpanelWindow.Show();
            }
            else
            {
                _currentBackpanelWindow.BringToFront();
            }
        }

        private void ViewSystemGraphWindowExecute(object parameter)
        {
            if (_currentSysGraphWindow == null)
            {
                // The system graph window gets the same VideoWall and Chassis instances as this
                // window.
                _currentSysGraphWindow = new SystemGraphWindow(VideoWall, Chassis);
                _currentSysGraphWindow.Closed += (sender, args) =>
                {
                    _currentSysGraphWindow = null;
                };

                _currentSysGraphWindow.Show();
            }
            else
            {
                _currentSysGraphWindow.BringToFront();
            }
        }

        /// <summary>
        /// Shows a modal About box with the version of the executing assembly.
        /// </summary>
        private void ShowAboutExecute(object parameter)
        {
            AboutWindow aboutWindow = new AboutWindow(Strings.AppName, Strings.AboutCopyright, global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
            aboutWindow.ShowDialog();
        }

        /// <summary>
        /// Ignores parameters that are not navigatable and a reselection of the current view.
        /// Selecting D with back [A], current B and forward [C] leaves back [A, B], current D and
        /// forward empty.
        /// </summary>
        private void SelectViewExecute(object parameter)
        {
            if (parameter is INavigatableViewModel newView && newView != CurrentView)
            {
                _forwardStack.Clear();
                _backStack.Push(CurrentView);
                CurrentView = newView;

                GoForwardCommand.RaiseCanExecuteChangedEvent();
                GoBackCommand.RaiseCanExecuteChangedEvent();
            }
        }

        /// <summary>
        /// Stores a snapshot of the live system after a Yes answer, synchronously on the calling
        /// thread.
        /// </summary>
        private void CreateSnapshotExecute(object parameter)
        {
            if (MessageBox.Show("Are you sure you want to create a snapshot?", Strings.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _snapshotsService.StoreSnapshot();
            }
        }

        /// <summary>
        /// Creating a snapshot needs the driver loaded, and neither service may be in Snapshot
        /// mode.
        /// </summary>
        private bool CreateSnapshotCanExecute(object parameter)
        {
            return _systemService.IsDriverLoaded() && _systemService.ServiceMode != ServiceMode.Snapshot && _hardwareService.ServiceMode != ServiceMode.Snapshot;
        }

        private void DeleteSelectedSnapshotExecute(object parameter)
        {
            if (MessageBox.Show("Are you sure you want to delete the currently selected snapshot?", Strings.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                _snapshotsService.DeleteSnapshot(SelectedSnapshot);
            }
        }

        /// <summary>
        /// The initial snapshot cannot be deleted, and nothing can be deleted without a selection
        /// or while either service is in Snapshot mode.
        /// </summary>
        private bool DeleteSelectedSnapshotCanExecute(object parameter)
        {
            return (SelectedSnapshot != null && !SelectedSnapshot.IsInitialSnapshot && _systemService.ServiceMode != ServiceMode.Snapshot && _hardwareService.ServiceMode != ServiceMode.Snapshot);
        }

        /// <summary>
        /// Unlike SaveSnapshotExecute, this fetches and writes on the calling thread, so exceptions
        /// surface directly from the command.
        /// </summary>
        private void SaveSelectedSnapshotExecute(object parameter)
        {
            SaveFileDialog saveSnapshotDialog = new SaveFileDialog
            {
                Filter = "Snapshot Files (.snp)|*.snp|All Files (*.*)|*.*",
                FilterIndex = 1
            };

            if (saveSnapshotDialog.ShowDialog() == DialogResult.OK)
            {
                var snapshot = _snapshotsService.GetSnapshot(SelectedSnapshot);
                SystemSnapshot.SaveSnapshot(saveSnapshotDialog.FileName, snapshot);
            }
        }

        private bool SaveSelectedSnapshotCanExecute(object parameter)
        {
            return SelectedSnapshot != null && _systemService.ServiceMode != ServiceMode.Snapshot && _hardwareService.ServiceMode != ServiceMode.Snapshot;
        }

        /// <summary>
        /// Writes the selected snapshot to a new temporary file and hands that path to the external
        /// reader. GetTempFileName creates an empty file first, which SaveSnapshot then writes to.
        /// </summary>
        private void OpenSelectedSnapshotExecute(object parameter)
        {
            string tempFile = global::System.IO.Path.GetTempFileName();

            var snapshot = _snapshotsService.GetSnapshot(SelectedSnapshot);
            SystemSnapshot.SaveSnapshot(tempFile, snapshot);

            if (!LaunchUtilities.LaunchSnapshot(tempFile))
            {
                MessageBox.Show("Failed to start snapshot reader", Strings.AppName, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Uses the same conditions as saving the selected snapshot: a selection, and neither
        /// service in Snapshot mode.
        /// </summary>
        private bool OpenSelectedSnapshotCanExecute(object parameter)
        {
            return SelectedSnapshot != null && _systemService.ServiceMode != ServiceMode.Snapshot && _hardwareService.ServiceMode != ServiceMode.Snapshot;
        }

        #endregion
    }
}
