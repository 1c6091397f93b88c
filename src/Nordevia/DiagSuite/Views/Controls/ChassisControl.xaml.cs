/*
 * Shows a chassis in WPF. When HardwareSource is set to a non-null view model, the change callback
 * builds a tree view model from it through the factory and makes that the control's DataContext,
 * replacing any inherited one. Double-clicks on PCI card controls are passed on to
 * DoubleClickCommand, with the card's slot view model as the parameter.
 */
using Nordevia.DiagSuite.ViewModels;
using Nordevia.DiagSuite.ViewModels.Factories;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Nordevia.DiagSuite.Views.Controls
{
	/// <summary>
	/// Interaction logic for ChassisControl.xaml
	/// </summary>
	public partial class ChassisControl : UserControl
	{
		public static readonly DependencyProperty HardwareSourceProperty = DependencyProperty.Register("HardwareSource", typeof(ChassisViewModel), typeof(ChassisControl), new FrameworkPropertyMetadata(null, HardwareSourcePropertyChangedCallback));

		/// <summary>
		/// DisplayTag and ShowOverallResult default to true and IsHighlightable to false; this
		/// class never reads them itself.
		/// </summary>
		public static readonly DependencyProperty DisplayTagProperty = DependencyProperty.Register("DisplayTag", typeof(bool), typeof(ChassisControl), new FrameworkPropertyMetadata(true));

		public static readonly DependencyProperty ShowOverallResultProperty = DependencyProperty.Register("ShowOverallResult", typeof(bool), typeof(ChassisControl), new FrameworkPropertyMetadata(true));

		public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(ChassisControl), new FrameworkPropertyMetadata(null));

		public static readonly DependencyProperty IsHighlightableProperty = DependencyProperty.Register("IsHighlightable", typeof(bool), typeof(ChassisControl), new FrameworkPropertyMetadata(false));

		public ChassisControl()
		{
			InitializeComponent();
		}

		public ChassisViewModel HardwareSource
		{
			get { return (ChassisViewModel)GetValue(HardwareSourceProperty); }
			set { SetValue(HardwareSourceProperty, value); }
		}

		public ICommand DoubleClickCommand
		{
			get { return (ICommand)GetValue(DoubleClickCommandProperty); }
			set { SetValue(DoubleClickCommandProperty, value); }
		}

		public bool ShowOverallResult
		{
			get { return (bool)GetValue(ShowOverallResultProperty); }
			set { SetValue(ShowOverallResultProperty, value); }
		}

		public bool DisplayTag
		{
			get { return (bool)GetValue(DisplayTagProperty); }
			set { SetValue(DisplayTagProperty, value); }
		}

		public bool IsHighlightable
		{
			get { return (bool)GetValue(IsHighlightableProperty); }
			set { SetValue(IsHighlightableProperty, value); }
		}

		/// <summary>
		/// Only non-null values are converted, so setting HardwareSource back to null leaves the
		/// previously built DataContext in place.
		/// </summary>
		private static void HardwareSourcePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var control = dependencyObject as ChassisControl;

			if (control?.HardwareSource != null)
			{
				control.DataContext = SystemTreeViewModelFactory.CreateChassisFromHardware(null, control.HardwareSource);
			}
		}

		/// <summary>
		/// Does nothing unless the sender is a PciCardControl whose DataContext is a
		/// SystemTreeCardViewModel with a non-null slot, a command is set, and CanExecute accepts
		/// that slot; the command never receives the card itself.
		/// </summary>
		private void OnCardMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var slotViewModel = ((sender as PciCardControl)?.DataContext as SystemTreeCardViewModel)?.SlotViewModel;

			if (slotViewModel != null && DoubleClickCommand != null && DoubleClickCommand.CanExecute(slotViewModel))
			{
				DoubleClickCommand.Execute(slotViewModel);
			}
		}
	}
}
