/*
 * Wraps one chassis model for display and validation. Header, slot counts, and PSU, temperature
 * and fan readings are read live from the chassis's hardware monitor object, and each reading is
 * null when that object or its sub-record is missing. The constructor subscribes to the monitor's
 * PropertyChanged and Dispose removes that subscription. Slots are filled later by CreateSlots,
 * because each slot factory call receives the list of all chassis view models.
 * CreateValidationContext registers the EEPROM and Backplane entries and one validator per
 * reading, in the groups PSUInformation, Temperatures and FanSpeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels.Factories;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.ViewModels
{
    public class ChassisViewModel : ValidatableViewModel, INavigatableViewModel
    {
        #region Fields

        /// <summary>
        /// Source of Index, Info (name and slot count), Cards and the optional
        /// HardwareMonitorChassis that every reading property goes through.
        /// </summary>
        private readonly ChassisModel _chassis;
        private readonly ISettingsService _settingsService;
        private readonly ISystemService _systemService;
        private readonly IHardwareService _hardwareService;
        private readonly IHardwareInformationService _hardwareInformationService;
        private readonly IVideoWallService _videoWallService;

        #endregion

        #region Constructor

        /// <summary>
        /// The slots are made later by <see cref="CreateSlots"/>, once every chassis exists.
        /// </summary>
        public ChassisViewModel(ISettingsService settingsService, ISystemService systemService, IHardwareService hardwareService,
            IHardwareInformationService hardwareInformationService, IVideoWallService videoWallService, ChassisModel chassis)
        {
            _settingsService = settingsService;
            _systemService = systemService;
            _hardwareService = hardwareService;
            _hardwareInformationService = hardwareInformationService;
            _videoWallService = videoWallService;
            _chassis = chassis;

            // Starts empty, so TotalSlots is 0 until CreateSlots has run.
            Slots = new MTObservableCollection<ChassisSlotViewModel>();

            // A chassis without a hardware monitor has no events to forward, and all of its
            // reading properties return null.
            if (_chassis.HardwareMonitorChassis != null)
            {
                // The handler is removed again in Dispose; while it stays attached, the monitor
                // object keeps this view model reachable through the event.
                _chassis.HardwareMonitorChassis.PropertyChanged += ForwardPropertyChanged;
            }
        }

        #endregion

        #region Properties

        public INavigatableViewModel Parent { get; set; }

        /// <summary>
        /// A chassis named "Main" with index 2 gives "Main (Chassis 2)".
        /// </summary>
        public string NavigationName => $"{ChassisName} (Chassis {ChassisIndex})";

        #region Header

        public int ChassisIndex => _chassis.Index;

        public string ChassisName => _chassis.Info.Name;

        #endregion

        #region Slots

        public MTObservableCollection<ChassisSlotViewModel> Slots { get; }

        public int TotalSlots => Slots.Count();

        /// <summary>
        /// TakenSlots and FreeSlots split the slots by type, so together they always equal
        /// TotalSlots.
        /// </summary>
        public int TakenSlots => Slots.Count(slot => !(slot is ChassisEmptySlotViewModel));

        public int FreeSlots => Slots.Count(slot => slot is ChassisEmptySlotViewModel);

        #endregion

        #region EPROM Information

        /// <summary>
        /// Only checks that EPROM information exists, not what it contains.
        /// </summary>
        public bool IsEPROMValid => _chassis.HardwareMonitorChassis?.EPROMInformation != null;

        #endregion

        #region PSU Information

        public bool IsPsuInformationValid => _chassis.HardwareMonitorChassis?.PSUInformation != null;

        #endregion

        #region Temperatures

        /// <summary>
        /// True as soon as any one of the three sensors reports a value.
        /// </summary>
        public bool IsTemperaturesValid => TemperatureLeft != null || TemperatureMiddle != null || TemperatureRight != null;

        /// <summary>
        /// Each PSU value is null when there is no monitor or no PSU information.
        /// </summary>
        public int? PsuTemperature => _chassis.HardwareMonitorChassis?.PSUInformation?.Temperature;

        public int? PsuVoltagePlus12 => _chassis.HardwareMonitorChassis?.PSUInformation?.VoltagePlus12;

        public int? PsuVoltagePlus3_3 => _chassis.HardwareMonitorChassis?.PSUInformation?.VoltagePlus3_3;

        public int? PsuVoltage5VSB => _chassis.HardwareMonitorChassis?.PSUInformation?.Voltage5VSB;

        public int? PsuVoltagePlus5 => _chassis.HardwareMonitorChassis?.PSUInformation?.VoltagePlus5;

        public int? PsuVoltagePlus1_8 => _chassis.HardwareMonitorChassis?.PSUInformation?.VoltagePlus1_8;

        #endregion

        #region Fan Speeds

        public bool HasValidFanSpeeds => FanspeedLeft != null || FanspeedMiddle != null || FanspeedRight != null;

        /// <summary>
        /// With no EPROM information the fan counts as installed, so IsLeftFanValid then depends
        /// only on the reading. The fan validators in CreateValidationContext treat missing EPROM
        /// information as not connected.
        /// </summary>
        public bool IsLeftFanInstalled => _chassis.HardwareMonitorChassis?.EPROMInformation?.IsLeftFanConnected ?? true;

        public bool IsLeftFanValid => IsLeftFanInstalled && FanspeedLeft != null;

        public int? FanspeedLeft => _chassis.HardwareMonitorChassis?.FanspeedLeft;

        public bool IsMiddleFanInstalled => _chassis.HardwareMonitorChassis?.EPROMInformation?.IsMiddleFanConnected ?? true;

        public bool IsMiddleFanValid => IsMiddleFanInstalled && FanspeedMiddle != null;

        public int? FanspeedMiddle => _chassis.HardwareMonitorChassis?.FanspeedMiddle;

        public bool IsRightFanInstalled => _chassis.HardwareMonitorChassis?.EPROMInformation?.IsRightFanConnected ?? true;

        public bool IsRightFanValid => IsRightFanInstalled && FanspeedRight != null;

        public int? FanspeedRight => _chassis.HardwareMonitorChassis?.FanspeedRight;

        public int? TemperatureLeft => _chassis.HardwareMonitorChassis?.TemperatureLeft;

        public int? TemperatureMiddle => _chassis.HardwareMonitorChassis?.TemperatureMiddle;

        public int? TemperatureRight => _chassis.HardwareMonitorChassis?.TemperatureRight;

        #endregion

        #endregion

        /// <summary>
        /// Create slot list view model from slot list.
        /// </summary>
        /// <param name="allChassis">The list of all chassis viewmodels.</param>
        public void CreateSlots(List<ChassisViewModel> allChassis)
        {
            // Groups the cards by slot index. A missing key gives an empty group, so
            // FirstOrDefault passes null for that slot. If two cards share an index, only the
            // first one is used.
            var cardLookup = _chassis.Cards.ToLookup(card => card.SlotIndex);
            // Slots are numbered from 1 to SlotCount. With SlotCount 4 the slots are 1, 2, 3 and
            // 4, and a card with SlotIndex 0 or 5 gets no slot. The list is built in full before
            // the old slots are cleared.
            var newSlots = Enumerable.Range(1, _chassis.Info.SlotCount).Select(slotIdx => ChassisSlotViewModelFactory.CreateView(allChassis, _settingsService, _systemService, _hardwareService, _hardwareInformationService, _videoWallService, _chassis.Index, slotIdx, this, cardLookup[slotIdx].FirstOrDefault())).ToList();

            // Clearing and re-adding replaces the slots on repeated calls instead of appending.
            // The collection instance itself is kept, so bindings to Slots keep working.
            Slots.Clear();
            foreach(ChassisSlotViewModel slot in newSlots)
            {
                Slots.Add(slot);
            }
        }

        /// <summary>
        /// Create all the validatables for <see cref="ChassisViewModel"/>.
        /// </summary>
        /// <param name="context">The context in which the validatables should be created.</param>
        public override void CreateValidationContext(ValidationContext context)
        {
            // The EPROM information is read once here. The EEPROM and fan validators use this
            // snapshot and not the monitor's state at validation time.
            var epromInfo = _chassis.HardwareMonitorChassis?.EPROMInformation;

            // Fails with the unprogrammed-EEPROM rule when the snapshot is null, and succeeds
            // otherwise.
            context.AttachProperty("EEPROM")
                   .SetValidator(() => (epromInfo == null) ? 
                   CreateResultForRule(ValidationRule.ChassisHasUnprogrammedEEPROM) : 
                   CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // Each PSU validator listens for changes to its own property name and reads the live
            // value through the lambda. These use the PSU parameter form, which takes no platform
            // or slot count.
            context.AttachProperty(nameof(PsuTemperature))
                   .AddPropertyChangedListener(nameof(PsuTemperature))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.Temperature,
                        () => PsuTemperature));

            context.AttachProperty(nameof(PsuVoltagePlus12))
                   .AddPropertyChangedListener(nameof(PsuVoltagePlus12))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.VoltagePlus12,
                        () => PsuVoltagePlus12));

            context.AttachProperty(nameof(PsuVoltagePlus3_3))
                   .AddPropertyChangedListener(nameof(PsuVoltagePlus3_3))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.VoltagePlus3_3,
                        () => PsuVoltagePlus3_3));

            context.AttachProperty(nameof(PsuVoltage5VSB))
                   .AddPropertyChangedListener(nameof(PsuVoltage5VSB))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.Voltage5VSB,
                        () => PsuVoltage5VSB));

            context.AttachProperty(nameof(PsuVoltagePlus5))
                   .AddPropertyChangedListener(nameof(PsuVoltagePlus5))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.VoltagePlus5,
                        () => PsuVoltagePlus5));

            context.AttachProperty(nameof(PsuVoltagePlus1_8))
                   .AddPropertyChangedListener(nameof(PsuVoltagePlus1_8))
                   .AddGroup("PSUInformation")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisPsuParameter.VoltagePlus1_8,
                        () => PsuVoltagePlus1_8));

            // The temperature validators also receive the platform and TotalSlots. Both are
            // evaluated now, at registration, so a context created before CreateSlots passes 0
            // slots.
            context.AttachProperty(nameof(TemperatureLeft))
                   .AddPropertyChangedListener(nameof(TemperatureLeft))
                   .AddGroup("Temperatures")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisParameter.TemperatureLeft,
                        _hardwareService.GetPlatform(),
                        TotalSlots,
                        () => TemperatureLeft));

            context.AttachProperty(nameof(TemperatureMiddle))
                   .AddPropertyChangedListener(nameof(TemperatureMiddle))
                   .AddGroup("Temperatures")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisParameter.TemperatureMiddle,
                        _hardwareService.GetPlatform(),
                        TotalSlots,
                        () => TemperatureMiddle));

            context.AttachProperty(nameof(TemperatureRight))
                   .AddPropertyChangedListener(nameof(TemperatureRight))
                   .AddGroup("Temperatures")
                   .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService,
                        ChassisParameter.TemperatureRight,
                        _hardwareService.GetPlatform(),
                        TotalSlots,
                        () => TemperatureRight));

            // There are three outcomes. If the EPROM snapshot reports the fan as connected, the
            // reading is range-checked. If the fan is not connected, or there is no EPROM
            // information, but a speed is reported, the fan is unexpected. Otherwise the check
            // succeeds. For example, a null snapshot with FanspeedLeft 1200 gives
            // ChassisFoundFanWhereUnexpected.
            context.AttachProperty(nameof(FanspeedLeft))
                   .AddPropertyChangedListener(nameof(FanspeedLeft))
                   .AddGroup("FanSpeeds")
                   .SetValidator(() => 
                   {
                       // A new HardwareParameterValidator is built on every run, so TotalSlots and
                       // the platform are read when validation happens, unlike the temperature
                       // validators.
                       if (epromInfo?.IsLeftFanConnected ?? false)
                           return new HardwareParameterValidator(this, _hardwareInformationService,
                                ChassisParameter.FanSpeedLeft,
                                _hardwareService.GetPlatform(),
                                TotalSlots,
                                () => FanspeedLeft).Validate();

                       if (FanspeedLeft != null)
                           return CreateResultForRule(ValidationRule.ChassisFoundFanWhereUnexpected);

                       return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                   });

            // Follows the same three-way rule as the left fan, using the middle-fan flag and
            // reading.
            context.AttachProperty(nameof(FanspeedMiddle))
                   .AddPropertyChangedListener(nameof(FanspeedMiddle))
                   .AddGroup("FanSpeeds")
                   .SetValidator(() =>
                   {
                       if (epromInfo?.IsMiddleFanConnected ?? false)
                           return new HardwareParameterValidator(this, _hardwareInformationService,
                                ChassisParameter.FanSpeedMiddle,
                                _hardwareService.GetPlatform(),
                                TotalSlots,
                                () => FanspeedMiddle).Validate();

                       if (FanspeedMiddle != null)
                           return CreateResultForRule(ValidationRule.ChassisFoundFanWhereUnexpected);

                       return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                   });

            // Follows the same three-way rule as the left fan, using the right-fan flag and
            // reading.
            context.AttachProperty(nameof(FanspeedRight))
                   .AddPropertyChangedListener(nameof(FanspeedRight))
                   .AddGroup("FanSpeeds")
                   .SetValidator(() =>
                   {
                       if (epromInfo?.IsRightFanConnected ?? false)
                           return new HardwareParameterValidator(this, _hardwareInformationService,
                                ChassisParameter.FanSpeedRight,
                                _hardwareService.GetPlatform(),
                                TotalSlots,
                                () => FanspeedRight).Validate();

                       if (FanspeedRight != null)
                           return CreateResultForRule(ValidationRule.ChassisFoundFanWhereUnexpected);

                       return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                   });

            // Registered so that the backplane appears in the results, and it always passes.
            context.AttachProperty("Backplane")
                   .SetValidator(new ConstantSuccessValidator(this));
        }

        protected override void Dispose(bool disposing)
        {
            // A repeated Dispose returns here, so the handler is not removed twice and the base
            // class is not disposed again.
            if (_isDisposed)
                return;

            // The handler is removed only on an explicit Dispose, and only when a monitor exists,
            // matching the conditional subscription in the constructor.
            if (disposing && _chassis.HardwareMonitorChassis != null)
            {
                _chassis.HardwareMonitorChassis.PropertyChanged -= ForwardPropertyChanged;
            }

            base.Dispose(disposing);
        }
    }
}
