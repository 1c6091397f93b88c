/*
 * Turns a FirmwareState value into a readable label for WPF bindings, and works in one direction
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Nordevia.CardQuery;

namespace Nordevia.DiagSuite.Converters
{
	public class FirmwareStateToString : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null value is shown as "Unknown" rather than raising an error.
			if (value == null)
			{
				return "Unknown";
			}
			// Any non-null value that is not a FirmwareState is treated as a binding mistake and
			// raises ArgumentException.
			if (!(value is FirmwareState))
			{
				throw new System.ArgumentException("Firmware state must be a FirmwareState", nameof(value));
			}
			switch ((FirmwareState)value)
			{
				case FirmwareState.Reset:					return "Reset";
				case FirmwareState.NewLoad:					return "New Load";
				case FirmwareState.Loaded:					return "Loaded";
				case FirmwareState.PciTargetFailure:		return "PCI Target Failure";
				case FirmwareState.MemoryFailure:			return "Memory Failure";
				case FirmwareState.Flashing:				return "Flashing";
				case FirmwareState.FlashRead:				return "Flash Read";
				case FirmwareState.FlashWrite:				return "Flash Write";
				case FirmwareState.FlashReadFinished:		return "Flash Read Finished";
				case FirmwareState.FlashWriteFinished:		return "Flash Write Finished";
				case FirmwareState.FlashOnly:				return "Flash Only";
				case FirmwareState.ResourceFailure:			return "Resource Failure";
				case FirmwareState.RegistryPathWrong:		return "Registry Path Wrong";
				case FirmwareState.FileNotFound:			return "File Not Found";
				case FirmwareState.Invalid:					return "Invalid";
				case FirmwareState.InvalidOem:				return "Invalid OEM";
				case FirmwareState.TestPci:					return "Test PCI";
				case FirmwareState.TestMemory:				return "Test Memory";
				case FirmwareState.LocatingFirmware:		return "Locating Firmware";
				case FirmwareState.UploadingFirmware:		return "Uploading Firmware";
				case FirmwareState.WaitingForHandshake:		return "Waiting For Handshake";
				// This catches any FirmwareState value without a case above, such as an integer
				// cast to the enum. It returns the same "Unknown" text as null, so the two cases
				// look alike on screen.
				default:
					return "Unknown";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// There is no reverse mapping, so any binding that uses this converter must be
			// one-way.
			throw new System.NotImplementedException();
		}
	}
}
