/*
 * Keeps a scaled live picture of the desktop region with one outline per display output drawn over
 * it. The constructor takes the first capture synchronously and then starts a background worker.
 * The worker repeatedly sleeps for the configured refresh period and calls UpdateDesktopCapture,
 * which reads the view width from the UI dispatcher and hands the new image back through it.
 * UpdateOutputRectangles shifts each output's desktop rectangle to the wall origin and scales it
 * by the same factor as the capture, so the outlines line up with the picture. A ViewWidth change,
 * or a change in capture or desktop size, rebuilds TransformedOutputs.
 */
namespace Nordevia.DiagSuite.ViewModels
{
    #region Using Directives

    using System.Drawing;
    using System.Linq;
    using Models;
    using Services.Interfaces;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;
    using Extensions;
    using Validation;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Utilities;
    using System.Windows.Media.Imaging;
    using System.Drawing.Imaging;
    using Validation.Rules;
    using Size = System.Drawing.Size;
    using Application = System.Windows.Application;

    #endregion

    /// <summary>
    /// Pairs a display output with a rectangle: in _outputs the rectangle is in wall-relative
    /// desktop pixels, and in TransformedOutputs it is in scaled view pixels.
    /// </summary>
    public class VideoWallSegmentViewModel : BaseViewModel
    {
        public VideoWallSegmentViewModel(DisplayOutputViewModel output, Rectangle target)
        {
            Output = output;
            Target = target;
        }

        public DisplayOutputViewModel Output { get; set; }

        public Rectangle Target { get; set; }
    }

    #region VideoWallViewModel
    public class VideoWallViewModel : ValidatableViewModel
    {
        #region Private Declarations
        private readonly ISettingsService _settingsService;
        private readonly IVideoWallService _videoWallService;
        /// <summary>
        /// Set to null by the error callback in UpdateDesktopCaptureTick, which is why Dispose uses
        /// null-conditional calls.
        /// </summary>
        private BackgroundWorker _captureUpdateTimer;
        /// <summary>
        /// Unscaled output rectangles, rebuilt on every UpdateOutputRectangles call.
        /// </summary>
        private List<VideoWallSegmentViewModel> _outputs;
        private BitmapSource _captureSource;
        /// <summary>
        /// Bitmap size and desktop size of the previous capture; a difference in either triggers an
        /// outline rebuild.
        /// </summary>
        private Size _prevSize;
        private Size _prevWallSize;
        private Size _wallSize;
        private double _viewWidth;
        #endregion

        public VideoWallViewModel(ISettingsService settingsService, IVideoWallService videoWallService, List<ChassisFilledDisplaySlotViewModel> outputs)
        {
            _settingsService = settingsService;
            _videoWallService = videoWallService;
            Outputs = outputs;

            // Must exist before ViewWidth is set below, because the ViewWidth setter calls
            // UpdateOutputRectangles, which clears and fills this collection.
            TransformedOutputs = new MTObservableCollection<VideoWallSegmentViewModel>();
            // Read before the first capture so that IsWallValid selects the right branch in
            // UpdateDesktopCapture.
            WallSize = _videoWallService.GetDesktopRegion().Size;
            ViewWidth = VideoWallUtilities.DefaultVideoWallSize.Width;
            UpdateDesktopCapture();

            _captureUpdateTimer = new BackgroundWorker();
            _captureUpdateTimer.WorkerSupportsCancellation = true;
            _captureUpdateTimer.DoWork += UpdateDesktopCaptureTick;

            // The DoWork loop keeps running until CancelAsync is called from Dispose or from the
            // error callback.
            _captureUpdateTimer.RunWorkerAsync();
        }

        #region Public Properties

        public List<ChassisFilledDisplaySlotViewModel> Outputs { get;  }

        public BitmapSource CaptureSource
        {
            get { return _captureSource; }
            set
            {
                // Stores the result of ConvertBitmapTo96Dpi rather than the assigned object
                // itself.
                _captureSource = VideoWallUtilities.ConvertBitmapTo96Dpi(value);
                OnPropertyChanged(nameof(CaptureSource));
            }
        }

        public int WallOffsetX { get; private set; }

        public int WallOffsetY { get; private set; }

        public MTObservableCollection<VideoWallSegmentViewModel> TransformedOutputs { get; }

        /// <summary>
        /// System.Drawing.Size is empty only when both width and height are zero.
        /// </summary>
        public bool IsWallValid => !WallSize.IsEmpty;

        public Size WallSize
        {
            get => _wallSize;
            set 
            {
                _wallSize = value;
                OnPropertyChanged(nameof(WallSize));
            }
        }

        public double ViewWidth
        {
            get => _viewWidth;
            set
            {
                _viewWidth = value;
                OnPropertyChanged(nameof(ViewWidth));
                UpdateOutputRectangles();
            }
        }
        #endregion

        #region Public Methods
        public BitmapImage GetInvalidDesktopImageSource()
        {
            // The placeholder uses a fixed 16:9 ratio because there is no valid desktop to take a
            // ratio from.
            var size = VideoWallUtilities.ComputeWantedViewSize((int)Math.Round(ViewWidth), 16.0 / 9);
            using (var bitmap = _videoWallService.CreateBrokenDesktopBitmap(size))
            using (var memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Bmp);
                memoryStream.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad reads the whole stream during EndInit, so the image stays usable after
                // the using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing lets the image be handed to the UI thread when this runs on the
                // background worker.
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        public override void CreateValidationContext(ValidationContext context)
        {
            // Validation of the "WallView" property fails with VideoWallAreaNotFound while the
            // desktop region is empty.
            context.AttachProperty("WallView")
                .SetValidator(() => IsWallValid ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.VideoWallAreaNotFound));

            context.AttachChild(nameof(Outputs));
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                // Cancellation only sets CancellationPending, so the loop exits after its current
                // sleep and capture finish.
                _captureUpdateTimer?.CancelAsync();
                _captureUpdateTimer?.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods

        private void UpdateDesktopCaptureTick(object sender, DoWorkEventArgs e)
        {
            Application.Current.Dispatcher.ForwardExceptions(() =>
            {
                while (!_captureUpdateTimer.CancellationPending)
                {
                    // The period is the VideoWallRefreshRate setting in seconds, falling back to
                    // 1. It is read on every pass, so a change applies from the next tick; with 2
                    // the loop sleeps 2000 ms.
                    System.Threading.Thread.Sleep(1000*_settingsService.GetCurrentIntValue("VideoWallRefreshRate", 1));
                    UpdateDesktopCapture();
                }
            }, () =>
            {
                // Error callback: cancels the worker and drops the reference, and nothing here
                // starts the refresh loop again.
                _captureUpdateTimer.CancelAsync();
                _captureUpdateTimer = null;
            });
        }

        private void UpdateDesktopCapture()
        {
            if (IsWallValid)
            {
                // Invoke runs the lambda on the UI thread's dispatcher and blocks until the result
                // is returned.
                var width = Application.Current.Dispatcher.Invoke(() => ViewWidth);
                var wallSize = _videoWallService.GetDesktopRegion().Size;
                // The wall's aspect ratio sets the target shape; a 3840x1080 region gives about
                // 3.56, which ComputeWantedViewSize fits to the rounded view width.
                var wantedSize = VideoWallUtilities.ComputeWantedViewSize((int) Math.Round(width), (double) wallSize.Width/wallSize.Height);
                Size captureSize = VideoWallUtilities.ResizeKeepAspect(wallSize, wantedSize.Width, wantedSize.Height);
                var bitmap = _videoWallService.CaptureDesktop(captureSize);
                // A failed capture keeps the previous image and leaves the previous sizes
                // unchanged.
                if (bitmap == null) return;

                // Each capture is a new bitmap, released once it is copied into the image.
                using (bitmap)
                using (var memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Bmp);
                    memoryStream.Position = 0;
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memoryStream;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CaptureSource = bitmapImage;
                    });
                    // The outlines are rebuilt only when the capture or desktop size changes,
                    // because each rebuild walks every output of every display card. They are
                    // rebuilt on the UI thread, where a width change rebuilds them too.
                    if (!bitmap.Size.Equals(_prevSize) || !_prevWallSize.Equals(wallSize))
                    {
                        Application.Current.Dispatcher.Invoke(() => UpdateOutputRectangles()); //this operation involves a seizable amount of computations, that is why we call it here, only when needed.
                    }

                    // Recorded after the comparison so the next tick compares against this
                    // capture.
                    _prevSize = bitmap.Size;
                    _prevWallSize = wallSize;
                }
            }
            else
            {
                // An invalid wall has no meaningful output positions, so the outlines are cleared
                // on the UI thread as the placeholder is shown. The desktop region is read again,
                // so a wall that appears later is captured on the next tick.
                WallSize = _videoWallService.GetDesktopRegion().Size;
                var capture = GetInvalidDesktopImageSource();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    TransformedOutputs.Clear();
                    CaptureSource = capture;
                });
            }
        }

        private void UpdateOutputRectangles()
        {
            WallSize = _videoWallService.GetDesktopRegion().Size;
            // The smallest left and top edge over all screens becomes the origin, so monitors at
            // negative coordinates map to non-negative positions; with screens at X = -1920 and 0,
            // WallOffsetX is -1920 and the screen at 0 lands at 1920.
            WallOffsetX = Screen.AllScreens.Min(screen => screen.Bounds.X);
            WallOffsetY = Screen.AllScreens.Min(screen => screen.Bounds.Y);
            // Outputs whose OutputScreen or VisibleResolution is null are skipped; each kept
            // output's Resolution rectangle is shifted by the wall offset.
            _outputs = Outputs.SelectMany(displayCard => displayCard.Screens.Where(output => output.OutputScreen?.VisibleResolution != null).Select(output =>
            {
                var rect = new Rectangle((output.OutputScreen.Resolution.X - WallOffsetX),
                    (output.OutputScreen.Resolution.Y - WallOffsetY),
                    output.OutputScreen.Resolution.Width, output.OutputScreen.Resolution.Height);

                return new VideoWallSegmentViewModel(output, rect);
            })).ToList();

            // _outputs is rebuilt even for an invalid wall, but no outlines are shown.
            if (!IsWallValid)
            {
                TransformedOutputs.Clear();
                return;
            }

            IEnumerable<VideoWallSegmentViewModel> wallOutputs;
            {
                var wallSize = _videoWallService.GetDesktopRegion().Size;
                // Uses the same sizing steps as UpdateDesktopCapture, so the scale matches the
                // captured image.
                var wantedSize = VideoWallUtilities.ComputeWantedViewSize((int) Math.Round(_viewWidth), (double) wallSize.Width/wallSize.Height);
                Size captureSize = VideoWallUtilities.ResizeKeepAspect(wallSize, wantedSize.Width, wantedSize.Height);
                // A single factor taken from the widths scales both axes. For example, a 3840-wide
                // wall captured 960 wide gives 0.25, so an output at (1920, 0, 1920x1080) becomes
                // (480, 0, 480x270).
                double scaleFactor = (double)captureSize.Width / WallSize.Width;

                // Select is deferred, so the scaled rectangles are computed while the loop below
                // adds them.
                wallOutputs = _outputs.Select(output =>
                {
                    var target = output.Target;
                    var translatedRectangle = new Rectangle((int)Math.Round(target.X * scaleFactor),
                    (int)Math.Round(target.Y * scaleFactor),(int)Math.Round(target.Width*scaleFactor), (int)Math.Round(target.Height * scaleFactor));

                    return new VideoWallSegmentViewModel(output.Output, translatedRectangle);
                });
            }
            // The property is get-only, so the existing collection is cleared and refilled rather
            // than replaced.
            TransformedOutputs.Clear();
            foreach (var transformedOutput in wallOutputs)
            {
                TransformedOutputs.Add(transformedOutput);
            }
        }
        #endregion
    }
    #endregion
}
