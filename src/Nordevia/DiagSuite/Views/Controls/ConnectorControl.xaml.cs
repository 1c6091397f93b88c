/*
 * Shows one connector in WPF, chosen by the ConnectorType dependency property; the code-behind
 * only loads the XAML and holds that value.
 */
using Nordevia.DiagSuite.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Nordevia.DiagSuite.Views.Controls
{
	/// <summary>
	/// Interaction logic for ConnectorControl.xaml
	/// </summary>
	public partial class ConnectorControl : UserControl
	{
		/// <summary>
		/// Defaults to DVI, so a control with no ConnectorType set reports DVI.
		/// </summary>
		public static readonly DependencyProperty ConnectorTypeProperty = DependencyProperty.Register("ConnectorType", typeof(SystemTreeConnectorType), typeof(ConnectorControl), new PropertyMetadata(SystemTreeConnectorType.DVI));

		public ConnectorControl()
		{
			InitializeComponent();
		}

		public SystemTreeConnectorType ConnectorType
		{
			get { return (SystemTreeConnectorType)GetValue(ConnectorTypeProperty); }
			set { SetValue(ConnectorTypeProperty, value); }
		}
	}
}
