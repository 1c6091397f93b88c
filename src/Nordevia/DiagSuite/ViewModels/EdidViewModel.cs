/*
 * Turns one EDID entry into a sorted, de-duplicated list of display modes plus the preferred mode
 * and the monitor's name and serial number. Refresh, run once by the constructor, merges standard,
 * extended and detailed timings and the preferred mode into one sequence, refills the shared
 * observable collection in place and raises change notifications for every exposed property.
 * Detailed timings carry no refresh rate of their own, so it is derived from the pixel clock and
 * total frame size.
 */
using System;
using System.Linq;
using Nordevia.CardQuery;
using Nordevia.DiagSuite.Utilities;

namespace Nordevia.DiagSuite.ViewModels
{
    public class EdidViewModel : BaseViewModel
    {
        private readonly EDIDEntry _edid;

        /// <summary>
        /// Created once and afterwards only cleared and refilled, so bindings to SupportedModes
        /// keep the same collection instance across refreshes.
        /// </summary>
        private readonly MTObservableCollection<EDIDExtendedStandardTiming> _supportedModes;

        public EdidViewModel(EDIDEntry edid)
        {
            _edid = edid;
            _supportedModes = new MTObservableCollection<EDIDExtendedStandardTiming>();
            
            Refresh();            
        }

        public MTObservableCollection<EDIDExtendedStandardTiming> SupportedModes => _supportedModes;

        public bool HasPreferredMode => PreferredMode != null;

        public EDIDExtendedStandardTiming PreferredMode
        {
            get
            {
                // Built anew on each get from the detailed preferred mode, so two reads return
                // separate objects; a null entry, null detailed timings or null preferred mode
                // gives null.
                if (_edid?.DetailedTimings?.PreferredMode == null)
                {
                    return null;
                }

                var ratio = new Ratio(_edid.DetailedTimings.PreferredMode.ActiveArea.Width,
                        _edid.DetailedTimings.PreferredMode.ActiveArea.Height);

                return new EDIDExtendedStandardTiming(
                        _edid.DetailedTimings.PreferredMode.ActiveArea.Width,
                        _edid.DetailedTimings.PreferredMode.ActiveArea.Height,
                        RefreshRateFromPixelClock(_edid.DetailedTimings.PreferredMode),
                        ratio);
            }
        }

        public string MonitorName => _edid.DetailedTimings.MonitorName;

        public string MonitorSerialNumber => _edid.DetailedTimings.MonitorSerialNumber;

        public void Refresh()
        {
            // The chained Concat, Where and OrderBy calls are deferred and run only in the foreach
            // below, after the collection has been cleared.
            var modes = Enumerable.Empty<EDIDExtendedStandardTiming>();
            if (_edid?.StandardTimings != null)
            {
                modes = modes.Concat(_edid.StandardTimings.Select(
                        timing => new EDIDExtendedStandardTiming(timing.Resolution.Width,
                                timing.Resolution.Height,
                                timing.RefreshRate,
                                new Ratio(timing.Resolution.Width,
                                        timing.Resolution.Height))));
            }

            if (_edid?.ExtendedTimings != null)
            {
                modes = modes.Concat(_edid.ExtendedTimings.Select(
                        timing => new EDIDExtendedStandardTiming(timing.Resolution.Width,
                                timing.Resolution.Height,
                                timing.RefreshRate,
                                new Ratio(timing.Resolution.Width,
                                        timing.Resolution.Height))));
            }

            if (_edid?.DetailedTimings?.Modes != null)
            {
                modes = modes.Concat(
                        _edid.DetailedTimings.Modes.Select(
                                timing => new EDIDExtendedStandardTiming(
                                        timing.ActiveArea.Width,
                                        timing.ActiveArea.Height,
                                        RefreshRateFromPixelClock(timing),
                                        new Ratio(timing.ActiveArea.Width,
                                                timing.ActiveArea.Height))));
            }

            if (PreferredMode != null)
            {
                // The preferred mode is added even if the detailed modes already include it;
                // Distinct drops it when the type's equality treats the two as the same.
                modes = modes.Concat(new[] { PreferredMode });
            }

            // Null entries are removed, then modes are ordered by width, then height, then refresh
            // rate, so 1280x720 at 60 comes before 1920x1080 at 50, which comes before 1920x1080
            // at 60.
            modes = modes.Where(x => x != null)
                    .Distinct()
                    .OrderBy(timing => timing.Resolution.Width)
                    .ThenBy(timing => timing.Resolution.Height)
                    .ThenBy(timing => timing.RefreshRate);

            _supportedModes.Clear();
            foreach (var mode in modes)
            {
                _supportedModes.Add(mode);
            }

            OnNamedPropertyChanged(nameof(SupportedModes));
            OnNamedPropertyChanged(nameof(HasPreferredMode));
            OnNamedPropertyChanged(nameof(PreferredMode));
            OnNamedPropertyChanged(nameof(MonitorName));
            OnNamedPropertyChanged(nameof(MonitorSerialNumber));
        }

        /// <summary>
        /// Divides the pixel clock by the total frame area including blanking and rounds; a
        /// PixelClock of 148500000 with totals 2200 by 1125 gives 148500000 / 2475000 = 60.
        /// </summary>
        private static int RefreshRateFromPixelClock(EDIDDetailedTimings detailedTiming)
        {
            var pixelClock = (float) detailedTiming.PixelClock;
            float totalWidth = detailedTiming.ActiveArea.Width + detailedTiming.BlankingArea.Width;
            float totalHeight = detailedTiming.ActiveArea.Height + detailedTiming.BlankingArea.Height;
            var totalArea = totalWidth * totalHeight;

            return (int) Math.Round(pixelClock / totalArea);
        }
    }
}
