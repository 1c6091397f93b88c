/*
 * Builds a tree of view models over the hardware chassis. SystemTreeViewModel turns each
 * ChassisViewModel into a SystemTreeChassisViewModel through SystemTreeViewModelFactory, and each
 * of those holds cards with connectors. It then adds HLink connectors between chassis that are
 * joined by link slots. A connector carries detail objects, a validation result or a link to
 * another tree chassis. Separately, SystemTreeOutputScreenViewModel crops each display output's
 * part of the video wall capture into a thumbnail and crops it again whenever the wall's
 * CaptureSource changes. Disposal runs top-down: the tree disposes its chassis, each chassis its
 * cards, and each card its connectors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.ViewModels.Factories;
using Size = System.Windows.Size;

namespace Nordevia.DiagSuite.ViewModels
{
    /// <summary>
    /// Tree node for one chassis. ChassisIndex is copied from the wrapped ChassisViewModel at
    /// construction, and it is the key SystemTreeViewModel uses to find this node when wiring
    /// links.
    /// </summary>
    public class SystemTreeChassisViewModel : BaseViewModel
    {
        private SystemTreeChassisType _chassisType;

        public SystemTreeChassisViewModel(ChassisViewModel chassisViewModel)
        {
            ChassisViewModel = chassisViewModel;
            ChassisIndex = chassisViewModel.ChassisIndex;
            Cards = new List<SystemTreeCardViewModel>();
            ChassisType = SystemTreeChassisType.Default;
        }

        public ChassisViewModel ChassisViewModel { get; }

        public int ChassisIndex { get; }

        public List<SystemTreeCardViewModel> Cards { get; }

        /// <summary>
        /// The setter calls OnPropertyChanged on every set, with no equality check.
        /// </summary>
        public SystemTreeChassisType ChassisType
        {
            get { return _chassisType;}
            set
            {
                _chassisType = value;
                OnPropertyChanged(nameof(ChassisType));
            }
        }

        /// <summary>
        /// Built afresh on each read. A card needs at least one connector (All alone would accept
        /// an empty list), no Unknown connector and no chassis link.
        /// </summary>
        public List<SystemTreeCardViewModel> DetailsCards 
            => Cards.Where(card => card.Connectors.Any()
                                   && card.Connectors.All(con => con.ConnectorType != SystemTreeConnectorType.Unknown)
                                   && !card.HasChassisLink)
                                   .ToList();

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) 
                return;

            if (disposing)
            {
                // Each card disposes its own connectors in turn.
                Cards.ForEach(card => { card.Dispose(); });
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Node for one filled slot. ChassisIndex and SlotIndex are copied from the slot at
    /// construction, while CardName is read from the slot on each access.
    /// </summary>
    public class SystemTreeCardViewModel : BaseViewModel
    {
        public SystemTreeCardViewModel(ChassisSlotViewModel slotViewModel, SystemTreeCardType type, 
            IEnumerable<SystemTreeConnector> connectors = null)
        {
            SlotViewModel = slotViewModel;
            CardType = type;
            ChassisIndex = slotViewModel.ChassisIndex;
            SlotIndex = slotViewModel.SlotIndex;
            // The connectors are copied into a new list, so later changes to the caller's sequence
            // don't reach this card, and null gives an empty list. SystemTreeViewModel appends
            // HLink connectors to this list after construction.
            Connectors = new List<SystemTreeConnector>(connectors ?? new SystemTreeConnector[] { });
        }

        public ChassisSlotViewModel SlotViewModel { get; }

        public SystemTreeCardType CardType { get; }

        public string CardName => SlotViewModel.CardName;

        public int ChassisIndex { get; }

        public int SlotIndex { get; }

        public List<SystemTreeConnector> Connectors { get; }

        /// <summary>
        /// True when any connector has at least one detail object; a card with no connectors gives
        /// false.
        /// </summary>
        public bool HasDetails =>
            Connectors.Any(connector => connector.Details.Any());

        /// <summary>
        /// Becomes true once SystemTreeViewModel adds an HLink connector, which also removes the
        /// card from its chassis' DetailsCards.
        /// </summary>
        public bool HasChassisLink =>
            Connectors.Any(connector => connector.ChassisLink != null);

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                Connectors.ForEach(connector => { connector.Dispose(); });
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// One connector of a card. Each constructor chains to the first, so Details starts as an empty
    /// list before any detail objects are added, and ChassisLink and ValidationResult stay null
    /// unless passed.
    /// </summary>
    public class SystemTreeConnector: BaseViewModel
    {
        private SystemTreeConnectorType _connectorType;
        private List<object> _details;
        private SystemTreeChassisViewModel _chassisLink;
        private IValidationResult _validationResult;

        public SystemTreeConnector(SystemTreeConnectorType connectorType)
        {
            ConnectorType = connectorType;
            Details = new List<object>();
        }

        public SystemTreeConnector(SystemTreeConnectorType connectorType, IValidationResult validationResult)
            : this(connectorType)
        {
            ValidationResult = validationResult;
        }

        public SystemTreeConnector(SystemTreeConnectorType connectorType, SystemTreeChassisViewModel chassisLink)
            : this(connectorType)
        {
            ChassisLink = chassisLink;
        }

        public SystemTreeConnector(SystemTreeConnectorType connectorType, IEnumerable<object> connectorDetails) 
            : this(connectorType)
        {
            // List.AddRange throws ArgumentNullException for a null sequence, so callers must pass
            // at least an empty one.
            Details.AddRange(connectorDetails);
        }

        public SystemTreeConnector(SystemTreeConnectorType connectorType, IEnumerable<object> connectorDetails,
            IValidationResult validationResult)
            : this(connectorType, validationResult)
        {
            Details.AddRange(connectorDetails);
            ValidationResult = validationResult;
        }

        public SystemTreeConnectorType ConnectorType
        {
            get { return _connectorType; }
            set
            {
                _connectorType = value;
                OnPropertyChanged(nameof(ConnectorType));
            }
        }

        /// <summary>
        /// Dispose iterates whatever list is current, so this must hold a list, not null, when the
        /// connector is disposed.
        /// </summary>
        public List<object> Details
        {
            get { return _details; }
            set
            {
                _details = value;
                OnPropertyChanged(nameof(Details));
            }
        }

        /// <summary>
        /// Points at another tree chassis that this connector does not own, and Dispose leaves it
        /// alone. Links added by SystemTreeViewModel target nodes in its own Chassis list, which it
        /// disposes itself.
        /// </summary>
        public SystemTreeChassisViewModel ChassisLink
        {
            get { return _chassisLink; }
            set
            {
                _chassisLink = value;
                OnPropertyChanged(nameof(ChassisLink));
            }
        }

        public IValidationResult ValidationResult
        {
            get { return _validationResult; }
            set
            {
                _validationResult = value;
                OnPropertyChanged(nameof(ValidationResult));
            }
        }

        public bool HasValidationResult => ValidationResult != null;

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Only detail objects and a validation result that implement IDisposable are
                // disposed; the as-cast skips all others.
                Details.ForEach(details => { (details as IDisposable)?.Dispose(); });
                (ValidationResult as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Thumbnail for one display output. It crops the output's area out of the video wall's
    /// CaptureSource and sizes it at 15% of the output's visible resolution. When the wall is
    /// invalid or there is no output, it falls back to the wall's invalid-desktop image and a fixed
    /// size.
    /// </summary>
    public class SystemTreeOutputScreenViewModel : BaseViewModel
    {
        private readonly VideoWallViewModel _videoWallViewModel;
        private Size _screenSize;
        private CroppedBitmap _imageSource;
        public SystemTreeOutputScreenViewModel(VideoWallViewModel videoWall, DisplayOutputViewModel displayOutput)
        {
            _videoWallViewModel = videoWall;
            DisplayOutput = displayOutput;

            // Builds the first image and size here; after this, updates come only from the wall's
            // CaptureSource notifications.
            UpdateImage();
            UpdateSizes();

            // The subscription keeps this instance reachable from the video wall until Dispose
            // removes it.
            videoWall.PropertyChanged += VideoWallOnPropertyChanged;
        }

        public DisplayOutputViewModel DisplayOutput { get; }

        public bool HasDisplayOutput => DisplayOutput != null;

        public CroppedBitmap ImageSource
        {
            get { return _imageSource; }
            private set
            {
                _imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        public Size ScreenSize
        {
            get { return _screenSize; }
            private set
            {
                _screenSize = value;
                OnPropertyChanged(nameof(ScreenSize));
            }
        }

        private void UpdateSizes()
        {
            if (!_videoWallViewModel.IsWallValid || DisplayOutput == null)
            {
                // Fixed 16:9 size for the invalid or missing case.
                ScreenSize = new Size(240, 135);
                return;
            }

            // Scales the visible resolution to 15%; for example, 1920×1080 gives 288×162.
            ScreenSize = new Size(DisplayOutput.OutputScreen.VisibleResolution.Width * 0.15,
                DisplayOutput.OutputScreen.VisibleResolution.Height * 0.15);
        }

        /// <summary>
        /// Recomputes the size first, then replaces ImageSource, unless the crop would reach past
        /// the capture, in which case the previous image stays.
        /// </summary>
        private void UpdateImage()
        {
            UpdateSizes();
            if (!_videoWallViewModel.IsWallValid || DisplayOutput == null)
            {
                // The whole invalid-desktop image is used, cropped to its own full pixel size.
                var bitmapSource = _videoWallViewModel.GetInvalidDesktopImageSource();
                var rectangle = new Int32Rect(0, 0, bitmapSource.PixelWidth, bitmapSource.PixelHeight);

                ImageSource = new CroppedBitmap(bitmapSource, rectangle);
                return;
            }

            // The output's rectangle in wall coordinates: its position minus the wall offset, so
            // the wall's top-left corner becomes 0,0.
            var capturedRectangle = new Rectangle(
                DisplayOutput.OutputScreen.Resolution.X - _videoWallViewModel.WallOffsetX,
                DisplayOutput.OutputScreen.Resolution.Y - _videoWallViewModel.WallOffsetY,
                DisplayOutput.OutputScreen.Resolution.Width, DisplayOutput.OutputScreen.Resolution.Height);

            // One width ratio scales both axes. For example, a wall 3840 wide captured 1920 wide
            // gives 0.5, so an output at X 1920 with width 1920 and zero offset crops from X 960
            // with width 960.
            var scalingFactor = _videoWallViewModel.CaptureSource.Width / _videoWallViewModel.WallSize.Width;
            var scaledRectangle = new Int32Rect(
                (int)Math.Round(capturedRectangle.X * scalingFactor),
                (int)Math.Round(capturedRectangle.Y * scalingFactor),
                (int)Math.Round(capturedRectangle.Width * scalingFactor),
                (int)Math.Round(capturedRectangle.Height * scalingFactor));

            // Right and bottom edges of the crop, compared with the rounded capture size below.
            var imageX = scaledRectangle.X + scaledRectangle.Width;
            var imageY = scaledRectangle.Y + scaledRectangle.Height;

            // A crop reaching past the capture's right or bottom edge is skipped, and the previous
            // ImageSource is kept.
            if ((int)Math.Round(_videoWallViewModel.CaptureSource.Height) < imageY
                || (int)Math.Round(_videoWallViewModel.CaptureSource.Width) < imageX)
            {
                return;
            }

            ImageSource = new CroppedBitmap(_videoWallViewModel.CaptureSource, scaledRectangle);
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Removing the handler stops updates and drops the wall's reference to this
                // instance.
                _videoWallViewModel.PropertyChanged -= VideoWallOnPropertyChanged;
            }

            base.Dispose(disposing);
        }

        private void VideoWallOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CaptureSource changes trigger a new crop; nameof yields the plain name
            // "CaptureSource".
            if (e.PropertyName == nameof(_videoWallViewModel.CaptureSource))
            {
                // Dispatcher.Invoke runs UpdateImage synchronously on the application's dispatcher
                // thread, whatever thread raised the event, and the raising thread waits until it
                // finishes.
                Application.Current.Dispatcher.Invoke(UpdateImage);
            }
        }
    }

    /// <summary>
    /// Root of the system tree: one node per hardware chassis in input order, followed by HLink
    /// connectors for link slots.
    /// </summary>
    public class SystemTreeViewModel : BaseViewModel
    {
        public SystemTreeViewModel(VideoWallViewModel videoWall, List<ChassisViewModel> chassis)
        {
            Chassis = chassis.Select(c =>
                SystemTreeViewModelFactory.CreateChassisFromHardware(videoWall, c)).ToList();

            // Links are added in a second pass because a link can point at a chassis later in the
            // list, whose node does not exist yet during the Select.
            foreach (var hardwareChassis in chassis)
            {
                foreach (var linkCard in hardwareChassis.Slots.OfType<ChassisFilledLinkSlotViewModel>())
                {
                    // FirstOrDefault means the first match wins if chassis or slot indexes repeat,
                    // and a missing node or card skips the link without error.
                    var treeChassis = Chassis.FirstOrDefault(c => c.ChassisIndex == hardwareChassis.ChassisIndex);
                    var linkedTreeChassis = Chassis.FirstOrDefault(c => c.ChassisIndex == linkCard.LinkedChassis.ChassisIndex);
                    var treeCard = treeChassis?.Cards.FirstOrDefault(c => c.SlotIndex == linkCard.SlotIndex);

                    // Only the card holding the link slot gains a connector. A link in the other
                    // direction appears only if the other chassis has its own link slot.
                    if(treeChassis != null && linkedTreeChassis != null)
                        treeCard?.Connectors.Add(new SystemTreeConnector(SystemTreeConnectorType.HLink, linkedTreeChassis));
                }
            }
        }

        public List<SystemTreeChassisViewModel> Chassis { get; }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // ChassisLink targets are members of this same list, so they are disposed here
                // rather than through the connectors.
                Chassis.ForEach(chassis => { chassis.Dispose(); });
            }

            base.Dispose(disposing);
        }
    }
}
