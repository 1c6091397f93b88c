using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Utilities;
using SDK.Shared.Rgb;

namespace Nordevia.DiagSuite.Services.Interfaces
{
    /// <summary>
    /// Callback contract of every hosted service: the host sends each change of an object it
    /// serves by its path, and the client applies it to its own copy. The value travels as an
    /// object, so every non-primitive type it can take is listed as a known type.
    /// </summary>
    [ServiceKnownType(typeof(SignalType))]
    [ServiceKnownType(typeof(Size))]
    [ServiceKnownType(typeof(Rectangle))]
    [ServiceKnownType(typeof(SnapshotDescriptor))]
    [ServiceKnownType(typeof(MTObservableCollection<SnapshotDescriptor>))]
    [ServiceKnownType(typeof(DisplayPortTimings))]
    [ServiceKnownType(typeof(DisplayPortAuxHDCPInfo))]
    [ServiceKnownType(typeof(DisplayPortConnectorState))]
    [ServiceKnownType(typeof(EDIDEntry))]
    [ServiceKnownType(typeof(List<InputHistory>))]
    public interface IServiceUpdated
    {
        [OperationContract(IsOneWay = true)]
        void OnPropertyUpdated(string path, object newValue);
    }
}
