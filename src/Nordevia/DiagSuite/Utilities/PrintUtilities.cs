/*
 * Prints a WPF element by laying it out at the printer's imageable width, rendering it to a 300
 * DPI bitmap and cutting that bitmap into page-high slices, each placed on a FixedPage.
 * GetPrintDialog builds a landscape A4 dialog whose page limit comes from GetDocumentPageCount.
 * GetDocumentForElement then uses the confirmed dialog to build the FixedDocument, keeping only
 * pages in the chosen range. Both layout passes set the view model's PageSize and the element's
 * width and show a wait cursor. A finally block then restores A4PageSize, an automatic width and
 * the default cursor.
 */
using System;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Nordevia.DiagSuite.ViewModels;


namespace Nordevia.DiagSuite.Utilities
{
    public static class PrintUtilities
    {
        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates, which the managed Bitmap does not
        /// release.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Landscape A4 in WPF units of 1/96 inch: 297 mm / 25.4 × 96 ≈ 1122.52 wide and 210 mm ≈
        /// 793.70 high. It is the page size the view model returns to after each print layout.
        /// </summary>
        public static Size A4PageSize
        {
            get { return new Size(1122.519, 793.7007); }
        }

        public static PrintDialog GetPrintDialog(BackpanelPrinterViewModel printerViewModel, FrameworkElement objectToPrint)
        {
            var printDialog = new PrintDialog
            {
                PrintTicket = { PageOrientation = PageOrientation.Landscape, PageMediaSize = new PageMediaSize(PageMediaSizeName.ISOA4) },
                UserPageRangeEnabled = true,
                MinPage = 1,
            };
            // The page count needs the dialog's queue and ticket, so it is worked out after the
            // dialog exists. The dialog takes no maximum page below 1, which a printer without an
            // imageable area would give.
            printDialog.MaxPage = (uint)Math.Max(1, GetDocumentPageCount(printDialog, printerViewModel, objectToPrint));
            return printDialog;
        }

        /// <summary>
        /// Returns how many imageable-area heights the element fills once laid out at the imageable
        /// width. An element 2500 units high on an 1100-unit area gives ceil(2.27) = 3. Returns 0
        /// when the printer reports no imageable area.
        /// </summary>
        public static int GetDocumentPageCount(PrintDialog printDialog, BackpanelPrinterViewModel printerViewModel, FrameworkElement objectToPrint)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            var capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
            // This return comes before the try, so it clears the wait cursor set above itself.
            if (capabilities?.PageImageableArea == null)
            {
                Mouse.OverrideCursor = null;
                return 0;
            }

            var unlimitedSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            // The extents are floored to whole units. The element's width is taken from this
            // floored value, while the measure size below uses the unfloored extent.
            printerViewModel.PageSize = new Size(Math.Floor(capabilities.PageImageableArea.ExtentWidth), Math.Floor(capabilities.PageImageableArea.ExtentHeight));

            try
            {
                objectToPrint.Width = printerViewModel.PageSize.Width;
                objectToPrint.UpdateLayout();
                objectToPrint.UpdateLayout();

                // The height is read from DesiredSize after the width change, so the final measure
                // and arrange keep the new width and the element's full natural height.
                var adjustedSize = new Size(capabilities.PageImageableArea.ExtentWidth, objectToPrint.DesiredSize.Height);
                var elementSize = new Rect(adjustedSize);

                objectToPrint.Measure(unlimitedSize);
                objectToPrint.Measure(adjustedSize);
                objectToPrint.Measure(adjustedSize);
                objectToPrint.Arrange(elementSize);

                return (int)Math.Ceiling(objectToPrint.ActualHeight / capabilities.PageImageableArea.ExtentHeight);
            }
            finally
            {
                // PageSize is always reset to A4PageSize, not to its earlier value, and NaN
                // returns the width to automatic sizing. The parent is then invalidated so the
                // on-screen layout is redone.
                printerViewModel.PageSize = A4PageSize;
                objectToPrint.Width = double.NaN;

                (objectToPrint.Parent as FrameworkElement)?.InvalidateMeasure();
                (objectToPrint.Parent as FrameworkElement)?.InvalidateArrange();
                (objectToPrint.Parent as FrameworkElement)?.InvalidateVisual();
                (objectToPrint.Parent as FrameworkElement)?.UpdateLayout();


                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds the document to print or preview. Returns null when the printer reports no
        /// imageable area, which both print commands treat as nothing to do.
        /// </summary>
        public static FixedDocument GetDocumentForElement(PrintDialog printDialog, BackpanelPrinterViewModel printerViewModel, FrameworkElement objectToPrint)
        {
            const double DPI = 300;
            const double DEFAULT_DPI = 96;
            // The scale factor is 300/96 = 3.125, so an imageable width of 1056 units renders as
            // 3300 pixels.
            const double printerDpiScaleFactor = DPI / DEFAULT_DPI;

            Mouse.OverrideCursor = Cursors.Wait;
            var capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
            // This return comes before the try too, so it clears the wait cursor itself.
            if (capabilities?.PageImageableArea == null)
            {
                Mouse.OverrideCursor = null;
                return null;
            }
            var document = new FixedDocument();
            var unlimitedSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            var pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);

            // Print into the printable area only
            printerViewModel.PageSize = new Size(Math.Floor(capabilities.PageImageableArea.ExtentWidth), Math.Floor(capabilities.PageImageableArea.ExtentHeight));
            // The bitmap reads from its PNG stream for its whole life, so both are disposed only
            // once the pages are built.
            var stream = new MemoryStream();
            System.Drawing.Bitmap bmp = null;

            try
            {
                // Get the printed layout to the right size
                objectToPrint.Width = printerViewModel.PageSize.Width;
                objectToPrint.UpdateLayout();
                objectToPrint.UpdateLayout();

                var adjustedSize = new Size(capabilities.PageImageableArea.ExtentWidth, objectToPrint.DesiredSize.Height);
                var elementSize = new Rect(adjustedSize);

                objectToPrint.Measure(unlimitedSize);
                objectToPrint.Measure(adjustedSize);
                objectToPrint.Measure(adjustedSize);
                objectToPrint.Arrange(elementSize);

                // The bitmap covers the imageable width and the element's whole arranged height,
                // scaled by the DPI factor into pixels.
                var target = new RenderTargetBitmap((int)(capabilities.PageImageableArea.ExtentWidth * printerDpiScaleFactor), (int)(objectToPrint.ActualHeight * printerDpiScaleFactor), DPI, DPI, PixelFormats.Pbgra32);
                target.Render(objectToPrint);

                // Convert a the container into a PNG based
                // image we can then build into pages
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(target));
                encoder.Save(stream);
                bmp = new System.Drawing.Bitmap(stream);

                // Construct the pages
                document.DocumentPaginator.PageSize = pageSize;

                var pageNum = 1;
                var top = 0;
                var bottom = 0;
                var perPageImageHeight = (int)(capabilities.PageImageableArea.ExtentHeight * printerDpiScaleFactor);
                // Adds full slices while more than one page height remains, and the last slice
                // then runs to the bitmap's bottom. With 2500 rows and 1100 per page, the pages
                // cover rows 0–1100, 1100–2200 and 2200–2500. With 2200 rows, the loop stops after
                // one slice and the final page is 1100–2200.
                while (bottom < bmp.Height - perPageImageHeight)
                {
                    bottom += perPageImageHeight;

                    // Page numbers count every slice, skipped ones included, so a user range of 2
                    // to 3 adds only the second and third slices. Slices outside the range still
                    // advance top and pageNum but are not built.
                    if (printDialog.PageRangeSelection == PageRangeSelection.AllPages ||
                        (printDialog.PageRangeSelection == PageRangeSelection.UserPages && pageNum >= printDialog.PageRange.PageFrom && pageNum <= printDialog.PageRange.PageTo))
                    {
                        var page = GeneratePageContent(bmp, top, bottom, document.DocumentPaginator.PageSize.Width, document.DocumentPaginator.PageSize.Height, capabilities);
                        document.Pages.Add(page);
                    }

                    top = bottom;
                    ++pageNum;
                }

                // After the loop, pageNum is the number of the final slice, so that slice is
                // range-checked the same way.
                if (printDialog.PageRangeSelection == PageRangeSelection.AllPages ||
                    (printDialog.PageRangeSelection == PageRangeSelection.UserPages && pageNum >= printDialog.PageRange.PageFrom && pageNum <= printDialog.PageRange.PageTo))
                {
                    var page = GeneratePageContent(bmp, top, bmp.Height, document.DocumentPaginator.PageSize.Width, document.DocumentPaginator.PageSize.Height, capabilities);
                    document.Pages.Add(page);
                }
            }
            finally
            {
                bmp?.Dispose();
                stream.Dispose();
                printerViewModel.PageSize = A4PageSize;
                objectToPrint.Width = double.NaN;

                (objectToPrint.Parent as FrameworkElement)?.InvalidateMeasure();
                (objectToPrint.Parent as FrameworkElement)?.InvalidateArrange();
                (objectToPrint.Parent as FrameworkElement)?.InvalidateVisual();
                (objectToPrint.Parent as FrameworkElement)?.UpdateLayout();


                Mouse.OverrideCursor = null;
            }

            return document;
        }

        /// <summary>
        /// Builds one FixedPage holding rows top to bottom of the bitmap as an image.
        /// </summary>
        private static PageContent GeneratePageContent(System.Drawing.Bitmap bmp, int top, int bottom, double pageWidth, double pageHeight, PrintCapabilities capabilities)
        {
            if (capabilities?.PageImageableArea == null) return null;

            var page = new FixedPage
            {
                Width = pageWidth,
                Height = pageHeight,
            };

            var height = bottom - top;
            var sliceRect = new System.Drawing.Rectangle(0, top, bmp.Width, height);
            var bmpImage = bmp.Clone(sliceRect, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var image = new System.Windows.Controls.Image();
            // The slice is converted at its own pixel size, and the image is then given the
            // imageable size in page units. At 300 DPI, a 3300-pixel slice shown 1056 units wide
            // keeps 300 pixels per inch.
            var sizeOptions = BitmapSizeOptions.FromWidthAndHeight(bmp.Width, height);
            // The image source is a copy of the clone's pixels, taken at the slice's own pixel
            // size, so the GDI handle and the clone are released once it is made.
            var hBitmap = bmpImage.GetHbitmap();
            var imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, sizeOptions);
            DeleteObject(hBitmap);
            bmpImage.Dispose();

            image.Source = imageSource;
            image.VerticalAlignment = VerticalAlignment.Top;

            page.Children.Add(image);

            var content = new PageContent();
            ((IAddChild)content).AddChild(page);

            // Left and top are the offsets of the imageable area's origin on the physical page.
            FixedPage.SetLeft(image, capabilities.PageImageableArea.OriginWidth);
            FixedPage.SetTop(image, capabilities.PageImageableArea.OriginHeight);

            image.Width = capabilities.PageImageableArea.ExtentWidth;
            image.Height = capabilities.PageImageableArea.ExtentHeight;

            return content;
        }
    }

}
