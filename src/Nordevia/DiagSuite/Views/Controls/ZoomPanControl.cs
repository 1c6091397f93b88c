/*
 * Zooms one child element with the mouse wheel and pans it with left-button drags, clipped to this
 * Border. Setting Child gives the element a ScaleTransform followed by a TranslateTransform and
 * attaches mouse handlers to this control, so mouse events bubbling up from the child drive both
 * transforms. Each zoom step adjusts the translation so the point under the cursor stays put.
 * Panning records the start point and translation on button down, captures the mouse on the child,
 * and offsets the translation on each move until button up.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Nordevia.DiagSuite.Views.Controls
{
    /// <summary>
    /// Envelops a UIElement providing pan and zoom capability.
    /// </summary>
    public class ZoomPanControl : Border
    {
        public ZoomPanControl()
        {
            // Reset does nothing here, because no child is set yet.
            this.ClipToBounds = true;
            this.Reset();
        }


        public override UIElement Child {
            get { return base.Child; }
            set {
                // Only a new non-null element is initialized, so assigning the same element again
                // keeps its current zoom and pan.
                if (value != null && value != this.Child)
                    this.Initialize(value);
                base.Child = value;
            }
        }

        /// <summary>
        /// MinZoom and MaxZoom are compared with the scale before a wheel step, not after it.
        /// </summary>
        public static readonly DependencyProperty MinZoomProperty = DependencyProperty.Register("MinZoom", typeof(double), typeof(ZoomPanControl), new PropertyMetadata(.4));
        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); }
            set { SetValue(MinZoomProperty, value); }
        }

        public static readonly DependencyProperty MaxZoomProperty = DependencyProperty.Register("MaxZoom", typeof(double), typeof(ZoomPanControl), new PropertyMetadata(2.0));
        public double MaxZoom
        {
            get { return (double)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }

        public static readonly DependencyProperty ZoomStepProperty = DependencyProperty.Register("ZoomStep", typeof(double), typeof(ZoomPanControl), new PropertyMetadata(.2));
        public double ZoomStep
        {
            get { return (double)GetValue(ZoomStepProperty); }
            set { SetValue(ZoomStepProperty, value); }
        }

        public static readonly DependencyProperty NoMouseOverCheckProperty = DependencyProperty.Register("NoMouseOverCheck", typeof(bool), typeof(ZoomPanControl), new PropertyMetadata(false));

        /// <summary>
        /// When set, panning starts wherever the mouse is pressed, not only when the mouse is directly over the target.
        /// </summary>
        public bool NoMouseOverCheck
        {
            get { return (bool)GetValue(NoMouseOverCheckProperty); }
            set { SetValue(NoMouseOverCheckProperty, value); }
        }

        private UIElement _child;
        private Point _origin;
        private Point _start;

        /// <summary>
        /// Replaces the element's RenderTransform with a fresh group, so any earlier transform is
        /// lost and zoom and pan restart at 1 and 0. Scale comes first in the group, so the
        /// translation is in this control's units and is not scaled by the zoom.
        /// </summary>
        public void Initialize(UIElement element)
        {
            _child = element;
            if (_child != null)
            {
                var group = new TransformGroup();
                var st = new ScaleTransform();
                group.Children.Add(st);
                var tt = new TranslateTransform();
                group.Children.Add(tt);
                _child.RenderTransform = group;
                // Origin 0,0 scales about the child's top-left corner, which the anchor arithmetic
                // in OnMouseWheel relies on.
                _child.RenderTransformOrigin = new Point(0.0, 0.0);
                // The handlers sit on this control, so a replaced child's are removed first and
                // each event is handled once.
                MouseWheel -= OnMouseWheel;
                MouseLeftButtonDown -= OnMouseLeftButtonDown;
                MouseLeftButtonUp -= OnMouseLeftButtonUp;
                MouseMove -= OnMouseMove;
                MouseWheel += OnMouseWheel;
                MouseLeftButtonDown += OnMouseLeftButtonDown; ;
                MouseLeftButtonUp += OnMouseLeftButtonUp;
                MouseMove += OnMouseMove;
            }
        }

        public void Reset()
        {
            if (_child != null)
            {
                // reset zoom
                SetScale(1,1);
                // reset pan
                SetTranslation(0,0);
            }
        }

        /// <summary>
        /// Requires Initialize to have run first: a null child, or a RenderTransform that isn't
        /// such a group, throws here.
        /// </summary>
        public void SetScale(double x, double y)
        {
            var st = GetScaleTransform(_child);
            st.ScaleX = x;
            st.ScaleY = y;
        }

        public void SetTranslation(double x, double y)
        {
            var tt = GetTranslateTransform(_child);
            tt.X = x;
            tt.Y = y;
        }

        #region Child Events

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is TranslateTransform);
        }

        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is ScaleTransform);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (_child != null)
            {
                var st = GetScaleTransform(_child);
                var tt = GetTranslateTransform(_child);

                // Because the limits are checked before the step, the scale can end one step past
                // a limit. With the defaults, zooming out from 1 goes 0.8, 0.6, then about 0.4,
                // which is not below 0.4, so it goes on to about 0.2; zooming in stops after about
                // 2.2.
                var increment = e.Delta > 0 ? ZoomStep : -ZoomStep;

                // Don't zoom if the delta is towards the min zoom limit
                if (e.Delta < 0 && (st.ScaleX < MinZoom || st.ScaleY < MinZoom))
                    return;
                // Don't zoom if the delta is towards the max zoom limit
                if (e.Delta > 0 && (st.ScaleX > MaxZoom || st.ScaleY > MaxZoom))
                    return;

                // GetPosition on the child undoes its render transform, giving the cursor in
                // unscaled child coordinates; scaling and adding the translation gives the same
                // point in this control's space.
                var relative = e.GetPosition(_child);
                var absoluteX = relative.X * st.ScaleX + tt.X;
                var absoluteY = relative.Y * st.ScaleY + tt.Y;

                st.ScaleX += increment;
                st.ScaleY += increment;

                // Picks the translation that puts that local point back under the cursor. For
                // example, local X 100 at scale 1 and offset 0 is absolute 100; at scale 1.2 the
                // offset becomes 100 - 120 = -20.
                tt.X = absoluteX - relative.X * st.ScaleX;
                tt.Y = absoluteY - relative.Y * st.ScaleY;
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_child != null)
            {
                // IsMouseDirectlyOver is false over the child's own descendants, so without
                // NoMouseOverCheck a drag starts only on the child's uncovered area.
                if (NoMouseOverCheck || _child.IsMouseDirectlyOver)
                {
                    var tt = GetTranslateTransform(_child);
                    // Measured in this control's coordinates, which stay fixed while the child
                    // moves.
                    _start = e.GetPosition(this);
                    _origin = new Point(tt.X, tt.Y);
                    Cursor = Cursors.ScrollAll; 
                    // Capture keeps mouse moves arriving even after the pointer leaves the child,
                    // and OnMouseMove treats the capture as its dragging flag.
                    _child.CaptureMouse();
                }
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_child != null)
            {
                // Runs on any left-button release, whether or not a drag started.
                _child.ReleaseMouseCapture();
                Cursor = Cursors.Arrow;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_child != null)
            {
                if (_child.IsMouseCaptured)
                {
                    // The translation becomes the origin plus the drag distance; for example, a
                    // drag from 50,50 to 80,60 moves the child by 30,10.
                    var v = _start - e.GetPosition(this);
                    SetTranslation(_origin.X - v.X, _origin.Y - v.Y);
                }
            }
        }

        #endregion
    }
}
