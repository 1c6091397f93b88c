using System.Collections.Generic;
using System.Windows;
using Nordevia.DiagSuite.Extensions;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Views.Windows
{
    /// <summary>
    /// Shows the chassis, their cards and connectors with the output screens, in a zoom and pan view.
    /// </summary>
    public partial class SystemGraphWindow : Window
    {
        public SystemGraphWindow(VideoWallViewModel videoWall, List<ChassisViewModel> chassis)
        {
            InitializeComponent();
            this.HandleDisposableViewModel();
            DataContext = new SystemTreeViewModel(videoWall, chassis);
        }
    }
}
