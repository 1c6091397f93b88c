/*
 * Bit flags for startup conditions. None is zero, so values combine with bitwise OR.
 */
using System;

namespace Nordevia.DiagSuite
{
	[Flags]
	public enum StartupFlags
	{
		None,
		DriverLoaded	= 1 << 0,
		SafeMode		= 1 << 1
	}
}
