/*
 * Answers video wall queries from a stored SystemSnapshot instead of live hardware. The desktop
 * region and the screen list are returned as stored. The desktop capture is rescaled from the
 * snapshot's bitmap, and highlighting a region throws. The service owns the snapshot: disposing
 * the service disposes the snapshot and its bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Nordevia.DiagSuite.Models;
using Nordevia.DiagSuite.Models.Snapshots;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.Services
{
    /// <see cref="IVideoWallService"/> for working against snapshots
    public class SnapshotVideoWallService : IVideoWallService
    {
        #region Fields

        /// <summary>
        /// Every query reads from this snapshot. It is disposed together with this service.
        /// </summary>
        private readonly SystemSnapshot _snapshot;
        /// <summary>
        /// Stays true after the first dispose, so the snapshot is disposed only once.
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Constructors

        /// <summary>Constructor.</summary>
        /// <param name="snapshot">System snapshot to initialise from.</param>
        public SnapshotVideoWallService(SystemSnapshot snapshot)
        {
            _snapshot = snapshot;
        }

        /// <summary>
        /// Dispose(false) does nothing. The snapshot is a managed object and may already have been
        /// finalized.
        /// </summary>
        ~SnapshotVideoWallService()
        {
            Dispose(disposing: false);
        }

        #endregion

        #region Properties

        /// <inheritdoc />
        public ServiceMode ServiceMode => ServiceMode.Snapshot;

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // The finalizer is suppressed before the cleanup runs.
            GC.SuppressFinalize(this);
            Dispose(disposing: true);
        }

        /// <inheritdoc />
        public void Register() {}

        /// <inheritdoc />
        public Bitmap CaptureDesktop(Size size)
        {
            // The stored capture's size is scaled to fit the requested width and height.
            var scaledSize =
                VideoWallUtilities.ResizeKeepAspect(_snapshot.DesktopCapture.Size, size.Width, size.Height);

            // A new bitmap is made on each call, so the stored capture is never changed. The
            // caller owns the result and must dispose it.
            return new Bitmap(_snapshot.DesktopCapture, scaledSize);
        }

        /// <inheritdoc />
        public Bitmap CreateBrokenDesktopBitmap(Size size) => VideoWallUtilities.CreateBrokenDesktopBitmap(size);

        /// <inheritdoc />
        public Rectangle GetDesktopRegion() => _snapshot.DesktopRegion;

        /// <inheritdoc />
        public List<VideoWallScreenModel> GetScreens() => _snapshot.Screens;

        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">Always - cannot highlight in a snapshot.</exception>
        public void HighlightDesktopRegion(Rectangle region, string cardName, int chassisIdx, int slotIdx)
        {
            throw new InvalidOperationException(
                $"Cannot highlight portion of the video wall from a snapshot");
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (!_isDisposed))
            {
                // This also releases the snapshot's desktop bitmap. Any other code holding the
                // same snapshot loses its capture after this.
                _snapshot?.Dispose();
                _isDisposed = true;
            }
        }

        #endregion
    }
}
