/*
 * Collapses an element for true and shows it for false or null.
 */
using System.Windows;

namespace Nordevia.DiagSuite.Converters
{
    public class InvertedBoolToVisibilityConverter : BaseBoolConverter
    {
        public InvertedBoolToVisibilityConverter() : base(Visibility.Collapsed, Visibility.Visible)
        {
        }
    }
}
