/*
 * Gathers machine, operating system, driver and snapshot details for a top-level navigation page
 * and gives each shown entry a validation result. The constructor takes the driver and system
 * models from the injected service and keeps them, while IsInSafeMode and HasSystem ask the
 * service again on every read. CreateValidationContext attaches one validator per entry under the
 * groups Machine, OperatingSystem, Driver and Snapshot. The driver entries fail with
 * SystemDriverNotFound whenever no version is reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation.Rules;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Interfaces;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Summarises machine, operating system, driver and snapshot details; the driver and system
    /// information are read once at construction and not refreshed.
    /// </summary>
    public class SystemViewModel : ValidatableViewModel, INavigatableViewModel
    {
        /// <summary>
        /// Kept because IsInSafeMode and HasSystem query it live instead of using the cached
        /// models.
        /// </summary>
        private readonly ISystemService _systemService;
        private readonly Models.DriverInformationModel _driverInformation;
        private readonly Models.SystemInformationModel _systemInformation;

        public SystemViewModel(ISystemService systemService)
        {
            this._systemService = systemService;
            // The driver properties read this model with ?., so a null model shows up as no driver
            // rather than as an exception.
            this._driverInformation = systemService.GetDriverInformation();
            this._systemInformation = systemService.GetSystemInformation();

            // Copied into a list once, so the names shown stay fixed for the life of the view
            // model; a null Processors collection would make Select throw here.
            ProcessorNames = this._systemInformation.Processors.Select(proc => proc.Name).ToList();

            // Snapshot is set only when the service is a SnapshotSystemService, so a live system
            // always has IsSnapshotValid false.
            Snapshot = (systemService as SnapshotSystemService)?.Snapshot;
        }

        public INavigatableViewModel Parent => null;

        public string NavigationName => "System Overview";

        /// <summary>
        /// Evaluated through the service on every read, so this value and its validator result can
        /// change without the view model being rebuilt.
        /// </summary>
        public bool IsInSafeMode => _systemService.IsInSafeMode();

        public bool HasDriverVersion => DriverVersion != null;

        public bool HasValidDriverVersion => HasDriverVersion && (
            DriverVersion.Major != 0 || DriverVersion.Minor != 0 || DriverVersion.Build != 0 || DriverVersion.Revision != 0);

        public Version DriverVersion => _driverInformation?.Version;

        public string DriverPublisher => _driverInformation?.Publisher;


        /// <summary>
        /// Unlike the driver properties, the machine and OS properties dereference the system model
        /// directly, so they depend on GetSystemInformation returning an object.
        /// </summary>
        public string MachineName => _systemInformation.MachineName;

        public List<string> ProcessorNames { get; }

        public ulong TotalPhysicalMemory => _systemInformation.TotalPhysicalMemory;


        public string OSName => _systemInformation.OperatingSystem.Caption;

        public string OSVersion => _systemInformation.OperatingSystem.Version;

        public bool OSIs64Bit => _systemInformation.OperatingSystem.Is64Bit;

        public bool HasSystem => _systemService.IsDriverLoaded();

        public bool IsSnapshotValid => Snapshot != null;

        public SystemSnapshot Snapshot { get; }

        public override void CreateValidationContext(ValidationContext context)
        {
            // Only safe mode can produce a non-Ok result among the machine and OS entries; the
            // rest always succeed.
            context.AttachProperty(nameof(IsInSafeMode)).SetValidator(() =>
                IsInSafeMode ? CreateResultForRule(ValidationRule.SystemIsInSafeMode) : CreateResultForRule(ValidationRule.AlwaysSuccessful));

            context.AttachProperty(nameof(MachineName)).AddGroup("Machine").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(ProcessorNames)).AddGroup("Machine").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(TotalPhysicalMemory)).AddGroup("Machine").SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(OSName)).AddGroup("OperatingSystem").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(OSVersion)).AddGroup("OperatingSystem").SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(OSIs64Bit)).AddGroup("OperatingSystem").SetValidator(new ConstantSuccessValidator(this));

            context.AttachProperty(nameof(DriverVersion)).AddGroup("Driver").SetValidator(() =>
                !HasDriverVersion ? this.CreateResultForRule(ValidationRule.SystemDriverNotFound) : this.CreateResultForRule(ValidationRule.AlwaysSuccessful));
            context.AttachProperty(nameof(DriverPublisher)).AddGroup("Driver").SetValidator(() =>
                !HasDriverVersion ? this.CreateResultForRule(ValidationRule.SystemDriverNotFound) : this.CreateResultForRule(ValidationRule.AlwaysSuccessful));

            // These names are taken from SystemSnapshot, not from this class, so they must match
            // how the context resolves them.
            context.AttachProperty(nameof(Models.Snapshots.SystemSnapshot.CreationTime)).AddGroup("Snapshot")
                .SetValidator(new ConstantSuccessValidator(this));
            context.AttachProperty(nameof(Models.Snapshots.SystemSnapshot.DiagSuiteVersion)).AddGroup("Snapshot")
                .SetValidator(new ConstantSuccessValidator(this));
        }
    }
}
