using System;
using System.ComponentModel;
using System.Drawing;
using SDK.DgcDesktopEasy;

namespace Nordevia.DiagSuite.Models
{
    /// <summary>
    /// One screen of the video wall as the wall controller reports it. Set updates the model in
    /// place after a display change and raises PropertyChanged for each value that changed.
    /// </summary>
    [Serializable]
    public class VideoWallScreenModel : INotifyPropertyChanged
    {
        private short _bootOrder;
        private Rectangle _resolution;
        private Rectangle _visibleResolution;

        /// <summary>
        /// Not serialized, so subscribers are not carried along with the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public VideoWallScreenModel(DgcScreen screen)
        {
            Set(screen);
        }

        public short BootOrder
        {
            get => _bootOrder;
            set => SetField(ref _bootOrder, value, nameof(BootOrder));
        }

        /// <summary>
        /// Position and size of the screen on the desktop.
        /// </summary>
        public Rectangle Resolution
        {
            get => _resolution;
            set => SetField(ref _resolution, value, nameof(Resolution));
        }

        /// <summary>
        /// The part of the screen that is shown when it is part of a larger cloned screen.
        /// </summary>
        public Rectangle VisibleResolution
        {
            get => _visibleResolution;
            set => SetField(ref _visibleResolution, value, nameof(VisibleResolution));
        }

        public void Set(DgcScreen screen)
        {
            BootOrder = screen.BootOrder;
            Resolution = screen.Resolution;
            VisibleResolution = screen.VisibleResolution;
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value)) return;

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
