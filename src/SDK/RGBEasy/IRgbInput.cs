using System.ComponentModel;

namespace SDK.RGBEasy
{
	/// <summary>
	/// One capture input: what it can take and the signal it currently sees. Raises "Signal" when
	/// the detected signal changes.
	/// </summary>
	public interface IRgbInput : INotifyPropertyChanged {
		string Name { get; }
		InputSignal Signal { get; }
		bool IsVgaCapable { get; }
		bool IsDviCapable { get; }
		bool IsDualLinkDviCapable { get; }
		bool IsComponentCapable { get; }
		bool IsCompositeCapable { get; }
		bool IsSVideoCapable { get; }
		bool IsSdiCapable { get; }
		bool IsDisplayPortCapable { get; }
		bool IsEqualisationSupported { get; }
		bool IsLinkRateSupported { get; }

		IRgbCapture OpenCapture();
	}
}
