/*
 * WCF contract for querying the hardware catalogue and monitoring threshold ranges. Its callback
 * contract is IServiceUpdated, so the service can call clients back over a duplex channel. The
 * FindParameterRange overloads each take a different SDK parameter enum and return a
 * HardwareMonitorRangeConfig. The lookup operations return catalogue entries, of the types built
 * from HardwareInformationModel XML, for given device identifiers.
 */
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Validation.Config;
using SDK.HWMonitorManaged;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    [ServiceContract(CallbackContract = typeof(IServiceUpdated))]
    public interface IHardwareInformationService : IService, IDisposable
    {
        [OperationContract]
        void Register();

        /// <summary>
        /// WCF needs unique operation names, so each overload gets its own Name; removing one would
        /// break service startup.
        /// </summary>
        [OperationContract(Name = "FindChassisParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(ChassisParameter param, string name);

        [OperationContract(Name = "FindChassisPsuParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(ChassisPsuParameter param, string name);

        [OperationContract(Name = "FindCpuParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(CpuParameter param, string name);

        [OperationContract(Name = "FindGpuParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(GpuParameter param, string name);

        [OperationContract(Name = "FindVisionParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(VisionParameter param, string name);

        [OperationContract(Name = "FindJalnovioParameterRange")]
        HardwareMonitorRangeConfig FindParameterRange(JalnovioParameter param, string name);

        [OperationContract]
        HardwareInformationModel GetHardwareInformation();

        /// <summary>
        /// Takes both a device id and a slot count, matching the ChipIdentifier and SlotCount
        /// fields of a backplane.
        /// </summary>
        [OperationContract]
        BackplaneInformationModel GetBackplaneByDeviceId(int deviceId, int slotCount);

        [OperationContract]
        CaptureCardInformationModel GetCaptureCardByDeviceIds(IEnumerable<int> deviceIds);

        [OperationContract]
        DisplayCardInformationModel GetDisplayCardByDeviceIds(IEnumerable<int> deviceIds);

        /// <summary>
        /// Takes subsystem device ids, not the device ids used by the capture and display card
        /// lookups.
        /// </summary>
        [OperationContract]
        JALNOVIOCardInformationModel GetJALNOVIOCardBySubsystemDeviceIds(IEnumerable<int> subSystemDeviceIds);
    }
}
