/*
 * Builds the system-tree view models from hardware view models. A chassis becomes a tree node
 * whose cards are built from its slots in reverse order. Each card gets connector nodes chosen by
 * the concrete slot type, each carrying a validation result taken from the slot's capture, screen
 * or IP-config data, or a newly made error result when that lookup yields null. A connector
 * controlling several inputs becomes a parent whose children are split-out connectors, and whose
 * validation is a listening result keyed by input index. A non-null video wall adds an
 * output-screen child under each display connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Validation;

namespace Nordevia.DiagSuite.ViewModels.Factories
{
    public static class SystemTreeViewModelFactory
    {
        public static SystemTreeChassisViewModel CreateChassisFromHardware(VideoWallViewModel videoWall, ChassisViewModel chassis)
        {
            var chassisLevel = new SystemTreeChassisViewModel(chassis);

            // The cards are built in reverse slot order, so the last slot in the chassis becomes
            // the first card in the tree.
            var slotOrder = chassis.Slots.Reverse();

            foreach (var chassisSlot in slotOrder)
            {
                chassisLevel.Cards.Add(CreateCardFromHardware(videoWall, chassisSlot));
            }

            // Exactly six slots marks the chassis as Micro; any other count leaves whatever type
            // the constructor set.
            if (chassis.Slots.Count == 6)
            {
                chassisLevel.ChassisType = SystemTreeChassisType.Micro;
            }

            return chassisLevel;
        }

        /// <summary>
        /// The card type comes from DetermineCardType, and connectors are added by four independent
        /// type checks below. A slot matching none of them gets a card with no connectors.
        /// </summary>
        public static SystemTreeCardViewModel CreateCardFromHardware(VideoWallViewModel videoWall, ChassisSlotViewModel chassisSlot)
        {
            var cardLevel = new SystemTreeCardViewModel(chassisSlot, DetermineCardType(chassisSlot), null);

            if (chassisSlot is ChassisFilledCaptureSlotViewModel captureSlot)
            {
                foreach (var connectorInfo in captureSlot.CaptureCard.Info.Connectors)
                {
                    // A connector that controls no input gets no validation result and is added
                    // with the single-argument constructor.
                    if (connectorInfo.ControlledIndices.Count == 0)
                    {
                        cardLevel.Connectors.Add(new SystemTreeConnector(ConnectorTypeFromModel(connectorInfo.ConnectorType)));
                    }
                    else if (connectorInfo.ControlledIndices.Count == 1)
                    {
                        // The one controlled index selects the capture. For example, indices [3]
                        // read Captures[3]. An index past the end gives null through
                        // ElementAtOrDefault and ?., and that null is replaced by an error result.
                        var singleInputValidationResult = captureSlot.Captures.ElementAtOrDefault(connectorInfo.ControlledIndices.ElementAtOrDefault(0))?.ValidationResult;

                        if (singleInputValidationResult == null)
                        {
                            singleInputValidationResult = ValidationResult.ResultError(null, "Connector information not found");
                        }

                        cardLevel.Connectors.Add(new SystemTreeConnector(ConnectorTypeFromModel(connectorInfo.ConnectorType), singleInputValidationResult));
                    }
                    else // 2 or more
                    {
                        // The listening result starts as Success and gets one entry per controlled
                        // input. For example, indices 2 and 3 store results under "Connector2" and
                        // "Connector3". The children use the split-out type, not the parent's
                        // type.
                        var listeningValidation = new ListeningValidationResult(null, ValidationStatus.Success, null);
                        var containerContent = new List<object>();

                        foreach (var controlledIndex in connectorInfo.ControlledIndices)
                        {
                            var containedInputValidationResult = captureSlot.Captures.ElementAtOrDefault(controlledIndex)?.ValidationResult;

                            if (containedInputValidationResult == null)
                            {
                                containedInputValidationResult = ValidationResult.ResultError(null, "Connector information not found");
                            }

                            containerContent.Add(new SystemTreeConnector(ConnectorSplitOutType(connectorInfo.ConnectorType), containedInputValidationResult));

                            listeningValidation[$"Connector{controlledIndex}"] = containedInputValidationResult;
                        }

                        // AttachAll runs only after every child result has been stored under its
                        // key.
                        listeningValidation.AttachAll();

                        // create a parent connector containing all N sub connectors 
                        cardLevel.Connectors.Add(
                            new SystemTreeConnector(ConnectorTypeFromModel(connectorInfo.ConnectorType),
                                containerContent,
                                listeningValidation)
                            );
                    }
                }
            }

            if (chassisSlot is ChassisFilledDisplaySlotViewModel displaySlot)
            {
                foreach (var connectorInfo in displaySlot.DisplayCard.Info.Connectors)
                {
                    // Only the first controlled index picks the screen. If the index list is
                    // empty, ElementAtOrDefault(0) yields 0, so screen 0 is used.
                    var displayOutput = displaySlot.Screens.ElementAtOrDefault(connectorInfo.ControlledIndices.ElementAtOrDefault(0));

                    // Only the "Connection" group of the screen's validation is shown on the
                    // connector. A missing screen gives null here.
                    var validationResult = displayOutput?.ValidationResult.Groups["Connection"];

                    if (validationResult == null)
                    {
                        validationResult = ValidationResult.ResultError(null, "Connector information not found");
                    }


                    // With no video wall, the connector is a plain leaf. Otherwise it gets a
                    // single output-screen child built from the wall and the looked-up screen.
                    if (videoWall == null)
                    {
                        cardLevel.Connectors.Add(new SystemTreeConnector(ConnectorTypeFromModel(connectorInfo.ConnectorType), validationResult));
                    }
                    else
                    {
                        cardLevel.Connectors.Add(new SystemTreeConnector(
                            ConnectorTypeFromModel(connectorInfo.ConnectorType),
                            new[]
                            {
                                new SystemTreeOutputScreenViewModel(videoWall, displayOutput)
                            },
                            validationResult));
                    }
                }
            }


            if (chassisSlot is ChassisFilledJALNOVIOSlotViewModel jalnovioSlot)
            {
                foreach (var connectorInfo in jalnovioSlot.JalnovioCard.Info.Connectors)
                {
                    // The result comes from the slot's own validation, using the group named
                    // "IpConfig" plus the first controlled index. An empty index list gives
                    // "IpConfig0".
                    var validationResult = jalnovioSlot.ValidationResult.Groups[$"IpConfig{connectorInfo.ControlledIndices.ElementAtOrDefault(0)}"];

                    if (validationResult == null)
                    {
                        validationResult = ValidationResult.ResultError(null, "Connector information not found");
                    }

                    cardLevel.Connectors.Add(new SystemTreeConnector(ConnectorTypeFromModel(connectorInfo.ConnectorType), validationResult));
                }
            }

            // Such slots get exactly one Unknown connector, and no card info is read.
            if (chassisSlot is ChassisFilledOtherSlotViewModel otherSlot)
            {
                cardLevel.Connectors.Add(new SystemTreeConnector(SystemTreeConnectorType.Unknown));
            }

            return cardLevel;
        }



        /// <summary>
        /// Maps each listed model type to the tree type of the same name. Any other value maps to
        /// Unknown, so HDMI and DIN are never produced here.
        /// </summary>
        private static SystemTreeConnectorType ConnectorTypeFromModel(ConnectorType connectorType)
        {
            switch (connectorType)
            {
                case ConnectorType.DisplayPort: return SystemTreeConnectorType.DisplayPort;
                case ConnectorType.SDI: return SystemTreeConnectorType.SDI;
                case ConnectorType.HLink: return SystemTreeConnectorType.HLink;
                case ConnectorType.VGA: return SystemTreeConnectorType.VGA;
                case ConnectorType.AV: return SystemTreeConnectorType.AV;
                case ConnectorType.DVI: return SystemTreeConnectorType.DVI;
                case ConnectorType.Ethernet: return SystemTreeConnectorType.Ethernet;
                case ConnectorType.DSM59: return SystemTreeConnectorType.DSM59;
                case ConnectorType.DConnector: return SystemTreeConnectorType.DConnector;
                default: return SystemTreeConnectorType.Unknown;
            }
        }

        /// <summary>
        /// Gives the type of each child under a multi-input parent: DSM59 children are DVI,
        /// DConnector children are AV, and anything else is Unknown.
        /// </summary>
        private static SystemTreeConnectorType ConnectorSplitOutType(ConnectorType parentConnector)
        {
            switch (parentConnector)
            {
                case ConnectorType.DSM59: return SystemTreeConnectorType.DVI;
                case ConnectorType.DConnector: return SystemTreeConnectorType.AV;
                default: return SystemTreeConnectorType.Unknown;
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. Any slot not matched, including empty
        /// ones, becomes Other.
        /// </summary>
        private static SystemTreeCardType DetermineCardType(ChassisSlotViewModel chassisSlot)
        {
            if (chassisSlot is ChassisFilledCaptureSlotViewModel)
            {
                return SystemTreeCardType.Input;
            }
            else if (chassisSlot is ChassisFilledDisplaySlotViewModel)
            {
                return SystemTreeCardType.Output;
            }
            else if (chassisSlot is ChassisFilledJALNOVIOSlotViewModel)
            {
                return SystemTreeCardType.JALNOVIO;
            }
            else if (chassisSlot is ChassisFilledLinkSlotViewModel)
            {
                return SystemTreeCardType.Link;
            }
            else
                return SystemTreeCardType.Other;
        }
    }
}
