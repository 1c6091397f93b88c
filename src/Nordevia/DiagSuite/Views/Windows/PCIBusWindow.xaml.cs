/*
 * Binds the window to a PCIBusTreeViewModel built from the three injected services, and resets
 * ZoomPanControl at construction and from a menu item.
 */
using Nordevia.DiagSuite.ViewModels;
using Nordevia.DiagSuite.Services.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Nordevia.DiagSuite.Views.Windows
{
    /// <summary>
    /// A window that shows the Details information for a set of PCI Devices.
    /// </summary>
    public partial class PCIBusWindow : Window
    {
        public PCIBusWindow(ISystemService systemService, IHardwareService hardwareService, IHardwareInformationService hardwareInfoService)
        {
            InitializeComponent();
            // Bindings declared in the window's XAML resolve against this view model.
            this.DataContext = new PCIBusTreeViewModel(systemService, hardwareService, hardwareInfoService);
            ResetView();
        }

        private void ResetView()
        {
            // ResetView is the single reset path shared by startup and the menu handler.
            ZoomPanControl.SetScale(1, 1);
            ZoomPanControl.SetTranslation(-10000, -10000);
        }

        private void OnResetViewMenuItemClick(object sender, RoutedEventArgs e)
        {
            ResetView();
        }

    }
}
