/*
 * A WPF user control that loads its XAML layout on construction and exposes two boolean dependency
 * properties, defaulting to false, for markup to set or bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace Nordevia.DiagSuite.Views.Controls
{
    /// <summary>
    /// Interaction logic for PciCardControl.xaml
    /// </summary>
    public partial class PciCardControl : UserControl
    {
        /// <summary>
        /// Dependency properties let XAML bind, style or animate these flags; the metadata sets the
        /// default false.
        /// </summary>
        public static readonly DependencyProperty IsDetailsProperty = DependencyProperty.Register("IsDetails", typeof(bool), typeof(PciCardControl), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsHighlightableProperty = DependencyProperty.Register("IsHighlightable", typeof(bool), typeof(PciCardControl), new FrameworkPropertyMetadata(false));
        public PciCardControl()
        {
            InitializeComponent();

        }
        /// <summary>
        /// Bindings and XAML setters call SetValue directly, so logic added to this wrapper would
        /// not run for them.
        /// </summary>
        public bool IsDetails
        {
            get
            {
                return (bool)GetValue(IsDetailsProperty);
            }
            set
            {
                SetValue(IsDetailsProperty, value);
            }
        }
        public bool IsHighlightable
        {
            get
            {
                return (bool)GetValue(IsHighlightableProperty);
            }
            set
            {
                SetValue(IsHighlightableProperty, value);
            }
        }
    }
}
