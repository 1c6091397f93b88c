/*
 * Tracks the health of one capture channel by reading four hardware counters on each Update call
 * and comparing each reading with the one from the previous call. UpdateTimeOut sets IsTimedOut to
 * Yes when either timeout counter has grown. UpdateRunning sets IsRunning to Yes only when both
 * command counters have grown. Each check keeps its own previous readings, so the results depend
 * on the time between calls, which the caller sets. Setting either property raises a change
 * notification, and the validators attached in CreateValidationContext listen for it and map the
 * result to a rule.
 */
using System.Linq;
using Nordevia.DiagSuite.Diagnostics;
using Nordevia.DiagSuite.Services.Interfaces;
using Nordevia.DiagSuite.Validation;
using Nordevia.DiagSuite.Validation.Rules;

namespace Nordevia.DiagSuite.ViewModels
{
    public class CaptureChannelViewModel : ValidatableViewModel
    {
        private readonly IHardwareService _hardwareService;
        /// <summary>
        /// Device index passed to every counter read for this channel.
        /// </summary>
        private readonly int _deviceIdx;

        /// <summary>
        /// Previous readings from the last Update; null means there was no earlier reading or it
        /// could not be read, and either case sends the next tick down the first-reading path.
        /// </summary>
        private uint? _prevCmdRequests;
        private uint? _prevCmdCompleted;
        private uint? _prevDmaTimeout;
        private uint? _prevAcquireTimeout;
        /// <summary>
        /// Both results stay Unknown until the first Update call.
        /// </summary>
        private CheckResult _isTimedOut = CheckResult.Unknown;
        private CheckResult _isRunning = CheckResult.Unknown;

        public CaptureChannelViewModel(int channelIdx, int deviceIdx, IHardwareService hardwareService)
        {
            _hardwareService = hardwareService;
            _deviceIdx = deviceIdx;

            ChannelIndex = channelIdx;
        }

        public int ChannelIndex { get; }
        /// <summary>
        /// One-based number for display, so channel 0 is shown as 1.
        /// </summary>
        public int DisplayChannelIndex => ChannelIndex + 1;

        public CheckResult IsTimedOut
        {
            get { return _isTimedOut; }
            set
            {
                _isTimedOut = value;
                OnPropertyChanged(nameof(IsTimedOut));
            }
        }

        public CheckResult IsRunning
        {
            get { return _isRunning; }
            set
            {
                _isRunning = value;
                OnPropertyChanged(nameof(IsRunning));
            }
        }

        /// <summary>
        /// For the timeout validator, Unknown gives the could-not-determine rule, Yes gives
        /// InputChannelTimedOut and No passes. For the running validator only Unknown fails, so a
        /// channel reported as stopped still passes.
        /// </summary>
        public override void CreateValidationContext(ValidationContext context)
        {
            context.AttachProperty(nameof(IsTimedOut))
                .AddPropertyChangedListener(nameof(IsTimedOut))
                .SetValidator(() => IsTimedOut != CheckResult.Unknown
                    ? IsTimedOut != CheckResult.Yes ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputChannelTimedOut)
                    : CreateResultForRule(ValidationRule.InputChannelCouldNotDetermineIfTimedOut));

            context.AttachProperty(nameof(IsRunning))
                .AddPropertyChangedListener(nameof(IsRunning))
                .SetValidator(() => IsRunning != CheckResult.Unknown ? CreateResultForRule(ValidationRule.AlwaysSuccessful) : CreateResultForRule(ValidationRule.InputChannelCouldNotDetermineIfRunning));
        }

        /// <summary>
        /// The two checks read separate counters and keep separate previous values, so neither
        /// depends on the other.
        /// </summary>
        public void Update()
        {
            UpdateTimeOut();
            UpdateRunning();
        }

        private void UpdateTimeOut()
        {
            uint? dmaTimeout;
            uint? acquireTimeout;

            // Counter names carry the channel index as two digits, so channel 3 reads
            // "Cato:Dma_Timeout[03]".
            dmaTimeout = _hardwareService.GetCounterValue(_deviceIdx, $"Cato:Dma_Timeout[{ChannelIndex:D2}]");
            acquireTimeout = _hardwareService.GetCounterValue(_deviceIdx, $"Cato:Acquire_Timeout[{ChannelIndex:D2}]");

            // With no earlier reading there is nothing to compare, so the first tick reports No,
            // or Unknown when the counters cannot be read.
            if (_prevDmaTimeout == null || _prevAcquireTimeout == null)
            {
                IsTimedOut = dmaTimeout == null || acquireTimeout == null ? CheckResult.Unknown : CheckResult.No;
            }
            else
            {
                // Example: the DMA count goes 5 to 6 while the acquire count stays at 2, which
                // gives Yes. Both staying the same gives No, and so does a counter that goes down.
                IsTimedOut = dmaTimeout == null || acquireTimeout == null || _prevDmaTimeout == null || _prevAcquireTimeout == null ? CheckResult.Unknown :
                    dmaTimeout > _prevDmaTimeout || acquireTimeout > _prevAcquireTimeout ? CheckResult.Yes : CheckResult.No;
            }

            // These are stored even when null, so one unreadable tick makes the next tick start
            // over as a first reading.
            _prevDmaTimeout = dmaTimeout;
            _prevAcquireTimeout = acquireTimeout;
        }

        private void UpdateRunning()
        {
            uint? cmdRequests;
            uint? cmdCompleted;

            cmdRequests = _hardwareService.GetCounterValue(_deviceIdx, $"CmdP:Requests[{ChannelIndex:D2}]");
            cmdCompleted = _hardwareService.GetCounterValue(_deviceIdx, $"CmdP:Completed[{ChannelIndex:D2}]");

            // On the first reading the channel is assumed to be running, unless the counters cannot
            // be read, so it can only be shown as stopped from the second tick on.
            if (_prevCmdRequests == null || _prevCmdCompleted == null)
            {
                IsRunning = cmdRequests == null || cmdCompleted == null ? CheckResult.Unknown : CheckResult.Yes;
            }
            else
            {
                // Both counters must rise between ticks. For example, requests going 10 to 12
                // while completed stays at 8 gives No.
                IsRunning = cmdRequests == null || cmdCompleted == null || _prevCmdCompleted == null || _prevCmdRequests == null ? CheckResult.Unknown :
                    cmdRequests > _prevCmdRequests
                        
                        // When the card is running hard enough to keep the CmdProcessor from sleeping.
                        && cmdCompleted > _prevCmdCompleted ? CheckResult.Yes
                        : CheckResult.No;
            }

            // Stored even when null, which restarts the first-reading path on the next tick.
            _prevCmdRequests = cmdRequests;
            _prevCmdCompleted = cmdCompleted;
        }
    }
}
