/*
 * Backs an options window that lists settings pages, narrows that list by a search text, and saves
 * or resets the page in view. The constructor builds three pages and listens to each for
 * HasUnsavedChanges, which together with CurrentPage decides whether ApplyCommand can run. Apply
 * and reset act on the current page only, after a Yes in a confirmation box, while closing the
 * window checks every page and offers to save them all. Dispose undoes the window and page
 * subscriptions and disposes the pages.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Nordevia.DiagSuite.Resources;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.ViewModels.Commands;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Nordevia.DiagSuite.ViewModels
{
    public class OptionsWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so CancelCommand can close the window and Dispose can detach the Closing handler.
        /// </summary>
        private readonly Window _window;
        private IOptionsWindowPageViewModel _currentPage;
        private string _filterText;
        private OverviewOptionSettingsViewModel _selectedSettings;

        public OptionsWindowViewModel(ISettingsService settingsService, OverviewWindowViewModel overviewWindowViewModel, Window window)
        {
            _window = window;
            _window.Closing += WindowOnClosing;
            // The commands are created first because the CurrentPage setter, run further down,
            // raises ApplyCommand's can-execute change.
            ResetDefaultsCommand = new RelayCommand(ResetDefaultsCommandExecute);
            ApplyCommand = new RelayCommand(ApplyCommandExecute, ApplyCommandCanExecute);
            CancelCommand = new RelayCommand(CancelCommandExecute);

            OverviewWindowViewModel = overviewWindowViewModel;
            AllPages = new List<IOptionsWindowPageViewModel>
            {
                new OverviewOptionsWindowViewModel(this, settingsService),
                new ValidationOptionsWindowViewModel(this, overviewWindowViewModel.ValidationContext),
                new PerformanceOptionsWindowViewModel(this)
            };

            // Page changes reach this view model only through this subscription, which Dispose
            // removes again.
            AllPages.ForEach(page => page.PropertyChanged += PageOnPropertyChanged);

            FilteredPages = new MTObservableCollection<IOptionsWindowPageViewModel>();

            // FilteredPages must exist before FilterPages runs; with FilterText still null,
            // FilterPages puts every page into it.
            CurrentPage = AllPages.FirstOrDefault();
            FilterPages();
        }

        public RelayCommand ResetDefaultsCommand { get; }
        public RelayCommand ApplyCommand { get; }
        public RelayCommand CancelCommand { get; }

        public OverviewWindowViewModel OverviewWindowViewModel { get; }

        public List<IOptionsWindowPageViewModel> AllPages { get; }

        public OverviewOptionSettingsViewModel SelectedSettings
        {
            get { return _selectedSettings; }
            set
            {
                _selectedSettings = value;
                OnPropertyChanged();
            }
        }

        public MTObservableCollection<IOptionsWindowPageViewModel> FilteredPages { get; }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                OnPropertyChanged();
                FilterPages();
            }
        }

        public IOptionsWindowPageViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                OnPropertyChanged();

                // update can execute in-case of unsaved changes
                ApplyCommand.RaiseCanExecuteChangedEvent();
            }
        }

        private void WindowOnClosing(object sender, CancelEventArgs e)
        {
            // With no page holding unsaved changes the window closes without asking.
            if (!AllPages.Any(page => page.HasUnsavedChanges))
            {
                return;
            }

            // Yes saves every page and lets the close go on, No closes and drops the changes, and
            // Cancel keeps the window open.
            DialogResult result =  MessageBox.Show("You have unsaved settings. Do you want to save them first?", Strings.AppName, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                AllPages.ForEach(page => page.ApplyChanges());
            }
            else if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        private void PageOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any page, not only the current one, can trigger this, since the can-execute check
            // reads the current page's flag at call time.
            if (e.PropertyName == "HasUnsavedChanges")
            {
                ApplyCommand.RaiseCanExecuteChangedEvent();
            }
        }

        #region Command Methods

        private void ResetDefaultsCommandExecute(object parameter)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to reset all options back to defaults?",
                Strings.AppName, System.Windows.Forms.MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                // Only the page in view is reset; nothing happens when there is no current page or
                // the answer is No or Cancel.
                CurrentPage?.ResetDefaults();
            }
        }

        private void ApplyCommandExecute(object parameter)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to save changes?", Strings.AppName,
                System.Windows.Forms.MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
            {
                CurrentPage?.ApplyChanges();
            }
        }

        private bool ApplyCommandCanExecute(object parameter)
        {
            // False when no page is selected, so Apply stays disabled.
            return CurrentPage?.HasUnsavedChanges ?? false;
        }

        private void CancelCommandExecute(object parameter)
        {
            _window.Close();
        }

        private void FilterPages()
        {
            // An empty or whitespace-only filter shows all pages; otherwise each page decides
            // through ContainsOption whether it matches.
            var matchingPages = string.IsNullOrWhiteSpace(FilterText) ?
                AllPages.ToList() :
                AllPages.Where(page => page.ContainsOption(FilterText)).ToList();

            // CurrentPage is read before the collection is cleared and assigned back after it is
            // refilled, so the page in view is kept whether or not it is among the matches; the
            // assignment also raises PropertyChanged and re-evaluates ApplyCommand.
            var currentPage = CurrentPage;
            FilteredPages.Clear();
            matchingPages.ForEach(page => FilteredPages.Add(page));
            CurrentPage = currentPage;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns at once.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _window.Closing -= WindowOnClosing;
                AllPages.ForEach(page =>
                {
                    page.PropertyChanged -= PageOnPropertyChanged;
                    page.Dispose();
                });
            }

            base.Dispose(disposing);
        }
    }
}
