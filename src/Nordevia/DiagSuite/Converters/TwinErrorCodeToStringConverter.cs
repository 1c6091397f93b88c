/*
 * Converts a TwinErrorCode to a display label for WPF bindings. Nearly every code has its own
 * label, and two challenge codes share one. Null and unlisted codes get separate fallback texts.
 * Converting back is not supported.
 */
using Nordevia.DiagSuite.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using Nordevia.CardQuery;

namespace Nordevia.DiagSuite.Converters
{
	public class TwinErrorCodeToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null returns "Unknown". A TwinErrorCode with no case returns "Unknown Error"
			// instead.
			if(value == null)
			{
				return "Unknown";
			}
			// A non-null value of the wrong type raises ArgumentException rather than producing a
			// label.
			if (!(value is TwinErrorCode))
			{
				throw new ArgumentException("Twin status error code must be a TwinErrorCode", nameof(value));
			}

			TwinErrorCode valueEnum = (TwinErrorCode)value;
			switch (valueEnum)
			{
				case TwinErrorCode.OK:							return "Okay";
				case TwinErrorCode.UnexpectedConfiguration:		return "Unexpected Configuration";
				case TwinErrorCode.NoSlaveDeviceFound:			return "No Slave Device Found";
				case TwinErrorCode.GetRangesFailed:				return "Get Ranges Failed";
				case TwinErrorCode.VerifyRangesFailed:			return "Verify Ranges Failed";
				case TwinErrorCode.MmioMappingFailed:			return "MMIO Mapping Failed";
				case TwinErrorCode.FrameAddressInvalid:			return "Frame Address Invalid";
				case TwinErrorCode.RomMappingFailed:			return "ROM Mapping Failed";
				case TwinErrorCode.RomMismatch:					return "ROM Mismatch";
				case TwinErrorCode.FindAdapterFailed:			return "Find Adapter Failed";
				case TwinErrorCode.InitializeFailed:			return "Initialize Failed";
				case TwinErrorCode.SetModeFailed:				return "Set Mode Failed";
				case TwinErrorCode.AccessRangeFailed:			return "Access Range Failed";
				case TwinErrorCode.ShareMemoryFailed:			return "Share Memory Failed";
				// ChallengeExpired falls through to ChallengeFailed, so both show "Challenge
				// Failed".
				case TwinErrorCode.ChallengeFailed:
				case TwinErrorCode.ChallengeExpired:			return "Challenge Failed";
				case TwinErrorCode.MemoryAllocationFailed:		return "Memory Allocation Failed";
				case TwinErrorCode.IOMappingFailed:				return "IO Mapping Failed";
				case TwinErrorCode.InvalidParameters:			return "Invalid Parameters";
				case TwinErrorCode.InvalidState:				return "Invalid State";
				case TwinErrorCode.OperationFailed:				return "Operation Failed";
				// The label for this code does not follow its enum name. GPURegistryFailed is
				// shown as "DXGK Failure".
				case TwinErrorCode.GPURegistryFailed:			return "DXGK Failure";
			}
			// This is reached by any TwinErrorCode not named in the switch.
			return "Unknown Error";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// No reverse conversion exists, so only one-way bindings can use this converter.
			throw new NotImplementedException();
		}
	}
}
