/*
 * Presents the video wall's output setup: its size, the control card's registry data, the display
 * outputs ordered by DisplayedIndex, and whether any capture input has HDCP on. The constructor
 * reads the wall size and registry data once, so later validation checks those stored values
 * against the live hardware tree. It listens to every input for IsHDCPEnabled changes and
 * re-raises them as AnyInputHdcpEnabled until Dispose detaches those handlers.
 * CreateValidationContext registers the screens as a child and four checks on the registry setup
 * in named groups.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Nordevia.DiagSuite.Diagnostics;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    public class OutputOverviewViewModel : ValidatableViewModel, INavigatableViewModel
    {
        /// <summary>
        /// Kept so the hardware tree is read again each time the screen-count check runs.
        /// </summary>
        private readonly IHardwareService _hardwareService;
        private readonly List<CaptureInputViewModel> _inputsList;

        public OutputOverviewViewModel(ISystemService systemService, IHardwareService hardwareService,
            List<DisplayOutputViewModel> screens, List<CaptureInputViewModel> inputs)
        {
            _hardwareService = hardwareService;
            WallSize = hardwareService.GetActiveWallSize();
            RegistryData = systemService.GetControlCardRegistryInfo();
            // A sorted new list is stored, so reordering the passed list later does not change
            // Screens.
            Screens = screens.OrderBy(i => i.DisplayedIndex).ToList();
            // The passed list itself is kept, so Dispose unsubscribes from the same inputs it
            // subscribed to.
            _inputsList = inputs;
            _inputsList.ForEach(input => input.PropertyChanged += InputOnPropertyChanged);
        }

        public INavigatableViewModel Parent => null;

        public string NavigationName => "Output Overview";

        public RegistryVideoDeviceModel RegistryData { get; }
        public Size WallSize { get; }
        public List<DisplayOutputViewModel> Screens { get;  }
        /// <summary>
        /// Counts an input as HDCP-enabled only when its check result is Yes.
        /// </summary>
        public bool AnyInputHdcpEnabled => _inputsList.Any(input => input.IsHDCPEnabled == CheckResult.Yes);

        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachChild(nameof(Screens));

            context.AttachProperty(nameof(WallSize))
                .AddGroups("SystemSetup", "ConfiguredSetup", "ActiveSetup")
                .SetValidator(() =>
                {
                    // The WallSize entry passes whenever registry data was found at construction;
                    // the size itself is not compared.
                    if (RegistryData != null)
                    {
                        return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                    }
                    return CreateResultForRule(ValidationRule.OutputOverviewSetupNotFound);
                });

            // nameof yields just "HeadsPerGpu" for this entry; its check compares screen counts,
            // where fewer registry screens than hardware outputs leaves outputs unused and more
            // asks for outputs that are missing. Example: two display cards with four outputs each
            // give 8; a registry count of 6 reports unused outputs, 10 reports too few, and 8
            // passes.
            context.AttachProperty(nameof(RegistryData.HeadsPerGpu))
                .AddGroups("SystemSetup", "ConfiguredSetup")
                .SetValidator(() =>
                {
                    if (RegistryData == null)
                        return CreateResultForRule(ValidationRule.OutputOverviewSetupNotFound);

                    var registryScreenCount = RegistryData.ScreenCount;
                    // Sums the outputs of every display card across all chassis; cards of other
                    // types are skipped by OfType.
                    var trueScreenCount = _hardwareService.GetHardwareTree().Chassis
                        .SelectMany(chassis => chassis.Cards.OfType<DisplayCardModel>())
                        .Sum(x => x.Outputs.Count);

                    if (registryScreenCount < trueScreenCount)
                    {
                        return CreateResultForRule(ValidationRule.OutputOverviewSetupLeavesOutputsUnused);
                    }

                    if (registryScreenCount > trueScreenCount)
                    {
                        return CreateResultForRule(ValidationRule.OutputOverviewSetupNotEnoughOutputs);
                    }

                    return CreateResultForRule(ValidationRule.AlwaysSuccessful);

                });

            // Registered so the value appears in the SystemSetup group, checked by
            // ConstantSuccessValidator rather than a rule of its own.
            context.AttachProperty(nameof(RegistryData.GenLockChainValue))
                .AddGroup("SystemSetup")
                .SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(RegistryData.GenLockChains))
                .AddGroup("SystemSetup")
                .SetValidator(() =>
                {
                    // A null or empty chain list counts as setup not found; exactly one chain
                    // passes, and two or more report more than one genlock chain.
                    if (RegistryData?.GenLockChains == null || !RegistryData.GenLockChains.Any())
                        return CreateResultForRule(ValidationRule.OutputOverviewSetupNotFound);

                    if (RegistryData.GenLockChains.Count() == 1)
                    {
                        return CreateResultForRule(ValidationRule.AlwaysSuccessful);
                    }

                    return CreateResultForRule(ValidationRule.OutputOverviewMoreThanOneGenlockChain);
                });
        }
    

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _inputsList.ForEach(input => input.PropertyChanged -= InputOnPropertyChanged);
            }

            base.Dispose(disposing);
        }

        private void InputOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any IsHDCPEnabled change on any input re-raises AnyInputHdcpEnabled, since its value
            // depends on all inputs together.
            if (e.PropertyName == "IsHDCPEnabled")
            {
                OnNamedPropertyChanged(nameof(AnyInputHdcpEnabled));
            }
        }
    }
}
