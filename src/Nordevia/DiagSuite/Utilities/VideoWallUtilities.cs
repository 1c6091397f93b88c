using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace Nordevia.DiagSuite.Utilities
{
    /// <summary>
    /// Sizes and bitmaps of the video wall preview.
    /// </summary>
    public static class VideoWallUtilities
    {
        /// <summary>
        /// Size of the preview before the view has laid itself out.
        /// </summary>
        public static Size DefaultVideoWallSize { get; } = new Size(960, 540);

        /// <summary>
        /// The whole Windows desktop, across every screen.
        /// </summary>
        public static Rectangle GetDesktopBounds()
        {
            return SystemInformation.VirtualScreen;
        }

        /// <summary>
        /// The largest size of the source's aspect ratio that fits in width by height. Example: 3840x1080
        /// into 960x540 gives 960x270. At least one pixel each way.
        /// </summary>
        public static Size ResizeKeepAspect(Size source, int width, int height)
        {
            var scale = Math.Min((double)width / source.Width, (double)height / source.Height);

            return new Size(Math.Max((int)Math.Round(source.Width * scale), 1), Math.Max((int)Math.Round(source.Height * scale), 1));
        }

        /// <summary>
        /// A view of the given width with the given aspect ratio (width / height).
        /// </summary>
        public static Size ComputeWantedViewSize(int width, double aspectRatio)
        {
            return new Size(width, (int)Math.Round(width / aspectRatio));
        }

        /// <summary>
        /// Placeholder shown when the desktop cannot be captured: a grey bitmap crossed out in red,
        /// at least one pixel each way.
        /// </summary>
        public static Bitmap CreateBrokenDesktopBitmap(Size size)
        {
            var bitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));

            using (var graphics = Graphics.FromImage(bitmap))
            using (var pen = new Pen(Color.Red, 2))
            {
                graphics.Clear(Color.DimGray);
                graphics.DrawLine(pen, 0, 0, bitmap.Width, bitmap.Height);
                graphics.DrawLine(pen, bitmap.Width, 0, 0, bitmap.Height);
            }

            return bitmap;
        }

        /// <summary>
        /// A frozen copy of the image at 96 DPI, so WPF draws it at its pixel size.
        /// </summary>
        public static BitmapSource ConvertBitmapTo96Dpi(BitmapSource bitmap)
        {
            var stride = (bitmap.PixelWidth * bitmap.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * bitmap.PixelHeight];
            bitmap.CopyPixels(pixels, stride, 0);

            var result = BitmapSource.Create(bitmap.PixelWidth, bitmap.PixelHeight, 96, 96, bitmap.Format, bitmap.Palette, pixels, stride);
            result.Freeze();

            return result;
        }
    }
}
