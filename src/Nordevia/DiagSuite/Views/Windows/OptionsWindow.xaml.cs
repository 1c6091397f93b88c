using System.Windows;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Views.Windows
{
    /// <summary>
    /// Shows the options pages; the view model handles closing with unsaved changes and is disposed when the window closes.
    /// </summary>
    public partial class OptionsWindow : Window
    {
        public OptionsWindow(ISettingsService settingsService, OverviewWindowViewModel overviewWindowViewModel)
        {
            InitializeComponent();
            this.HandleDisposableViewModel();
            DataContext = new OptionsWindowViewModel(settingsService, overviewWindowViewModel, this);
        }
    }
}
