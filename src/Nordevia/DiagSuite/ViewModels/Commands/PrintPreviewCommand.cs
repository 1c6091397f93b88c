using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.ViewModels.Commands
{
    /// <summary>
    /// Builds the same document used for printing and shows it in a separate window, without
    /// printing it.
    /// </summary>
    public class PrintPreviewCommand : BaseViewModel, ICommand
    {
        private readonly BackpanelPrinterViewModel _backpanelPrinterViewModel;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PrintPreviewCommand class.
        /// </summary>
        /// <param name="backpanelPrinterViewModel"></param>
        public PrintPreviewCommand(BackpanelPrinterViewModel backpanelPrinterViewModel)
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
            // A parameter that is not a FrameworkElement throws at the cast; only null gets here
            // and returns.
            if (objectToPrint == null) return;

            // Setup our print dialog
            var printDialog = PrintUtilities.GetPrintDialog(_backpanelPrinterViewModel, objectToPrint);

            // Get our print document
            var printDocument = PrintUtilities.GetDocumentForElement(printDialog, _backpanelPrinterViewModel, objectToPrint);
            if (printDocument == null) return;

            // Show the document in a preview window
            var window = new Window
            {
                Title = "Print Preview",
                Content = new DocumentViewer
                {
                    Document = printDocument
                }
            };

            // Show is not modal, so several preview windows can be open at once.
            window.Show();
        }

        #endregion
    }
}
