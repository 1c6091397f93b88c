/*
 * Turns a backpanel slot into a border thickness so that neighbouring cards of the same class look
 * joined. The converter parameter gives the full border as a string. The left or right side drops
 * to 0 when the slot beside it in its chassis has the same card class. The slot's Chassis
 * back-reference supplies the ordered sibling list, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Converters
{
    public class SideBorderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null/correct values
            var backpanelSlot = value as BackpanelSlotViewModel;
            if (backpanelSlot == null) throw new InvalidOperationException("Could not convert value to a backpanel slot");

            var defaultBorder = parameter as string;
            if (defaultBorder == null) throw new InvalidOperationException("Could not convert converter parameter to a string");

            // The parameter may be any string the WPF ThicknessConverter parses, such as "2" or
            // "2,1,2,1". For "2,1,2,1" with a same-class neighbour only on the left, the result is
            // (0,1,2,1).
            var thicknessConverter = new ThicknessConverter();
            var thickness = thicknessConverter.ConvertFromString(defaultBorder) as Thickness?;

            if (!thickness.HasValue) throw new InvalidOperationException("Could not convert converter parameter to a border thickness value");

            // Get the siblings of this card
            var siblingCards = backpanelSlot.Chassis.Slots;
            var siblingCount = siblingCards.Count;
            var currentIndex = siblingCards.IndexOf(backpanelSlot);
            if (currentIndex == -1) throw new InvalidOperationException("Could not find slot in parent chassis");

            // The first slot has no left neighbour and the last has none on the right, so those
            // outer edges keep their full border.
            var sameClassOnLeft = currentIndex > 0 && siblingCards[currentIndex - 1].CardClass == backpanelSlot.CardClass;
            var sameClassOnRight = (currentIndex + 1) < siblingCount && siblingCards[currentIndex + 1].CardClass == backpanelSlot.CardClass;

            return new Thickness
            (
                sameClassOnLeft ? 0 : thickness.Value.Left,
                thickness.Value.Top,
                sameClassOnRight ? 0 : thickness.Value.Right,
                thickness.Value.Bottom
            );
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
