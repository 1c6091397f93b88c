using SDK.Shared.Rgb;

namespace SDK.RGBEasy
{
	/// <summary>
	/// The signal an input detects: its kind, captured size and refresh rate in Hz.
	/// </summary>
	public class InputSignal {
		public SignalType Type { get; set; }
		public int CaptureWidth { get; set; }
		public int CaptureHeight { get; set; }
		public float RefreshRate { get; set; }
	}
}
