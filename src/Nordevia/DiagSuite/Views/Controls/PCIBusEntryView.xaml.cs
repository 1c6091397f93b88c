using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Nordevia.DiagSuite.Views.Controls
{
    /// <summary>
    /// A UserControl that shows a collection of information relevant to a particular PCI Device, and 
    /// its corresponding driver.
    /// </summary>
    public partial class PCIBusEntryView : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the pciFields and driverFields lists; the class adds nothing
        /// else.
        /// </summary>
        public PCIBusEntryView()
        {
            this.InitializeComponent();
        }

    }
}
