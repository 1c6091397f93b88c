/*
 * Keeps a pending name and default flag for one settings set apart from its model until Save
 * writes them in and passes the model to the settings service. Each edit sets HasUnsavedChanges,
 * which makes the owning page recompute its own flag. The name and default setters check the
 * page's SavedSettings to keep names distinct and to move the default between sets.
 */
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    public class OverviewOptionSettingsViewModel : BaseViewModel
    {
        #region Variables

        private readonly OverviewOptionsWindowViewModel _parent;
        private readonly ISettingsService _settingsService;
        private readonly SettingsSetModel _settingsSet;
        private bool _hasUnsavedChanges;
        private string _currentName;
        private bool _currentIsDefault;
        /// <summary>
        /// Name the set was last persisted under; it differs from _currentName after an unsaved
        /// rename.
        /// </summary>
        private string _storedName;

        #endregion

        #region Constructors

        public OverviewOptionSettingsViewModel(OverviewOptionsWindowViewModel parent, ISettingsService settingsService, SettingsSetModel settingsSet)
        {
            _parent = parent;
            _settingsService = settingsService;

            _settingsSet = settingsSet;
            _storedName = settingsSet.Name;
            _currentName = settingsSet.Name;
            _currentIsDefault = settingsSet.IsDefault;
        }

        #endregion

        #region Properties

        public SettingsSetModel SettingsSet => _settingsSet;

        public bool HasUnsavedChanges
        {
            get { return _hasUnsavedChanges; }
            // The field is set before the parent is told, so UpdateChanges sees the new value when
            // it scans all sets.
            private set
            {
                _hasUnsavedChanges = value;
                OnPropertyChanged("HasUnsavedChanges");
                _parent.UpdateChanges();
            }
        }

        public string SettingsSetName
        {
            get { return _currentName; }
            set
            {
                if (value == _currentName) { return; }
                // A name another set already shows is refused silently, and the old name stays.
                if (_parent.SavedSettings.Any(set => (set.SettingsSetName == value)))
                {
                    return;
                }

                _currentName = value;
                OnPropertyChanged("SettingsSetName");
                HasUnsavedChanges = true;
            }
        }

        public bool IsDefault
        {
            get { return _currentIsDefault; }
            set
            {
                if (value == _currentIsDefault) { return; }

                if (value)
                {
                    _currentIsDefault = true;
                    OnPropertyChanged("IsDefault");

                    HasUnsavedChanges = true;
                    // The other sets accept false through their own setter because this set is now
                    // default.
                    _parent.SavedSettings.Where(set => this != set).ToList().ForEach(set => set.IsDefault=false);
                    return;
                }

                // Clearing is refused unless some other set is already default, so this setter
                // cannot leave the list without one.
                if (_parent.SavedSettings.Where(set => this != set).Any(set => set.IsDefault))
                {
                    _currentIsDefault = false;
                    OnPropertyChanged("IsDefault");
                    HasUnsavedChanges = true;
                }
            }
        }

        #endregion

        #region Methods

        public void Delete()
        {
            if (IsDefault)
            {
                // Hands the default to the first other set before removal; with no other set First
                // throws, which DeleteCommandCanExecute prevents by requiring more than one set.
                _parent.SavedSettings.First(set => this != set).IsDefault = true;
            }
            _settingsService.DeleteSetings(_settingsSet.Name);
        }

        public void Save()
        {
            _settingsSet.Name = _currentName;
            _settingsSet.IsDefault = _currentIsDefault;
            // Both names go to the service so a rename finds its stored entry: stored "A" renamed
            // to "B" gives UpdateSetings("A", "B", model), and then _storedName is "B".
            _settingsService.UpdateSetings(_storedName, _currentName, _settingsSet);
            _storedName = _settingsSet.Name;
            HasUnsavedChanges = false;
        }

        public void SaveSubitems()
        {
            // Writes the model under its stored name and leaves pending name and default edits
            // out.
            _settingsService.UpdateSetings(_storedName, _storedName, _settingsSet);
        }

        public OverviewOptionSettingsViewModel Clone()
        {
            // Only ValidationDatabase is taken from the source; the name and default flag come
            // from the newly created model.
            var newSet = _settingsService.CreateSettings();
            newSet.ValidationDatabase = _settingsSet.ValidationDatabase.Clone();
            return new OverviewOptionSettingsViewModel(_parent, _settingsService, newSet);
        }

        #endregion
    }
}
