/*
 * Holds a frozen copy of card inspection results behind ICardInspector. The copy constructor takes
 * over another inspector's data, and Initialise refuses to query the hardware again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
    [Serializable]
    public class SnapshotCardInspector : ICardInspector
    {
        #region SnapshotCardInspector Initialisation
        /// <summary>
        /// Starts with empty collections and a zero Size. IsInitialised stays false and Settings
        /// stays null.
        /// </summary>
        public SnapshotCardInspector()
        {
            WallSize = new Size();
            CaptureCards = new List<CaptureCardInfo>();
            DisplayPorts = new MTObservableCollection<DisplayPortData>();
            MonitorMappings = new List<MonitorMapping>();
            JALNOVIOCards = new List<JALNOVIOCardInfo>();
        }

        /// <summary>
        /// The List properties reuse the other instance's lists, so later changes to them show
        /// through. Settings is not copied and stays null.
        /// </summary>
        public SnapshotCardInspector(ICardInspector other)
        {
            WallSize = other.WallSize;
            CaptureCards = other.CaptureCards;
            DisplayPorts = other.DisplayPorts;
            IsInitialised = other.IsInitialised;
            MonitorMappings = other.MonitorMappings;
            JALNOVIOCards = other.JALNOVIOCards;
        }
        #endregion //SnapshotCardInspector Initialisation

        #region ICardInspector Interface
        public CardQuerySettings Settings { get; set; }

        public Size WallSize { get; set; }

        public List<CaptureCardInfo> CaptureCards { get; set; }

        public MTObservableCollection<DisplayPortData> DisplayPorts { get; set; }

        public bool IsInitialised { get; set; }

        public List<MonitorMapping> MonitorMappings { get; set; }

        public List<JALNOVIOCardInfo> JALNOVIOCards { get; set; }

        public void Initialise()
        {
            // Always throws, so a populated snapshot can only come from the copy constructor or
            // the setters.
            throw new NotImplementedException("Function not implemented in frozen snapshot instance");
        }
        #endregion //ICardInspector Interface


    }
}
