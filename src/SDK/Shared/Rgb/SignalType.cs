namespace SDK.Shared.Rgb
{
    /// <summary>
    /// Kind of signal a capture input detects. NoSignal is the zero value, so an input that was
    /// never read reports no signal; Unknown means data arrives but cannot be decoded.
    /// </summary>
    public enum SignalType
    {
        NoSignal,
        Unknown,
        OutOfRange,
        VGA,
        DVI,
        DVIDual,
        Component,
        Composite,
        SVideo,
        SDI,
        DisplayPort,
    }
}
