/*
 * Shows an element for true and collapses it for false or null.
 */
using System.Windows;

namespace Nordevia.DiagSuite.Converters
{
    public class BoolToVisibilityConverter : BaseBoolConverter
    {
        public BoolToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed)
        {
        }
    }
}
