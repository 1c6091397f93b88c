using System;
using System.Windows;
using Nordevia.DiagSuite.Utilities;
using System.Windows.Input;

namespace Nordevia.DiagSuite.ViewModels.Commands
{
    /// <summary>
    /// Prints the element after the user confirms the dialog, using any page range they chose.
    /// </summary>
    public class PrintCommand : BaseViewModel, ICommand
    {
        private readonly BackpanelPrinterViewModel _backpanelPrinterViewModel;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PrintCommand class.
        /// </summary>
        /// <param name="backpanelPrinterViewModel"></param>
        public PrintCommand(BackpanelPrinterViewModel backpanelPrinterViewModel)
        {
            _backpanelPrinterViewModel = backpanelPrinterViewModel;
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // Get the printable element
            var objectToPrint = (FrameworkElement)parameter;
            // A non FrameworkElement parameter throws at the cast instead of being skipped.
            if (objectToPrint == null) return;

            // Initialize the print dialog
            var printDialog = PrintUtilities.GetPrintDialog(_backpanelPrinterViewModel, objectToPrint);
            var dialogResult = printDialog.ShowDialog();
            // A cancelled or dismissed dialog gives false or null, and both end the command here.
            if (!dialogResult.GetValueOrDefault()) return;

            // Print the object
            var printDocument = PrintUtilities.GetDocumentForElement(printDialog, _backpanelPrinterViewModel, objectToPrint);
            if (printDocument == null) return;

            // Push the job over to the printer
            printDialog.PrintDocument(printDocument.DocumentPaginator, "System Backpanels");
        }

        #endregion

    }
}
