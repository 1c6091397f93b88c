using System;
using SDK.Shared;

namespace SDK.HWMonitorManaged
{
	/// <summary>
	/// Error raised by HWMonitor; carries its error code and the name of the part that raised it.
	/// </summary>
	[Serializable]
	public class HardwareMonitorException : ComponentException
	{
		public HardwareMonitorException(int errorCode, string raisedBy, string message = "")
			: base(errorCode, raisedBy, message)
		{
		}
	}
}
