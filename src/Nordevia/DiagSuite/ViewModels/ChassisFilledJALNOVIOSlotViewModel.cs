/*
 * Presents one chassis slot that holds a JALNOVIO card, reading identity, firmware, driver, load,
 * temperatures and a pair of network configurations straight from the card model on every property
 * get. The constructor subscribes to change events on the hardware monitor and on each network
 * configuration, and Dispose detaches the same handlers. CreateValidationContext registers every
 * shown property with a group and a validator; the load, temperature and network validators re-run
 * when their listened property names are raised. ConfigOnPropertyChanged turns a configuration's
 * IsValid change into change notifications for IPConfig and both per-interface flags, which drives
 * the two network validators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels.Interfaces;
using SDK.HWMonitorManaged;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// View of a chassis slot holding an JALNOVIO card, which exposes the card's identity, firmware,
    /// driver, load, temperatures and two network settings for validation and navigation.
    /// </summary>
    public class ChassisFilledJALNOVIOSlotViewModel : ChassisFilledSlotViewModel, INavigatableViewModel
    {
        /// <summary>
        /// Set once in the constructor to the same card passed to the base class; every property
        /// below reads through it, so values are always current rather than cached.
        /// </summary>
        protected JALNOVIOCardModel _jalnovioCard;
        public JALNOVIOCardModel JalnovioCard => _jalnovioCard;
        /// <summary>
        /// Only used to build the five HardwareParameterValidator instances in
        /// CreateValidationContext.
        /// </summary>
        private readonly IHardwareInformationService _hardwareInformationService;

        public ChassisFilledJALNOVIOSlotViewModel(IHardwareInformationService hardwareInformationService, int chassisIdx, int slotIdx,
            ChassisViewModel chassis, JALNOVIOCardModel card) : base(chassisIdx, slotIdx, chassis, card)
        {
            _hardwareInformationService = hardwareInformationService;
            _jalnovioCard = card;

            // Nothing is subscribed when CardInfo or its IPConfig list is null; Dispose walks the
            // same list to remove these handlers.
            _jalnovioCard.CardInfo?.IPConfig?.ForEach(SubscribeToConfig);

            if (card.HardwareMonitorJALNOVIO != null)
            {
                // Temperature changes on the monitor reach the base class's
                // ForwardPropertyChanged; without this the temperature listeners in
                // CreateValidationContext would not re-run.
                card.HardwareMonitorJALNOVIO.PropertyChanged += ForwardPropertyChanged;
            }
        }

        public INavigatableViewModel Parent => Chassis;
        /// <summary>
        /// For example, a card named X in chassis 1, slot 3 gives "X (Chassis 1, Slot 3)".
        /// </summary>
        public string NavigationName => $"{CardName} (Chassis {ChassisIndex}, Slot {SlotIndex})";

        public override bool IsKnownCard => true;

        public override string CardName => _jalnovioCard.CardName;
        
        /// <summary>
        /// DriverStatusOk comes from the base class; the load validator uses this flag to tell a
        /// missing load reading from missing card info.
        /// </summary>
        public bool IsCardInfoValid => DriverStatusOk && _jalnovioCard.CardInfo != null;
        public int? DeviceCode => _jalnovioCard.Info?.DeviceCode;
        public ulong? DeviceIdentifier => _jalnovioCard.CardInfo?.Identifier;

        // split out elements of the incoming firmware version
        public Version Firmware => _jalnovioCard.CardInfo == null ? null : new Version(
            (int) _jalnovioCard.CardInfo.Firmware >> 16,
            (int) (_jalnovioCard.CardInfo.Firmware & 0xFFFF));

        /// <summary>
        /// Null when CardInfo is null, since the conditional accesses stop there.
        /// </summary>
        public Version DriverVersion => _jalnovioCard?.CardInfo?.DriverVersion;

        public bool IsUtilisationValid => Load != null;
        public float? Load => _jalnovioCard?.CardInfo?.Load;
        

        /// <summary>
        /// When no configuration list exists, a fresh list of two default entries is returned on
        /// each get, so index 0 and 1 always resolve; these placeholders are not subscribed to.
        /// </summary>
        public List<JALNOVIOCardIPConfig> IPConfig => _jalnovioCard.CardInfo?.IPConfig ?? new List<JALNOVIOCardIPConfig>() {
            new JALNOVIOCardIPConfig(),
            new JALNOVIOCardIPConfig(),
        };

        /// <summary>
        /// True only for exactly two entries; a null list yields null, which does not equal 2, so
        /// false.
        /// </summary>
        public bool HasIPConfig => _jalnovioCard.CardInfo?.IPConfig?.Count == 2;

        /// <summary>
        /// ElementAtOrDefault returns null for a short list, and the null then becomes false
        /// instead of an exception.
        /// </summary>
        public bool IsIPConfig0Valid => IPConfig.ElementAtOrDefault(0)?.IsValid ?? false;

        public bool IsIPConfig1Valid => IPConfig.ElementAtOrDefault(1)?.IsValid ?? false;

        /// <summary>
        /// Requires all four CPU readings; the board temperature is checked separately by
        /// IsBoardTemperatureValid.
        /// </summary>
        public bool IsHardwareValid => CPU1Temperature != null && CPU2Temperature != null && CPU3Temperature != null && CPU4Temperature != null;
        public bool IsBoardTemperatureValid => BoardTemperature != null;
        public int? BoardTemperature => _jalnovioCard.HardwareMonitorJALNOVIO?.BoardTemperature;
        public int? CPU1Temperature => _jalnovioCard.HardwareMonitorJALNOVIO?.CPU1Temperature;
        public int? CPU2Temperature => _jalnovioCard.HardwareMonitorJALNOVIO?.CPU2Temperature;
        public int? CPU3Temperature => _jalnovioCard.HardwareMonitorJALNOVIO?.CPU3Temperature;
        public int? CPU4Temperature => _jalnovioCard.HardwareMonitorJALNOVIO?.CPU4Temperature;

        /// <summary>
        /// Each registration names a property, its display group and the validator deciding its
        /// result; the fixed fields use ConstantSuccessValidator and always pass.
        /// </summary>
        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachProperty(nameof(DeviceCode))
                .AddGroup("Overview")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(DeviceIdentifier))
                .AddGroup("Overview")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(Firmware))
                .AddGroup("Overview")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(DriverVersion))
                .AddGroup("Overview")
                .SetValidator(new ConstantSuccessValidator(this));

            // Success only when the status was found and its code is zero; a found status with any
            // non-zero code, or no status, reports the driver problem rule.
            context.AttachProperty(nameof(DriverStatus))
                .AddGroup("Overview")
                .SetValidator(() => DriverStatusFound && DriverStatusCode == 0 ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.JALNOVIODeviceDriverProblem));

            context.AttachProperty(nameof(Load))
                .AddPropertyChangedListener(nameof(Load))
                .AddGroup("Utilisation")
                .SetValidator(() => {
                    // Checks run in order: if card info is valid but no load exists, the load is
                    // unknown; a null load with invalid card info skips this, fails Load == 0 as a
                    // lifted comparison, and passes.
                    if (IsCardInfoValid && Load == null)
                        return CreateResultForRule(ValidationRule.SXQDeviceCouldNotDetermineLoad);
                    // A load of exactly zero reports the idle rule.
                    if (Load == 0)
                        return CreateResultForRule(ValidationRule.JALNOVIODeviceIdle);
                    return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                });

            // The value is passed as a lambda so each validation reads the current temperature
            // rather than the one at registration time.
            context.AttachProperty(nameof(BoardTemperature))
                .AddPropertyChangedListener(nameof(BoardTemperature))
                .AddGroup("Hardware")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, JalnovioParameter.BoardTemperature, CardName, () => BoardTemperature));

            context.AttachProperty(nameof(CPU1Temperature))
                .AddPropertyChangedListener(nameof(CPU1Temperature))
                .AddGroup("Hardware")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, JalnovioParameter.CPU1Temperature, CardName, () => CPU1Temperature));

            context.AttachProperty(nameof(CPU2Temperature))
                .AddPropertyChangedListener(nameof(CPU2Temperature))
                .AddGroup("Hardware")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, JalnovioParameter.CPU2Temperature, CardName, () => CPU2Temperature));

            context.AttachProperty(nameof(CPU3Temperature))
                .AddPropertyChangedListener(nameof(CPU3Temperature))
                .AddGroup("Hardware")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, JalnovioParameter.CPU3Temperature, CardName, () => CPU3Temperature));

            context.AttachProperty(nameof(CPU4Temperature))
                .AddPropertyChangedListener(nameof(CPU4Temperature))
                .AddGroup("Hardware")
                .SetValidator(new HardwareParameterValidator(this, _hardwareInformationService, JalnovioParameter.CPU4Temperature, CardName, () => CPU4Temperature));

            context.SetGroupNamespace("IpConfig", "IpConfig0", "IpConfig1");

            // Re-runs whenever IPConfig is raised, which ConfigOnPropertyChanged does on any
            // entry's IsValid change. Outcomes: a list that is not exactly two entries gives the
            // missing-configuration rule; all entries invalid gives the no-connections rule;
            // otherwise success.
            context.AttachProperty("IpConfig0")
                .AddPropertyChangedListener("IPConfig")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(() => {
                    if (!HasIPConfig)
                        return CreateResultForRule(ValidationRule.JALNOVIODeviceCouldNotFindConfiguration);
                    // With two entries where only entry 1 is valid, this check is false, so
                    // IpConfig0 still passes; the result depends on the pair, not on entry 0
                    // alone.
                    if (IPConfig.TrueForAll(x => !x.IsValid))
                        return CreateResultForRule(ValidationRule.JALNOVIODeviceHasNoEthernetConnections);
                    return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                });

            context.AttachProperty("IpConfig0Type")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0Address")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0Netmask")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0Gateway")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0PrimaryDNS")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0AltDNS")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig0Mac")
                .AddGroups("IpConfig", "IpConfig0")
                .SetValidator(new ConstantSuccessValidator(this));

            // Uses the same checks as IpConfig0 over the whole list, so both interfaces always
            // report the same result.
            context.AttachProperty("IpConfig1")
                .AddPropertyChangedListener("IPConfig")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(() => {
                    if (!HasIPConfig)
                        return CreateResultForRule(ValidationRule.JALNOVIODeviceCouldNotFindConfiguration);
                    if (IPConfig.TrueForAll(x => !x.IsValid))
                        return CreateResultForRule(ValidationRule.JALNOVIODeviceHasNoEthernetConnections);
                    return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                });

            context.AttachProperty("IpConfig1Type")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1Address")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1Netmask")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1Gateway")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1PrimaryDNS")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1AltDNS")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty("IpConfig1Mac")
                .AddGroups("IpConfig", "IpConfig1")
                .SetValidator(new ConstantSuccessValidator(this));
        }

        /// <summary>
        /// Only IsValid changes are relayed; other property changes on a configuration raise
        /// nothing here.
        /// </summary>
        private void ConfigOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(JALNOVIOCardIPConfig.IsValid)) {
                // Raising IPConfig is what the two interface validators listen for, so dropping
                // this line leaves their results stale.
                OnNamedPropertyChanged(nameof(IPConfig)); 
                OnNamedPropertyChanged(nameof(IsIPConfig0Valid));
                OnNamedPropertyChanged(nameof(IsIPConfig1Valid));
            }
        }

        private void SubscribeToConfig(JALNOVIOCardIPConfig config)
        {
            config.PropertyChanged += ConfigOnPropertyChanged;
        }
        private void UnsubscribeFromConfig(JALNOVIOCardIPConfig config)
        {
            config.PropertyChanged -= ConfigOnPropertyChanged;
        }

        /// <summary>
        /// The _isDisposed guard makes repeated calls do nothing; handlers are removed only on an
        /// explicit dispose, before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Walks the current list, so only entries still in it are unsubscribed.
                _jalnovioCard.CardInfo?.IPConfig?.ForEach(UnsubscribeFromConfig);

                if (_jalnovioCard.HardwareMonitorJALNOVIO != null)
                {
                    _jalnovioCard.HardwareMonitorJALNOVIO.PropertyChanged -= ForwardPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
