/*
 * Keeps the selected PCI device and republishes selection changes. SelectedPCIDeviceChanged
 * receives the inner tree's change, stores the new value in SelectedItem, which raises
 * PropertyChanged, and then raises the bubbling SelectedItemChanged routed event with the same old
 * and new values.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.Views.Controls
{
    /// <summary>
    /// A UserControl that displays a set of PCI Devices in a tree-level view.
    /// </summary>
    public partial class PCIBusTreeView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Bubbling strategy: the event travels from this control up through its ancestors, so a
        /// containing element can handle it without a direct reference.
        /// </summary>
        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent(
           name: "SelectedItemChanged",
           routingStrategy: RoutingStrategy.Bubble,
           handlerType: typeof(RoutedPropertyChangedEventHandler<object>),
           ownerType: typeof(PCIBusTreeView));

        /// <summary>
        /// The CLR event wrapper forwards to AddHandler and RemoveHandler, so += and XAML
        /// subscriptions go through the routed-event system.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private IPCIDeviceViewModel _selectedItem;

        public IPCIDeviceViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // There is no equality check, so assigning the current value still raises
                // PropertyChanged.
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public PCIBusTreeView()
        {
            this.InitializeComponent();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null test skips raising when nothing has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SelectedPCIDeviceChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The as cast yields null when the new value is not an IPCIDeviceViewModel, so
            // SelectedItem is cleared instead of throwing.
            SelectedItem = e.NewValue as IPCIDeviceViewModel;

            // Wire the selection-changed event from the tree view out so consumers can make use of it
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, SelectedItemChangedEvent));
        }

    }
}
