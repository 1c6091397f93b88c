using SDK.DgcDesktopManaged.Native;
using SDK.Shared;
using System;
using System.Drawing;

namespace SDK.DgcDesktopEasy
{
	/// <summary>
	/// One output as reported by the wall controller. Resolution may later be shifted into Windows
	/// desktop coordinates by DgcDesktop.
	/// </summary>
	public class DgcScreen {
		#region Constants

		internal const int ScreenFlagMaster = 0x01;
		
		#endregion
		
		#region Constructor

		public DgcScreen(NativeScreenInfo screenData) {
			ValueGuards.ThrowIfNull(screenData, "screenData");

			// Only the lowest flag bit is tested; any other bits in Flags are ignored.
			this.IsMasterScreen = (screenData.Flags & ScreenFlagMaster) == ScreenFlagMaster;
			this.RefreshRate = screenData.RefreshRate;
			this.BitsPerPixel = screenData.BitsPerPixel;
			// The unsigned native offsets and sizes are cast to int, so values above
			// Int32.MaxValue wrap to negative numbers.
			this.Resolution = new Rectangle((int)screenData.OffsetX, (int)screenData.OffsetY, (int)screenData.ResolutionX, (int)screenData.ResolutionY);
			this.VisibleResolution = new Rectangle((int)screenData.VisibleOffsetX, (int)screenData.VisibleOffsetY, (int)screenData.VisibleResolutionX, (int)screenData.VisibleResolutionY);
			this.BootOrder = screenData.BootOrder;
			this.ScreenOrder = screenData.ScreenOrder;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns true if the screen view is maximised. You would render using the
		/// entier screen, rather than using the VisibleResolution values.
		/// </summary>
		public bool IsFullScreenVisible {
			// This is true only when offset and size are both equal. After DgcDesktop shifts
			// Resolution, VisibleResolution is not shifted with it, so this can become false.
			get { return this.Resolution == this.VisibleResolution; }
		}
		
		/// <summary>
		/// Returns true if the screen is used by default in this DGC cluster.
		/// </summary>
		public bool IsMasterScreen { get; set; }
		public Int16 RefreshRate { get; set; }
		public Int16 BitsPerPixel { get; set; }
		/// <summary>
		/// The "pure" resolution, as calculated by DGC before it enforces its desktop logic.
		/// </summary>
		public Rectangle Resolution { get; set; }
		/// <summary>
		/// The modified resolution that DGC uses when rendering. If the screen is removed
		/// part of a larger screen being cloned, you need to translate the XOffset of this screen
		/// to make sure you are placing your WPF/WinForms window on the correct section of the
		/// virtual desktop.
		/// </summary>
		public Rectangle VisibleResolution { get; set; }
		public Int16 BootOrder { get; set; }
		public Int16 ScreenOrder { get; set; }
		
		#endregion
	}
}
