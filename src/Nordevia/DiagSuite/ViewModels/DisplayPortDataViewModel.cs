/*
 * Exposes one DisplayPort connector's link, timing, HDCP, lane and DPCD read/write counter values
 * as bindable properties, each read live from the wrapped DisplayPortData rather than cached. The
 * constructor subscribes to the data object's PropertyChanged, and the handler turns each changed
 * source property into change notifications for the view model properties computed from it.
 * Dispose removes that subscription, so the view model must be disposed for the data object to
 * stop holding a reference to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Nordevia.CardQuery;

namespace Nordevia.DiagSuite.ViewModels
{
    public class DisplayPortDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Single source for every property below; it is never replaced, so notifications only need
        /// to follow its own PropertyChanged events.
        /// </summary>
        private readonly DisplayPortData _displayPortData;

        public DisplayPortDataViewModel(DisplayPortData data)
        {
            _displayPortData = data;
            _displayPortData.PropertyChanged += DisplayPortDataOnPropertyChanged;
        }

        public bool IsConnected => _displayPortData.IsConnected;

        /// <summary>
        /// Width and height come from the horizontal and vertical addressable times of the active
        /// timings.
        /// </summary>
        public Size Resolution => new Size(_displayPortData.ActiveTimings.HorAddrTime,
                _displayPortData.ActiveTimings.VerAddrTime);

        /// <summary>
        /// Divides VerFrequency by 1000 and rounds to the nearest whole number, so 59940 gives 60
        /// and 59400 gives 59; an exact .5 rounds to the even neighbour.
        /// </summary>
        public int RefreshRate => (int) Math.Round(_displayPortData.ActiveTimings.VerFrequency / 1000.0f);

        public bool IsHDCPCapable => _displayPortData.AuxHDCPInfo.IsHDCPCapable;

        /// <summary>
        /// True only when bit 32 of HDCPLinkStatusCode is set; all other bits are ignored.
        /// </summary>
        public bool IsHDCPEnabled => (_displayPortData.ConnectorState.HDCPLinkStatusCode & 0x100000000UL) != 0UL;

        public bool IsLinkEnabled => _displayPortData.ConnectorState.Enabled;

        public int LinkCount => _displayPortData.ConnectorState.NumberOfLanesInUse;

        public int DeviceCount => _displayPortData.ConnectorState.DPCD_SinkCount;

        public int LinkRate => _displayPortData.ConnectorState.LinkRateInUse;

        public int DriveSwing => _displayPortData.ConnectorState.VoltageSwingLevel;

        public int PreEmphasisLevel => _displayPortData.ConnectorState.PreEmphasisLevel;

        public int TrainingCycleCount => _displayPortData.ConnectorState.CountOfTrainingCycles;

        /// <summary>
        /// Lane properties pass a zero-based index, so Lane1 checks index 0 and Lane4 checks index
        /// 3.
        /// </summary>
        public string Lane1Status => GetLaneFault(0);

        /// <summary>
        /// The UsingLane flags depend only on the lane count, while the LaneStatus strings also
        /// report Unused when the port is disconnected; with LinkCount 2 and no connection,
        /// UsingLane1 is true but Lane1Status is Unused.
        /// </summary>
        public bool UsingLane1 => LinkCount >= 1;

        public string Lane2Status => GetLaneFault(1);

        public bool UsingLane2 => LinkCount >= 2;

        public string Lane3Status => GetLaneFault(2);

        public bool UsingLane3 => LinkCount >= 3;

        public string Lane4Status => GetLaneFault(3);

        public bool UsingLane4 => LinkCount >= 4;

        public HDCPAuthResultCode HDCPAuthResult => _displayPortData.ConnectorState.HDCPStatusCode;

        public int WriteBusyCounter => _displayPortData.ConnectorState.DPCDWriteBusyCounter;

        public int WriteTimeoutCounter => _displayPortData.ConnectorState.DPCDWriteTimeoutCounter;

        public int WriteNACKCounter => _displayPortData.ConnectorState.DPCDWriteNACKCounter;

        public int WriteCommsErrorCounter => _displayPortData.ConnectorState.DPCDWriteCommsErrorCounter;

        public int WriteACKErrorCounter => _displayPortData.ConnectorState.DPCDWriteACKErrorCounter;

        public int WriteDeferCounter => _displayPortData.ConnectorState.DPCDWriteDeferCounter;

        public int WriteMaxRetriesExceededCounter => _displayPortData.ConnectorState.DPCDWriteMaxRetriesExceededCounter;

        public int ReadBusyCounter => _displayPortData.ConnectorState.DPCDReadBusyCounter;
        public int ReadTimeoutCounter => _displayPortData.ConnectorState.DPCDReadTimeoutCounter;
        public int ReadNACKCounter => _displayPortData.ConnectorState.DPCDReadNACKCounter;
        public int ReadCommsErrorCounter => _displayPortData.ConnectorState.DPCDReadCommsErrorCounter;
        public int ReadACKErrorCounter => _displayPortData.ConnectorState.DPCDReadACKErrorCounter;
        public int ReadDeferCounter => _displayPortData.ConnectorState.DPCDReadDeferCounter;
        public int ReadMaxRetriesExceededCounter => _displayPortData.ConnectorState.DPCDReadMaxRetriesExceededCounter;
        public int ReadShortCounter => _displayPortData.ConnectorState.DPCDReadShortCounter;
        
        /// <summary>
        /// Returns at once after an earlier dispose; on an explicit dispose it detaches the handler
        /// before the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                _displayPortData.PropertyChanged -= DisplayPortDataOnPropertyChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Classifies one zero-based lane from LaneFaultMask, where the low four bits flag clock
        /// recovery failures for lanes 0 to 3 and the next four bits flag equalization failures for
        /// the same lanes.
        /// </summary>
        private string GetLaneFault(int lane)
        {
            // A disconnected port or a lane beyond the lanes in use is reported as Unused before
            // the mask is read, so fault bits on unused lanes never show.
            if (!_displayPortData.IsConnected
                || _displayPortData.ConnectorState.NumberOfLanesInUse <= lane)
            {
                return "Unused";
            }

            // Clock recovery is tested first and wins when both bits are set; for lane 1, a mask
            // of 0x22 gives Clock Recovery Failure and 0x20 gives Equalization Failure.
            if ((_displayPortData.ConnectorState.LaneFaultMask & (1 << lane)) == (1 << lane))
            {
                return "Clock Recovery Failure";
            }

            if ((_displayPortData.ConnectorState.LaneFaultMask & (1 << (lane + 4))) == (1 << (lane + 4)))
            {
                return "Equalization Failure";
            }

            return "Okay";
        }

        /// <summary>
        /// Only the source property names in the cases raise notifications and any other name is
        /// ignored; the target names are plain strings, so renaming a view model property means
        /// updating them here.
        /// </summary>
        private void DisplayPortDataOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Lane statuses depend on IsConnected as well as on ConnectorState, so they are
                // raised in both cases.
                case nameof(DisplayPortData.IsConnected):

                    OnNamedPropertyChanged("IsConnected");
                    OnNamedPropertyChanged("Lane1Status");
                    OnNamedPropertyChanged("Lane2Status");
                    OnNamedPropertyChanged("Lane3Status");
                    OnNamedPropertyChanged("Lane4Status");
                    break;

                case nameof(DisplayPortData.ActiveTimings):

                    OnNamedPropertyChanged("Resolution");
                    OnNamedPropertyChanged("RefreshRate");
                    break;

                case nameof(DisplayPortData.AuxHDCPInfo):

                    OnNamedPropertyChanged("IsHDCPCapable");
                    OnNamedPropertyChanged("RefreshRate");
                    break;

                // The handler only learns that ConnectorState changed, not which field inside it,
                // so every property read from the connector state is raised together.
                case nameof(DisplayPortData.ConnectorState):

                    OnNamedPropertyChanged("IsHDCPEnabled");
                    OnNamedPropertyChanged("IsLinkEnabled");
                    OnNamedPropertyChanged("LinkCount");
                    OnNamedPropertyChanged("DeviceCount");
                    OnNamedPropertyChanged("LinkRate");
                    OnNamedPropertyChanged("DriveSwing");
                    OnNamedPropertyChanged("PreEmphasisLevel");
                    OnNamedPropertyChanged("TrainingCycleCount");
                    OnNamedPropertyChanged("Lane1Status");
                    OnNamedPropertyChanged("Lane2Status");
                    OnNamedPropertyChanged("Lane3Status");
                    OnNamedPropertyChanged("Lane4Status");
                    OnNamedPropertyChanged("UsingLane1");
                    OnNamedPropertyChanged("UsingLane2");
                    OnNamedPropertyChanged("UsingLane3");
                    OnNamedPropertyChanged("UsingLane4");
                    OnNamedPropertyChanged("HDCPAuthResult");
                    OnNamedPropertyChanged("WriteBusyCounter");
                    OnNamedPropertyChanged("WriteTimeoutCounter");
                    OnNamedPropertyChanged("WriteNACKCounter");
                    OnNamedPropertyChanged("WriteCommsErrorCounter");
                    OnNamedPropertyChanged("WriteACKErrorCounter");
                    OnNamedPropertyChanged("WriteDeferCounter");
                    OnNamedPropertyChanged("WriteMaxRetriesExceededCounter");
                    OnNamedPropertyChanged("ReadBusyCounter");
                    OnNamedPropertyChanged("ReadTimeoutCounter");
                    OnNamedPropertyChanged("ReadNACKCounter");
                    OnNamedPropertyChanged("ReadCommsErrorCounter");
                    OnNamedPropertyChanged("ReadACKErrorCounter");
                    OnNamedPropertyChanged("ReadDeferCounter");
                    OnNamedPropertyChanged("ReadMaxRetriesExceededCounter");
                    OnNamedPropertyChanged("ReadShortCounter");
                    break;
            }
        }
    }
}
