/*
 * Holds one slot of a printed backpanel: its chassis, whether it is filled and recognised, its
 * card class, device code and name, and the range of connector numbers it covers. Each settable
 * property raises a change notice. A static factory per slot kind fills in a consistent set of
 * values. The template selector reads IsFilled, CardClass, DeviceCode and CardName, and the
 * side-border converter reads Chassis and CardClass.
 */
namespace Nordevia.DiagSuite.ViewModels
{
    public class BackpanelSlotViewModel : BaseViewModel
    {
        /// <summary>
        /// Back-reference to the owning chassis. The side-border converter finds a slot's
        /// neighbours through the chassis Slots list, so the slot must be in that list.
        /// </summary>
        private BackpanelChassisViewModel _chassis;
        private bool _isKnown;
        private bool _isFilled;
        private CardClass _cardClass;
        private int _deviceCode;
        private string _cardName;
        private int _baseConnectorIndex;
        private int _maxConnectorIndex;

        public BackpanelChassisViewModel Chassis
        {
            get => _chassis;

            set
            {
                _chassis = value;
                OnPropertyChanged();
            }
        }

        public bool IsKnown
        {
            get => _isKnown;

            set
            {
                _isKnown = value;
                OnPropertyChanged();
            }
        }

        public bool IsFilled
        {
            get => _isFilled;

            set
            {
                _isFilled = value;
                OnPropertyChanged();
            }
        }

        public CardClass CardClass
        {
            get => _cardClass;

            set
            {
                _cardClass = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These flags are worked out from CardClass on each read and raise no change notice of
        /// their own. The factories set CardClass once, at creation.
        /// </summary>
        public bool IsOutputCard => CardClass == CardClass.Output;

        public bool IsInputCard => CardClass == CardClass.Input;

        public bool IsSystemCard => CardClass == CardClass.System;

        public bool IsOtherCard => CardClass == CardClass.Other;

        public int DeviceCode
        {
            get => _deviceCode;

            set
            {
                _deviceCode = value;
                OnPropertyChanged();
            }
        }

        public string CardName
        {
            get => _cardName;

            set
            {
                _cardName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Connector numbers run separately for input and output cards across one chassis. The
        /// chassis view model gives a card with four connectors, after six earlier ones, the range
        /// 6 to 9.
        /// </summary>
        public int BaseConnectorIndex
        {
            get => _baseConnectorIndex;

            set
            {
                _baseConnectorIndex = value;
                OnPropertyChanged();
            }
        }

        public int MaxConnectorIndex
        {
            get => _maxConnectorIndex;

            set
            {
                _maxConnectorIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only when the range spans more than one number: 6 to 9 gives true, and 6 to 6 gives
        /// false.
        /// </summary>
        public bool HasMultipleConnectors => BaseConnectorIndex != MaxConnectorIndex;

        /// <summary>
        /// An empty slot is known but unfilled, with class Other. The chassis view model also uses
        /// it as padding around the system slots.
        /// </summary>
        public static BackpanelSlotViewModel CreateEmptySlot(BackpanelChassisViewModel chassis)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = false,
                CardClass = CardClass.Other,
                DeviceCode = 0,
                CardName = string.Empty,
                BaseConnectorIndex = 0,
                MaxConnectorIndex = 0
            };
        }

        /// <summary>
        /// An unrecognised card is filled but not known. The selector has no table for class Other,
        /// so it shows the unknown template.
        /// </summary>
        public static BackpanelSlotViewModel CreateUnknownSlot(BackpanelChassisViewModel chassis)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = false,
                IsFilled = true,
                CardClass = CardClass.Other,
                DeviceCode = 0,
                CardName = string.Empty,
                BaseConnectorIndex = 0,
                MaxConnectorIndex = 0
            };
        }

        /// <summary>
        /// The name given here is what the template selector looks up for system slots; the device
        /// code stays 0.
        /// </summary>
        public static BackpanelSlotViewModel CreateSystemSlot(BackpanelChassisViewModel chassis, string deviceName)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = true,
                CardClass = CardClass.System,
                DeviceCode = 0,
                CardName = deviceName,
                BaseConnectorIndex = 0,
                MaxConnectorIndex = 0
            };
        }

        /// <summary>
        /// Capture cards are Input class and carry the connector range passed in; display cards
        /// below are the Output counterpart.
        /// </summary>
        public static BackpanelSlotViewModel CreateCaptureSlot(BackpanelChassisViewModel chassis, string cardName, int deviceCode, int baseConnectorIndex, int maxConnectorIndex)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = true,
                CardClass = CardClass.Input,
                DeviceCode = deviceCode,
                CardName = cardName,
                BaseConnectorIndex = baseConnectorIndex,
                MaxConnectorIndex = maxConnectorIndex
            };
        }

        public static BackpanelSlotViewModel CreateDisplaySlot(BackpanelChassisViewModel chassis, string cardName, int deviceCode, int baseConnectorIndex, int maxConnectorIndex)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = true,
                CardClass = CardClass.Output,
                DeviceCode = deviceCode,
                CardName = cardName,
                BaseConnectorIndex = baseConnectorIndex,
                MaxConnectorIndex = maxConnectorIndex
            };
        }

        /// <summary>
        /// These slots are Input class like capture cards but always cover connector 0 only.
        /// </summary>
        public static BackpanelSlotViewModel CreateJalnovioSlot(BackpanelChassisViewModel chassis, string cardName, int deviceCode)
        {
            return new BackpanelSlotViewModel
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = true,
                CardClass = CardClass.Input,
                DeviceCode = deviceCode,
                CardName = cardName,
                BaseConnectorIndex = 0,
                MaxConnectorIndex = 0
            };
        }

        /// <summary>
        /// A link slot keeps its name and Input class but is marked unfilled, so the template
        /// selector gives it the empty template.
        /// </summary>
        public static BackpanelSlotViewModel CreateLinkSlot(BackpanelChassisViewModel chassis, string cardName)
        {
            return new BackpanelSlotViewModel()
            {
                Chassis = chassis,
                IsKnown = true,
                IsFilled = false,
                CardClass = CardClass.Input,
                DeviceCode = 0,
                CardName = cardName,
                BaseConnectorIndex = 0,
                MaxConnectorIndex = 0
            };
        }
    }
}
