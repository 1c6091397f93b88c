namespace SDK.RGBEasy
{
	/// <summary>
	/// A capture opened on an input (IRgbInput.OpenCapture).
	/// </summary>
	public interface IRgbCapture {
	}
}
