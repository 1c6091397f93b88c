using System.Windows;

namespace Nordevia.DiagSuite.Views.Windows
{
    /// <summary>
    /// The main window; its DataContext is the OverviewWindowViewModel, which the App creates and disposes.
    /// </summary>
    public partial class OverviewWindow : Window
    {
        public OverviewWindow()
        {
            InitializeComponent();
        }
    }
}
