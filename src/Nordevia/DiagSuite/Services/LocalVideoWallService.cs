using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Services.Interfaces;
using Microsoft.Win32;
using SDK.DesktopCaptureEasy;
using SDK.DgcDesktopEasy;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using Nordevia.DiagSuite.Utilities;
using Nordevia.DiagSuite.Views.Windows;
using Size = System.Drawing.Size;

namespace Nordevia.DiagSuite.Services
{
	public class LocalVideoWallService : IVideoWallService
	{
		private readonly List<VideoWallScreenModel> _screens;
		private readonly DesktopCaptureFactory _desktopCaptureFactory;
		private readonly DgcDesktop _dgcDesktop;
		private Rectangle _desktopArea;
		protected bool _isDisposed;

		private DesktopCapture _desktopCapture;
		private Bitmap _desktopBitmap;

		public LocalVideoWallService(DesktopCaptureFactory desktopCaptureFactory, DgcDesktop dgcDesktop)
		{
			_dgcDesktop = dgcDesktop;
			_desktopCaptureFactory = desktopCaptureFactory;
			_desktopArea = dgcDesktop != null ? VideoWallUtilities.GetDesktopBounds() : Rectangle.Empty;

			// Subscribe to display setting changes
			SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;

			// With no desktop, the screen list is empty and stays empty.
			_screens = dgcDesktop?.NordeviaScreens.Select(screen => new VideoWallScreenModel(screen)).ToList() ?? new List<VideoWallScreenModel>();
		}

		~LocalVideoWallService() => Dispose(false);

		public virtual ServiceMode ServiceMode => ServiceMode.Local;

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		public void Register() { }

		public Bitmap CaptureDesktop(Size size)
		{
			try
			{
				if (_isDisposed || _desktopArea.IsEmpty || _desktopArea.Size.IsEmpty)
				{
					_desktopBitmap?.Dispose();
					_desktopBitmap = CreateBrokenDesktopBitmap(size);
				}
				else
				{
					Size adjustedSize = VideoWallUtilities.ResizeKeepAspect(_desktopArea.Size, size.Width, size.Height);

					// Check if we need to create a new desktop capture
					if (_desktopCapture == null || _desktopBitmap == null || !_desktopBitmap.Size.Equals(adjustedSize))
					{
						_desktopBitmap?.Dispose(); // Dispose of the old bitmap
						_desktopBitmap = new Bitmap(adjustedSize.Width, adjustedSize.Height, PixelFormat.Format16bppRgb565);
						_desktopCapture?.Dispose(); // Dispose of the old capture
						_desktopCapture = _desktopCaptureFactory.CreateDesktopCapture(_desktopBitmap, _desktopArea);
					}

					_desktopCapture.UpdateBitmap(); // Update the bitmap with the captured desktop
				}
			}
			catch
			{
				// Any capture failure yields the placeholder instead of throwing, and drops the
				// capture, so the next call builds a new one rather than updating a bitmap it no
				// longer returns.
				_desktopCapture?.Dispose();
				_desktopCapture = null;
				_desktopBitmap?.Dispose();
				_desktopBitmap = CreateBrokenDesktopBitmap(size);
			}

			// Callers get their own copy and must dispose it, because the cached bitmap is reused
			// and rewritten by later captures.
			return (Bitmap)_desktopBitmap.Clone();
		}

		public Bitmap CreateBrokenDesktopBitmap(Size size) => VideoWallUtilities.CreateBrokenDesktopBitmap(size);

		public Rectangle GetDesktopRegion() => _desktopArea;

		public List<VideoWallScreenModel> GetScreens() => _screens;

		public void HighlightDesktopRegion(Rectangle region, string cardName, int chassisIdx, int slotIdx)
		{
			// Ensure highlighting runs on the UI thread
			Application.Current.Dispatcher.Invoke(() =>
			{
				var highlightWindow = new HighlightingWindow(region, cardName, chassisIdx, slotIdx);
				highlightWindow.Show();
			});
		}

		// Protected dispose method to handle both managed and unmanaged cleanup
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed) return;

			// Only an explicit Dispose unsubscribes and releases managed objects; the finalizer
			// path skips them.
			if (disposing)
			{
				SystemEvents.DisplaySettingsChanged -= OnDisplaySettingsChanged;

				_desktopCapture?.Dispose();
				_desktopCaptureFactory?.Dispose();
				_desktopBitmap?.Dispose();
			}

			_isDisposed = true;
		}

		// Event handler for display settings changes
		private void OnDisplaySettingsChanged(object sender, EventArgs e)
		{
			// Dispose of the old DesktopCapture object
			_desktopCapture?.Dispose();
			// Clearing this makes the next CaptureDesktop build a capture for the new desktop
			// area.
			_desktopCapture = null;

			if (_dgcDesktop != null)
			{
				// Initialise lists the screens afresh.
				_dgcDesktop.Initialise();
				_desktopArea = _dgcDesktop.NordeviaBounds;
				// Models are updated in place so the list returned by GetScreens stays the same; the
				// models of screens that are gone are dropped first.
				if (_screens.Count > _dgcDesktop.NordeviaScreens.Count)
				{
					_screens.RemoveRange(_dgcDesktop.NordeviaScreens.Count, _screens.Count - _dgcDesktop.NordeviaScreens.Count);
				}
				for (int i = 0; i < _screens.Count; i++)
				{
					_screens[i].Set(_dgcDesktop.NordeviaScreens[i]);
				}
			}
		}
	}
}
