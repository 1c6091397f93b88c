/*
 * Window that shows the chassis backpanels for printing and prints them on request through the
 * view model's print command.
 */
using System.Collections.Generic;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.ViewModels;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.ViewModels.Commands;

namespace Nordevia.DiagSuite.Views.Windows
{
    public partial class BackpanelPrinterWindow
    {
        private readonly BackpanelPrinterViewModel _backpanelPrinterViewModel;

        /// <inheritdoc />
        public BackpanelPrinterWindow(List<ChassisViewModel> chassis, ISystemService systemService)
        {
            InitializeComponent();
            this.HandleDisposableViewModel();
            DataContext = _backpanelPrinterViewModel = new BackpanelPrinterViewModel(chassis, systemService);
        }

        public void PrintBackPanel()
        {
            // PrintControls is passed as the element to print. The command shows the print dialog
            // and prints only if the dialog is confirmed.
            _backpanelPrinterViewModel.PrintCommand.Execute(PrintControls);
        }
    }
}
