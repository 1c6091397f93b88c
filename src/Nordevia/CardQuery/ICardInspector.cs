using System.Collections.Generic;
using System.Drawing;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.CardQuery
{
	/// <summary>
	/// What the card query engine reports after Initialise: the capture inputs, the display
	/// outputs, the processing cards, the monitor mappings and the size of the wall.
	/// </summary>
	public interface ICardInspector
	{
		CardQuerySettings Settings { get; set; }

		Size WallSize { get; }

		List<CaptureCardInfo> CaptureCards { get; }

		MTObservableCollection<DisplayPortData> DisplayPorts { get; }

		bool IsInitialised { get; }

		List<MonitorMapping> MonitorMappings { get; }

		List<JALNOVIOCardInfo> JALNOVIOCards { get; }

		void Initialise();
	}
}
