using SDK.DgcDesktopManaged;
using SDK.DgcDesktopManaged.Native;
using SDK.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SDK.DgcDesktopEasy
{
	/// <summary>
	/// Splits the attached monitors into wall outputs and ordinary control screens and records the
	/// combined wall area. Call Initialise before reading any of the lists or NordeviaBounds.
	/// </summary>
	public class DgcDesktop {
		#region Public properties

		public DgcDesktop() {
			this.DgcDesktopApi = new DgcDesktopManaged.DgcDesktopManaged();
			this.NordeviaScreens = new List<DgcScreen>();
			this.ControlScreens = new List<Screen>();
		}

		/// <summary>
		/// All screen available to drive output from DGC. These can be scattered around the desktop, not grouped together.
		///
		/// The order is the order in which the screens were set up, not necessarily the order in which they are physically
		/// attached to the graphics card.
		///
		/// Note that in some rare cases (typically with systems with more than 8 screens), the first screen in this collection might
		/// actually be a control screen (check the IsFullScreenVisible property to verify), in which case you could just skip it.
		/// </summary>
		public List<DgcScreen> NordeviaScreens { get; set; }
		/// <summary>
		/// All screens that Windows could find, but which DGC does not say
		/// are designated for DGC output.
		/// 
		/// These screens can still be created under DGC, but the WPF window
		/// created will still render to the primary output (which is not defined
		/// to DGC at all).
		/// </summary>
		public List<Screen> ControlScreens { get; set; }
		/// <summary>
		/// The combined bounding box of all nordevia screens.
		/// </summary>
		public Rectangle NordeviaBounds { get; set; }

		#endregion

		#region Internal properties

		/// <summary>
		/// The DGC Desktop API itself.
		/// </summary>
		internal DgcDesktopManaged.DgcDesktopManaged DgcDesktopApi { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Initialises the system. This step is stateful - e.g. it
		/// will attempt to load the relevant libraries the first time
		/// it's called, and provide the listings each subsequent time.
		/// </summary>
		public void Initialise() {
			// Each call lists the screens afresh.
			this.NordeviaScreens.Clear();
			this.ControlScreens.Clear();
			// Only null and component failures are wrapped with the method name. Any other
			// exception passes through unchanged, leaving the lists partly filled.
			try {
				this.DgcDesktopApi.Load();

				// For every Windows screen that DGC reports as one of its outputs, DGC lists the screens it drives, with
				// offsets that reference the screen not by its own boundaries, but by the virtual position within its grouped output.
				//
				// e.g. if we have two 1080p screens output from a single monitor, the grouping of the desktop will be 3840x1080,
				// and the offsets will be based on that virtual group, not the physical output, so e.g. the second screen will have an
				// offset of 1920. Using this information, we calculate the desktop pixel coordinates for each monitor in this collection,
				// allowing a WPF window to be dropped on the correct area, probably with Windows influencing where it gets dropped.
				for(int screenIndex = 0; screenIndex < Screen.AllScreens.Count(); screenIndex++) {
					Screen screen = Screen.AllScreens[screenIndex];
					ValueGuards.ThrowIfNull(screen, "screen");

					if(ValueGuards.ThrowIfNull(this.DgcDesktopApi, "DgcDesktopApi").IsNordeviaDisplay(screen.DeviceName)) {
						// This is a DGC output screen.

						try {
						   // Cannot test this as we don't have an 8+ screen ATAF system to play with.
						   ValueGuards.ThrowIfNull(this.DgcDesktopApi, "DgcDesktopApi").SetActiveWall(screen.DeviceName);
						}
						catch(EntryPointNotFoundException) {
							// Some older drivers cannot handle this option (it's for 8+ screen systems), so just ignore if it is not supported.
							Trace.WriteLine("Could not find 'SetActiveWall' function in DGCDesktop. Setting the active wall will be skipped.");
						}

						// The count and the screen information are read after SetActiveWall, so
						// they describe the wall of the current Windows screen.
						int numberOfNordeviaScreens = ValueGuards.ThrowIfNull(this.DgcDesktopApi, "DgcDesktopApi").GetNumberOfNordeviaScreens();
						List<DgcScreen> screensOnSamePhysicalDisplay = new List<DgcScreen>(); // these DGC outputs are all part of one physical device if more than one is returned.

						// Every outer screen that is a wall output adds its screens to
						// NordeviaScreens.
						for(int nordeviaScreenIndex = 0; nordeviaScreenIndex < numberOfNordeviaScreens; nordeviaScreenIndex++) {
							DgcScreen screenData = new DgcScreen(ValueGuards.ThrowIfNull(this.DgcDesktopApi, "DgcDesktopApi").GetNordeviaScreenInformation(Convert.ToUInt32(nordeviaScreenIndex)));
							
							// Store this screen in the list of DGC screens.
							this.NordeviaScreens.Add(screenData);
							
							// Also store this DGC screen in the list of DGC screens for this particular Windows screen.
							screensOnSamePhysicalDisplay.Add(screenData);
						}
						
						// The boundary is used only for its top-left corner, which is compared
						// with the Windows screen position just below.
						Rectangle nordeviaScreenBoundary = this.GetNordeviaScreenBoundary(screensOnSamePhysicalDisplay);

						// Bizarrely, Windows does not always name the monitors in the order they're 
						// given by GetNordeviaScreenInformation. This can lead to the top-left corner
						// of the monitor being shifted, causing virtual mouse location to be wrong.
						if(screen.Bounds.X != nordeviaScreenBoundary.X || screen.Bounds.Y != nordeviaScreenBoundary.Y) {
							// Each screen is moved by the Windows screen's top-left corner. For
							// example, offset 1920 on a screen at X = -3840 becomes -1920. The
							// entries are the same objects held in NordeviaScreens, so both lists
							// see the change.
							foreach(DgcScreen dgcScreen in screensOnSamePhysicalDisplay) {
								int xOffset = dgcScreen.Resolution.X + screen.Bounds.X;
								int yOffset = dgcScreen.Resolution.Y + screen.Bounds.Y;

								// Offset needs to include the top-left corner of the Windows monitor we're talking about here.
								Rectangle newScaledBounds = new Rectangle(xOffset, yOffset, dgcScreen.Resolution.Width, dgcScreen.Resolution.Height);
								// Width and height stay as reported; only the position moves.
								dgcScreen.Resolution = newScaledBounds;
							}
						}
					}
					else {
						// This is a display which is not explicitly referenced by DGC so we treat it as a 'control' display (it can be drawn to, but the screen's primary output will just show whatever you have set up in Windows display settings, e.g. a black screen if this is an extended desktop).
						this.ControlScreens.Add(screen);
					}
				}
			}
			catch(ArgumentNullException nullExceptionThrown) {
				throw new ArgumentNullException(@"DgcDesktop::Initialise", nullExceptionThrown);
			}
			catch(DgcComponentException componentExceptionThrown) {
				throw new DgcComponentException(@"DgcDesktop::Initialise", componentExceptionThrown);
			}

			// Determine the combined bounds of all nordevia screens.
			this.NordeviaBounds = this.GetNordeviaDesktopBounds();
		}

		#endregion

		#region Private methods
		
		/// <summary>
		/// With no wall screens the bounds are empty, which callers read as "no wall".
		/// </summary>
		private Rectangle GetNordeviaDesktopBounds() {
			if(NordeviaScreens.Count == 0) {
				return Rectangle.Empty;
			}

			// get nordevia screen boundary
			int minX = Int32.MaxValue;
			int minY = Int32.MaxValue;
			int maxX = Int32.MinValue;
			int maxY = Int32.MinValue;
			
			foreach(DgcScreen screen in NordeviaScreens) {
				if (screen.Resolution.Left < minX) {
					minX = screen.Resolution.Left;
				}
				if (screen.Resolution.Top < minY) {
					minY = screen.Resolution.Top;
				}
				if (screen.Resolution.Right > maxX) {
					maxX = screen.Resolution.Right;
				}
				if (screen.Resolution.Bottom > maxY) {
					maxY = screen.Resolution.Bottom;
				}
			}
			
			// Right and Bottom are exclusive, so two 1920-wide screens at 0 and 1920 give a width
			// of 3840.
			return Rectangle.FromLTRB(minX, minY, maxX, maxY);
		}
		
		/// <summary>
		/// Calculate the bounding box of a subsection of the full DGC nordevia output.
		/// 
		/// Pass in a list of screen information for DGC screens that are collectively
		/// a part of the same phyiscal Windows screen/display. e.g. if you put in the
		/// left and right screens of a flipticker two-screen output from your graphics cards,
		/// you would get back the Rectangle that DGC is using to calcualte the source position
		/// for each screen, not the viewing boundaries of the specific DGC output.
		/// </summary>
		private Rectangle GetNordeviaScreenBoundary(List<DgcScreen> screens) {
			// Arbitrary large start position, fewer than 2 billion pixels so it's not real.
			Point topLeft = new Point(90000, 90000);
			// Only the copied rectangles are read; the screens themselves are not changed.
			List<Rectangle> screenResolutions = screens.Select(screen => screen.Resolution).ToList();
			
			// Find the top-left corner of the combined area.
			foreach(Rectangle resolution in screenResolutions) {
				// Starting from 90000, any screen offset at or above 90000 is never taken as the
				// corner. An empty list returns (90000, 90000).
				if(resolution.X < topLeft.X) {
					topLeft.X = resolution.X;
				}
				
				if(resolution.Y < topLeft.Y) {
					topLeft.Y = resolution.Y;
				}
			}
			
			// From here this point tracks the furthest right and bottom edges, starting from the
			// top-left corner. For example, screens at X 0 and 1920, each 1920 wide, give a right
			// edge of 3840.
			Point bottomRight = topLeft;
			
			foreach(Rectangle resolution in screenResolutions) {
				if(resolution.X + resolution.Width > bottomRight.X) {
					bottomRight.X = resolution.X + resolution.Width;
				}
				
				if(resolution.Y + resolution.Height > bottomRight.Y) {
					bottomRight.Y = resolution.Y + resolution.Height;
				}
			}
			
			// Math.Sqrt of a square is the absolute value, so width becomes |left| + right edge.
			// The corner alone is what the caller compares.
			return new Rectangle(topLeft.X, topLeft.Y, (int) Math.Sqrt(topLeft.X * topLeft.X) + bottomRight.X, (int) Math.Sqrt(topLeft.Y * topLeft.Y) + bottomRight.Y);
		}
		
		#endregion
	}
}
