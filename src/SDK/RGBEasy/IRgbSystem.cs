using System.Collections.Generic;

namespace SDK.RGBEasy
{
	/// <summary>
	/// The capture system: every capture input found on the machine.
	/// </summary>
	public interface IRgbSystem {
		List<IRgbInput> Inputs { get; }
	}
}
