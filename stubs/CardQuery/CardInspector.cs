// Stand-in for the card query engine (CardInspector), which asks the capture, display and
// processing card drivers for their cards. On a machine without these cards the drivers report
// none: Initialise does not throw (ServiceBundle calls it without a try), leaves every list empty
// and the wall size empty, and marks the inspector initialised.
using System.Collections.Generic;
using System.Drawing;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.CardQuery
{
    public class CardInspector : ICardInspector
    {
        public CardQuerySettings Settings { get; set; } = new CardQuerySettings();

        public Size WallSize { get; }

        public List<CaptureCardInfo> CaptureCards { get; } = new List<CaptureCardInfo>();

        public MTObservableCollection<DisplayPortData> DisplayPorts { get; } = new MTObservableCollection<DisplayPortData>();

        public bool IsInitialised { get; private set; }

        public List<MonitorMapping> MonitorMappings { get; } = new List<MonitorMapping>();

        public List<JALNOVIOCardInfo> JALNOVIOCards { get; } = new List<JALNOVIOCardInfo>();

        public void Initialise()
        {
            IsInitialised = true;
        }
    }
}
