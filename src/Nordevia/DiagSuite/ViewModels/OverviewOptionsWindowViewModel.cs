/*
 * Drives the Overview options page by building one OverviewOptionSettingsViewModel for each set
 * returned by the settings service, keeping them in SavedSettings and selecting the first. The
 * New, Delete, Save and Clone commands act on that list and the selection, and the selection is
 * mirrored to the parent options window. Child sets call UpdateChanges whenever their own flag
 * changes, so the page's HasUnsavedChanges is true while any set has unsaved edits. ApplyChanges
 * saves every set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.ViewModels.Commands;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    public class OverviewOptionsWindowViewModel : BaseViewModel, IOptionsWindowPageViewModel
    {
        #region Variables

        private bool _hasUnsavedChanges;
        private OverviewOptionSettingsViewModel _selectedSettings;
        private readonly OptionsWindowViewModel _parent;
        private readonly ISettingsService _settingsService;

        #endregion

        #region Constructors

        public OverviewOptionsWindowViewModel(OptionsWindowViewModel parent, ISettingsService settingsService)
        {
            _parent = parent;
            _settingsService = settingsService;

            // Create commands
            NewCommand = new RelayCommand(NewCommandExecute);
            // Delete, Save and Clone are enabled by predicates that read SelectedSettings, so
            // their state follows the selection.
            DeleteCommand = new RelayCommand(DeleteCommandExecute, DeleteCommandCanExecute);
            SaveCommand = new RelayCommand(SaveCommandExecute, CommandNeedsSelectedSet);
            CloneCommand = new RelayCommand(CloneCommandExecute, CommandNeedsSelectedSet);

            // Each child gets this page as parent, which its name and default setters use to see
            // the other sets.
            SavedSettings = new MTObservableCollection<OverviewOptionSettingsViewModel>(settingsService.GetAllSettings().Select(set => new OverviewOptionSettingsViewModel(this, settingsService, set)));

            SelectedSettings = SavedSettings.FirstOrDefault();
        }

        #endregion

        #region Properties

        public RelayCommand NewCommand { get; }

        public RelayCommand DeleteCommand { get; }

        public RelayCommand SaveCommand { get; }

        public RelayCommand CloneCommand { get; }

        public MTObservableCollection<OverviewOptionSettingsViewModel> SavedSettings { get; }

        public OverviewOptionSettingsViewModel SelectedSettings
        {
            get { return _selectedSettings; }
            set
            {
                _selectedSettings = value;
                // Every assignment is forwarded to the parent window, including null when the list
                // is empty.
                _parent.SelectedSettings = value;
                OnPropertyChanged("SelectedSettings");
            }
        }

        #endregion

        #region IOptionsWindowPageViewModel implementation

        public string PageName => "Overview";

        public bool HasUnsavedChanges
        {
            get { return _hasUnsavedChanges; }
            private set
            {
                _hasUnsavedChanges = value;
                OnPropertyChanged("HasUnsavedChanges");
            }
        }

        public bool ContainsOption(string optionName)
        {
            // Matches a case-insensitive substring of set names in the current culture, so "fast"
            // matches a set named "Fast Run".
            return SavedSettings.Any(setting => setting.SettingsSetName.IndexOf(optionName, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        public void ApplyChanges()
        {
            foreach (var set in SavedSettings)
            {
                set.Save();
            }

            // Each Save already clears its flag and triggers UpdateChanges; this last call also
            // covers an empty list.
            UpdateChanges();
        }

        public void ResetDefaults()
        {
            
        }

        #endregion

        #region Methods

        public void UpdateChanges()
        {
            // Recomputed from all sets each time rather than toggled, so it holds whichever child
            // made the call.
            HasUnsavedChanges = SavedSettings.Any(saved => saved.HasUnsavedChanges);
        }

        #endregion  

        #region Command Methods

        private void NewCommandExecute(object parameter)
        {
            // The new set is appended but not selected, unlike a clone.
            SavedSettings.Add(new OverviewOptionSettingsViewModel(this, _settingsService, _settingsService.CreateSettings()));
            UpdateChanges();
        }

        private void DeleteCommandExecute(object parameter)
        {
            if (SavedSettings.Count == 1)
            {
                MessageBox.Show(null, "Cannot remove last settings set", Strings.AppName, MessageBoxButtons.OK);
            }
            var result = MessageBox.Show(null, "Are you sure you want to delete the selected settings set?", Strings.AppName, MessageBoxButtons.YesNoCancel);

            if (SelectedSettings != null && result == DialogResult.Yes)
            {
                SelectedSettings.Delete();
                // Remove must come before SelectedSettings is reassigned, since it uses the
                // current selection to find the set.
                SavedSettings.Remove(SelectedSettings);
                // Selection moves to the first remaining set, and the page flag follows the sets
                // that remain.
                SelectedSettings = SavedSettings.FirstOrDefault();
                UpdateChanges();
            }
        }

        private bool DeleteCommandCanExecute(object parameter)
        {
            // More than one set is required because Delete hands the default flag to another set.
            return (SelectedSettings != null && SavedSettings.Count > 1);
        }

        private void SaveCommandExecute(object parameter)
        {
            if (SelectedSettings == null) { return; }
            SelectedSettings.Save();
            UpdateChanges();
        }

        private void CloneCommandExecute(object parameter)
        {
            if (SelectedSettings == null) { return; }
            var newSet = SelectedSettings.Clone();
            SavedSettings.Add(newSet);
            // Unlike New, the clone becomes the selection, which also updates the parent window.
            SelectedSettings = newSet;
            UpdateChanges();
        }

        private bool CommandNeedsSelectedSet(object parameter)
        {
            return (SelectedSettings != null);
        }

        #endregion
    }
}
