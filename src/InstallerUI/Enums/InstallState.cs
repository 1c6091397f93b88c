namespace InstallerUI.Enums
{
    /// <summary>
    ///     Bootstrapper application install state.
    /// </summary>
    public enum InstallState
    {
        /// <summary>
        /// Declaration order fixes the underlying values 0 to 4; Initializing is the default.
        /// </summary>
        Initializing,
        Present,
        NotPresent,
        Applying,
        Cancelled
    }
}
