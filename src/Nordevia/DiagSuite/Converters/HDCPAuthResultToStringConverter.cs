/*
 * Maps an HDCPAuthResultCode to a short label for WPF bindings. Many low-level codes fold into a
 * few shared labels such as "Timed Out", "Read Error" or "Authentication Failed", so different
 * causes can show the same text. Only the forward direction works.
 */
using Nordevia.CardQuery;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Nordevia.DiagSuite.Converters
{
	public class HDCPAuthResultToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null gives "Unknown", while a code with no case gives "Unknown Error". The two
			// results can be told apart.
			if(value == null)
			{
				return "Unknown";
			}
			// A non-null value of any other type raises ArgumentException instead of falling
			// through to a label.
			if (!(value is HDCPAuthResultCode))
			{
				throw new ArgumentException("HDCP authentication result must be a HDCPAuthResultCode", nameof(value));
			}

			HDCPAuthResultCode valueEnum = (HDCPAuthResultCode)value;
			switch (valueEnum)
			{
				case HDCPAuthResultCode.NoStatus:
					return "No Status";
				case HDCPAuthResultCode.Okay:
					return "Okay";
				// Reserved shares the "Pending" label with Pending.
				case HDCPAuthResultCode.Pending:
				case HDCPAuthResultCode.Reserved:
					return "Pending";
				case HDCPAuthResultCode.DisplayIncapable:
					return "Display Incapable";
				case HDCPAuthResultCode.NoDownstreamDevicesAttached:
					return "No Downstream Devices";
				// These eight timeout-related codes all show as "Timed Out".
				case HDCPAuthResultCode.DdcReadTimeoutFailure:
				case HDCPAuthResultCode.DdcReadHdcpTimeout:
				case HDCPAuthResultCode.DdcReadRepeaterReadyTimeout:
				case HDCPAuthResultCode.DdcReadReadyTO:
				case HDCPAuthResultCode.TimeoutFailure:
				case HDCPAuthResultCode.TimedOut:
				case HDCPAuthResultCode.ReadComTimedOut:
				case HDCPAuthResultCode.WriteComTimedOut:
					return "Timed Out";
				case HDCPAuthResultCode.DdcWriteFailed:
				case HDCPAuthResultCode.DdcRequestWriteFail:
					return "Write Error";
				case HDCPAuthResultCode.DdcReadFailed:
				case HDCPAuthResultCode.DdcReadHdcpFailed:
					return "Read Error";
				// InfoRequested and AuthenticationAlreadyDone are grouped with the DDC I/O errors
				// under "Communication Error".
				case HDCPAuthResultCode.DdcIoParameterError:
				case HDCPAuthResultCode.DdcIoGeneralError:
				case HDCPAuthResultCode.DdcIoIrqError:
				case HDCPAuthResultCode.InfoRequested:
				case HDCPAuthResultCode.AuthenticationAlreadyDone:
					return "Communication Error";
				// All six of these codes give the same label. A user cannot tell, for example, a
				// missing HDCP capability from a bad receiver certificate.
				case HDCPAuthResultCode.AuthenticationFailed:
				case HDCPAuthResultCode.DdcNoHdcpCap:
				case HDCPAuthResultCode.ValidationInvalid:
				case HDCPAuthResultCode.BadHdcpReceiverCert:
				case HDCPAuthResultCode.AuthenticationFailed_2:
				case HDCPAuthResultCode.AuthenticationFailedV2:
					return "Authentication Failed";
				case HDCPAuthResultCode.NotReady:
					return "Not Ready";
				case HDCPAuthResultCode.FailedCheckBstatus:
					return "Validation Failure";
				case HDCPAuthResultCode.DevexceedReceivers:
					return "Maximum Device Count Exceeded";
				case HDCPAuthResultCode.CascadingExceeded:
					return "Maximum Cascade Exceeded";
				case HDCPAuthResultCode.CipherSyncLost:
					return "Cipher Sync Lost";
				case HDCPAuthResultCode.ReauthenticationRequested:
					return "Reauthentication Requested";
				case HDCPAuthResultCode.MaximumAttemptsExceeded:
					return "Maximum Attempts Exceeded";
			}
			// This is reached by any code not listed in the switch. It is a different string from
			// the null case.
			return "Unknown Error";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Converting back is not supported, so bindings must be one-way.
			throw new NotImplementedException();
		}
	}
}
