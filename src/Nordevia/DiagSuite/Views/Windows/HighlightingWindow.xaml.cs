/*
 * Places a window exactly over the given screen rectangle and binds it to the card name and its
 * chassis and slot indexes. The window closes itself three seconds after it has loaded.
 */
using Nordevia.DiagSuite.ViewModels;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Threading;

namespace Nordevia.DiagSuite.Views.Windows
{
    /// <summary>
    /// Interaction logic for HighlightingWindow.xaml
    /// </summary>
    public partial class HighlightingWindow
    {
        private DispatcherTimer _closeTimer;
        
        public HighlightingWindow(Rectangle screenRect, string cardName, int chassisIdx, int slotIdx)
        {
            Top = screenRect.Top;
            Left = screenRect.Left;
            Width = screenRect.Width;
            Height = screenRect.Height;

            InitializeComponent();

            DataContext = new HighlightingWindowViewModel(cardName, chassisIdx, slotIdx);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The timer is created only once the window has loaded, so the three seconds count
            // from that point.
            _closeTimer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(3)};
            _closeTimer.Tick += CloseTimerTick;

            _closeTimer.Start();
        }

        private void CloseTimerTick(object sender, EventArgs e)
        {
            // Stopping the timer and unhooking the handler before Close makes the timer fire only
            // once.
            _closeTimer.Stop();
            _closeTimer.Tick -= CloseTimerTick;
            Close();
        }
    }
}
