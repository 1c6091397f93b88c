/*
 * Picks the data template for each backpanel slot by resource key. Unfilled slots get the empty
 * template. Filled slots are looked up by their card class: by device code in the output or input
 * table, or by card name in the system table. Anything not found falls back to the unknown
 * template. Keys are resolved with FindResource from the container, so each named template must be
 * reachable from there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Nordevia.DiagSuite.ViewModels;

namespace Nordevia.DiagSuite.Selectors
{
    public class CardTemplateSelector : DataTemplateSelector
    {
        private static readonly Dictionary<int, string> OutputTemplateLookupDictionary = new Dictionary<int, string>
        {
            {0x6763, "ImageDp4CardTemplate"},
            {0x6766, "ImageDp4CardTemplate"},
        };

        /// <summary>
        /// JALNOVIO slots are created with the Input class, so their device codes are looked up in
        /// this table too.
        /// </summary>
        private static readonly Dictionary<int, string> InputTemplateLookupDictionary = new Dictionary<int, string>
        {
            {0x0133, "VisionRgbE2sCardTemplate"},       // VisionRGB-E12S-PCIE

            {0x0139, "UnknownCardTemplate"},            // FutureVision-4K
            {0x0144, "VisionSd8CardTemplate"},          // VisionSD8-PCle
            {0x0150, "VisionRgbE2sCardTemplate"},       // VisionRGB-E16s-PCle
            {0x0151, "UnknownCardTemplate"},            // FutureVision-12G
            {0x0153, "VisionDviDlCardTemplate"},        // VisionDVI-DL-PCle

            {0x0154, "VisionScSdi4CardTemplate"},       // VisionSC-SDI4-PCIE
            {0x0159, "UnknownCardTemplate"},            // FutureVision-8k
            {0x0161, "VisionHd4CardTemplate"},          // VisionHD4-PCIE

            {0x0167, "VisionAvSdiCardTemplate"},        // AV/SDI PCIE Rev B
            {0x0168, "VisionHd2JalnovioCardTemplate"},       // VisionHD2-JALNOVIO-PCle

            {0x0179, "VisionScDp2CardTemplate"},        // VisionSC-DP2-PCle
            {0x0182, "VisionHd4CardTemplate"},          // VisionHD4-PCle
            {0x0184, "VisionScSdi4CardTemplate"},       // VisionSC-SDI4-PCle
            {0x0186, "UnknownCardTemplate"},            // VisionAV-ASI-8B-PCle

            {0x0196, "UnknownCardTemplate"},
            {0x0197, "UnknownCardTemplate"},

            {0x0199, "UnknownCardTemplate"},

            {0x0200, "UnknownCardTemplate"},
            {0x0201, "UnknownCardTemplate"},

            {0x0204, "UnknownCardTemplate"},
            {0x0205, "UnknownCardTemplate"},

            {0x2183, "ActiveJalnovio"},
        };

        /// <summary>
        /// System slots are keyed by name, which the chassis view model builds as the baseboard
        /// product plus "_1" to "_3". It uses "UnknownMotherboard" when no product is read, and
        /// only that fallback name has entries here.
        /// </summary>
        private static readonly Dictionary<string, string> SystemTemplateLookupDictionary = new Dictionary<string, string>()
        {
            {"UnknownMotherboard_1", "UnknownCardTemplate"},
            {"UnknownMotherboard_2", "UnknownCardTemplate"},
            {"UnknownMotherboard_3", "UnknownCardTemplate"},
        };

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            var card = item as BackpanelSlotViewModel;

            if (element != null && card != null)
            {
                // Link slots are created with IsFilled false, so like empty slots they get the
                // empty template whatever their class.
                if (!(card?.IsFilled ?? false))
                {
                    return element.FindResource("EmptyCardTemplate") as DataTemplate;
                }

                // A card whose class matches but whose code is not in the table drops through the
                // later checks to the unknown template.
                if (card.CardClass == CardClass.Output && OutputTemplateLookupDictionary.TryGetValue(card.DeviceCode, out string outputTemplateLookup))
                {
                    return element.FindResource(outputTemplateLookup) as DataTemplate;
                }
                
                if (card.CardClass == CardClass.Input && InputTemplateLookupDictionary.TryGetValue(card.DeviceCode, out string inputTemplateLookup))
                {
                    return element.FindResource(inputTemplateLookup) as DataTemplate;
                }

                if (card.CardClass == CardClass.System && SystemTemplateLookupDictionary.TryGetValue(card.CardName, out string systemTemplateLookup))
                {
                    return element.FindResource(systemTemplateLookup) as DataTemplate;
                }

                return element.FindResource("UnknownCardTemplate") as DataTemplate;
            }

            // Items that are not slots, or a container that is not a FrameworkElement, are left to
            // the base selector.
            return base.SelectTemplate(item, container);
        }

    }
}
