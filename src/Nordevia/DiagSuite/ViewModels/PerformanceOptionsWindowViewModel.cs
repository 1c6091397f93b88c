/*
 * Lets the user edit how often each kind of hardware data is refreshed or queried, as one page of
 * an options window. Values are read from the parent's currently selected settings set into
 * unsigned properties, and every property setter raises a change notification and marks the page
 * as having unsaved changes. ApplyChanges writes every value back under its string key, saves the
 * settings, asks the overview window to reapply hardware settings and clears the unsaved flag.
 * When the parent switches its selected settings, the page rereads everything. Disposing removes
 * the page's handler from the parent.
 */
using System.ComponentModel;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    public class PerformanceOptionsWindowViewModel : BaseViewModel, IOptionsWindowPageViewModel
    {
        /// <summary>
        /// Source of the selected settings and the overview window; the page also listens to its
        /// PropertyChanged, so the subscription has to be removed in Dispose.
        /// </summary>
        private readonly OptionsWindowViewModel _parent;
        
        /// <summary>
        /// Set by every rate setter and cleared after a full read or an apply, so it reflects edits
        /// made since the last load or save.
        /// </summary>
        private bool _hasUnsavedChanges;

        private uint _videoWallRefreshRate;

        private uint _chassisTempRate;
        private uint _chassisFanSpeedRate;
        private uint _sysCpuTempRate;

        private uint _inputCardQueryRate;
        private uint _inputTempRate;
        private uint _inputDiagRate;
        private uint _inputChannelDiagRate;

        private uint _outputCardQueryRate;
        private uint _outputTempRate;

        private uint _jalnovioCardQueryRate;
        private uint _jalnovioTempRate;

        public PerformanceOptionsWindowViewModel(OptionsWindowViewModel parent)
        {
            _parent = parent;

            // ReadAll assigns through the public setters, so each value raises PropertyChanged. It
            // also calls ApplyHardwareSettings, so constructing the page pushes the stored rates
            // to the overview window straight away.
            ReadAll();

            HasUnsavedChanges = false;

            // Without this handler the page would keep showing values from whichever settings were
            // selected when it was built.
            parent.PropertyChanged += ParentOnPropertyChanged;
        }

        public string PageName => "Performance";

        public bool HasUnsavedChanges
        {
            get => _hasUnsavedChanges;
            private set
            {
                _hasUnsavedChanges = value;
                OnPropertyChanged("HasUnsavedChanges");
            }
        }

        /// <summary>
        /// Each rate property follows the same pattern: store, notify, mark dirty. The value is not
        /// compared first, so assigning the same number still sets HasUnsavedChanges.
        /// </summary>
        public uint VideoWallRefreshRate
        {
            get => _videoWallRefreshRate;
            set
            {
                _videoWallRefreshRate = value;
                OnPropertyChanged("VideoWallRefreshRate");
                HasUnsavedChanges = true;
            }
        }

        public uint ChassisTempRate
        {
            get => _chassisTempRate;
            set
            {
                _chassisTempRate = value;
                OnPropertyChanged("ChassisTempRate");
                HasUnsavedChanges = true;
            }
        }

        public uint ChassisFanSpeedRate
        {
            get => _chassisFanSpeedRate;
            set
            {
                _chassisFanSpeedRate = value;
                OnPropertyChanged("ChassisFanSpeedRate");
                HasUnsavedChanges = true;
            }
        }

        public uint SystemCpuTempRate
        {
            get => _sysCpuTempRate;
            set
            {
                _sysCpuTempRate = value;
                OnPropertyChanged("SystemCpuTempRate");
                HasUnsavedChanges = true;
            }
        }

        public uint InputCardQueryRate
        {
            get => _inputCardQueryRate;
            set
            {
                _inputCardQueryRate = value;
                OnPropertyChanged("InputCardQueryRate");
                HasUnsavedChanges = true;
            }
        }

        public uint InputTempRate
        {
            get => _inputTempRate;
            set
            {
                _inputTempRate = value;
                OnPropertyChanged("InputTempRate");
                HasUnsavedChanges = true;
            }
        }

        public uint InputDiagRate
        {
            get => _inputDiagRate;
            set
            {
                _inputDiagRate = value;
                OnPropertyChanged("InputDiagRate");
                HasUnsavedChanges = true;
            }
        }

        public uint InputChannelDiagRate
        {
            get => _inputChannelDiagRate;
            set
            {
                _inputChannelDiagRate = value;
                OnPropertyChanged("InputChannelDiagRate");
                HasUnsavedChanges = true;
            }
        }

        public uint OutputCardQueryRate
        {
            get => _outputCardQueryRate;
            set
            {
                _outputCardQueryRate = value;
                OnPropertyChanged("OutputCardQueryRate");
                HasUnsavedChanges = true;
            }
        }

        public uint OutputTempRate
        {
            get => _outputTempRate;
            set
            {
                _outputTempRate = value;
                OnPropertyChanged("OutputTempRate");
                HasUnsavedChanges = true;
            }
        }

        public uint JALNOVIOCardQueryRate
        {
            get => _jalnovioCardQueryRate;
            set
            {
                _jalnovioCardQueryRate = value;
                OnPropertyChanged("JALNOVIOCardQueryRate");
                HasUnsavedChanges = true;
            }
        }

        public uint JALNOVIOTempRate
        {
            get => _jalnovioTempRate;
            set
            {
                _jalnovioTempRate = value;
                OnPropertyChanged("JALNOVIOTempRate");
                HasUnsavedChanges = true;
            }
        }

        /// <summary>
        /// Returns true for any name, so this page counts as containing every option.
        /// </summary>
        public bool ContainsOption(string optionName) => true;

        /// <summary>
        /// Each uint is cast to int before storing. In an unchecked context, a value above
        /// int.MaxValue wraps to a negative number; for example, 4294967295 becomes -1.
        /// </summary>
        public void ApplyChanges()
        {
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("VideoWallRefreshRate", (int)VideoWallRefreshRate);

            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("ChassisTemperatureRefreshRate", (int)ChassisTempRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("ChassisFanSpeedRefreshRate", (int)ChassisFanSpeedRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("SystemCPUTemperatureRefreshRate", (int)SystemCpuTempRate);

            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("InputCardQueryRate", (int)InputCardQueryRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("InputTemperatureRefreshRate", (int)InputTempRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("InputDiagnosticsRefreshRate", (int)InputDiagRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("InputChannelDiagnosticsRefreshRate", (int)InputChannelDiagRate);

            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("OutputCardQueryRate", (int)OutputCardQueryRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("OutputTemperatureRefreshRate", (int)OutputTempRate);

            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("JALNOVIOCardQueryRate", (int)JALNOVIOCardQueryRate);
            _parent.SelectedSettings.SettingsSet.SetCurrentIntValue("JALNOVIOTemperatureRefreshRate", (int)JALNOVIOTempRate);
            // Saved once, after all twelve values are set, so the stored set receives them
            // together.
            _parent.SelectedSettings.SaveSubitems();

            // Runs after saving, so the overview window applies the newly stored rates.
            _parent.OverviewWindowViewModel.ApplyHardwareSettings();

            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Goes through the setters, so the page becomes dirty, but nothing is written to the
        /// settings until ApplyChanges runs.
        /// </summary>
        public void ResetDefaults()
        {
            VideoWallRefreshRate = 1;

            ChassisTempRate = 1;
            ChassisFanSpeedRate = 1;
            SystemCpuTempRate = 2;

            InputCardQueryRate = 2;
            InputTempRate = 2;
            InputDiagRate = 2;
            InputChannelDiagRate = 2;

            OutputCardQueryRate = 2;
            OutputTempRate = 1;

            JALNOVIOCardQueryRate = 2;
            JALNOVIOTempRate = 1;
        }

        /// <summary>
        /// Only a change of SelectedSettings triggers a reread, and other parent property changes
        /// are ignored. A reread replaces any unsaved edits on this page.
        /// </summary>
        private void ParentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(OptionsWindowViewModel.SelectedSettings))
            {
                ReadAll();
            }
        }

        /// <summary>
        /// Each key is read with a second argument of 1 or 2, chosen per key. The int result is
        /// cast to uint, so in an unchecked context a stored -1 would become 4294967295.
        /// </summary>
        private void ReadAll()
        {
            VideoWallRefreshRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("VideoWallRefreshRate", 1);

            ChassisTempRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("ChassisTemperatureRefreshRate", 1);
            ChassisFanSpeedRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("ChassisFanSpeedRefreshRate", 1);
            SystemCpuTempRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("SystemCPUTemperatureRefreshRate", 1);

            InputCardQueryRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("InputCardQueryRate", 2);
            InputTempRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("InputTemperatureRefreshRate", 2);
            InputDiagRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("InputDiagnosticsRefreshRate", 2);
            InputChannelDiagRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("InputChannelDiagnosticsRefreshRate", 2);

            OutputCardQueryRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("OutputCardQueryRate", 2);
            OutputTempRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("OutputTemperatureRefreshRate", 1);

            JALNOVIOCardQueryRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("JALNOVIOCardQueryRate", 2);
            JALNOVIOTempRate = (uint)_parent.SelectedSettings.SettingsSet.GetCurrentIntValue("JALNOVIOTemperatureRefreshRate", 1);

            // Runs on every read, so switching settings takes effect in the overview window
            // without calling ApplyChanges.
            _parent.OverviewWindowViewModel.ApplyHardwareSettings();

            // The setters above have just marked the page dirty, so the flag is cleared to show
            // freshly loaded values as saved.
            HasUnsavedChanges = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Once the base reports the object as disposed, repeated calls return without touching
            // the parent.
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Unhooked only on an explicit dispose, so the parent's event no longer refers to
                // this page.
                _parent.PropertyChanged -= ParentOnPropertyChanged;
            }

            base.Dispose(disposing);
        }
    }
}
