using System.Windows;
using InstallerUI.ViewModels;
using InstallerUI.Models;

namespace InstallerUI.Views
{
    /// <summary>
    ///     The main window of the installer. Its data context is an InstallViewModel built on the
    ///     bootstrapper model.
    /// </summary>
    public partial class InstallView : Window
    {
        public InstallView(BootstrapperModel model)
        {
            InitializeComponent();
            InstallViewModel viewModel = new InstallViewModel(model);
            this.DataContext = viewModel;
            // Execute runs with a null parameter without consulting CanExecute, and args.Cancel is
            // left unchanged, so the window closes regardless of what the command does.
            this.Closing += (object sender, System.ComponentModel.CancelEventArgs args) =>
            {
                // Perform the same as the user pressing the user action button if the main
                // window is closed
                viewModel.UserActionButtonCommand.Execute(null);
            };
        }
    }
}
