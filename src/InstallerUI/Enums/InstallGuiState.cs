namespace InstallerUI.Enums
{
    /// <summary>
    ///     Bootstrapper application GUI state.
    /// </summary>
    public enum InstallGuiState
    {
        /// <summary>
        /// None is value 0 and so the default; reordering changes the underlying numbers.
        /// </summary>
        None,
        SelectingInstallType,
        Executing,
        ShowingServerInstallOptions,
        Uninstall,
    };
}
