/*
 * Whenever the control loads or resizes, sizes the wall layout to the control's width and the
 * current capture's aspect ratio. The resulting width is passed back to the view model, which
 * rebuilds its output outlines from it.
 */
namespace Nordevia.DiagSuite.Views.Controls
{
    #region Using Directives

    using Extensions;
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;
    using Utilities;

    #endregion

    /// <summary>
    /// Interaction logic for VideoWallView.xaml
    /// </summary>
    public partial class VideoWallView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoWallView"/> class.
        /// </summary>
        public VideoWallView()
        {
            this.InitializeComponent();

            this.HandleDisposableViewModel();
            SizeChanged += OnSizeChanged;
            Loaded += OnLoaded;
        }
        #endregion

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            RecalculateSize();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RecalculateSize();
        }

        private void RecalculateSize()
        {
            var viewModel = DataContext as VideoWallViewModel;
            if (viewModel == null) return;
            var captureSource = viewModel.CaptureSource;
            // The ratio comes from the current capture, so while the placeholder is shown the
            // layout follows its 16:9 shape.
            var newSize = VideoWallUtilities.ComputeWantedViewSize((int)RenderSize.Width, captureSource.Width / captureSource.Height);
            MainLayout.Width = newSize.Width;
            MainLayout.Height = newSize.Height;
            // Width changes of 10 pixels or less are not passed on, because every ViewWidth change
            // rebuilds all outlines.
            if (System.Math.Abs(viewModel.ViewWidth - newSize.Width) > 10)
            {
                viewModel.ViewWidth = newSize.Width;
            }
        }
    }
}
