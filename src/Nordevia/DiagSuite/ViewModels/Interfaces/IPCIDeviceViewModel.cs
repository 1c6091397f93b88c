using System.Collections.Generic;
using Nordevia.DiagSuite.Models;
using Nordevia.PCIConfig;

namespace Nordevia.DiagSuite.ViewModels.Interfaces
{
	/// <summary>
	/// One device of the PCI bus tree: its configuration entry, the driver loaded for it and the
	/// devices behind it. Entry and Driver are null where there is none.
	/// </summary>
	public interface IPCIDeviceViewModel
	{
		string Name { get; }

		PCIEntry Entry { get; }

		ManagementSignedDriverModel Driver { get; }

		List<IPCIDeviceViewModel> Children { get; }
	}
}
