using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.ViewModels.Commands;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Holds the chassis to print and the page size; the print helpers change PageSize while they
    /// lay out and always restore A4 afterwards.
    /// </summary>
    public class BackpanelPrinterViewModel : BaseViewModel
    {
        private Size _pageSize;

        /// <summary>
        /// Construct a new backpanel printer viewmodel from a set of chassis
        /// </summary>
        /// <param name="chassis">The chassis to print</param>
        /// <param name="systemService">The system service reading the cards</param>
        public BackpanelPrinterViewModel(List<ChassisViewModel> chassis, ISystemService systemService)
        {
            PrintCommand = new PrintCommand(this);
            PrintPreviewCommand = new PrintPreviewCommand(this);
            PageSize = PrintUtilities.A4PageSize;

            // Builds a back panel model for each chassis in the order given, so printed order
            // follows the caller's list.
            Chassis = chassis.Select(c => new BackpanelChassisViewModel(c, systemService)).ToList();
        }
        
        /// <summary>
        /// Gets the print command
        /// </summary>
        public PrintCommand PrintCommand { get; }

        /// <summary>
        /// Gets the print preview command
        /// </summary>
        public PrintPreviewCommand PrintPreviewCommand { get; }

        /// <summary>
        /// Gets the active page size
        /// </summary>
        public Size PageSize
        {
            get => _pageSize;

            set
            {
                _pageSize = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the chassis that are to be printed
        /// </summary>
        public List<BackpanelChassisViewModel> Chassis { get; }
    }
}
