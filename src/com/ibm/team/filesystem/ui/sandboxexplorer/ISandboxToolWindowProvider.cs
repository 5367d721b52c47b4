namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Gives access to the sandbox explorer tool window, without depending on how it is created.
    /// </summary>
    public interface ISandboxToolWindowProvider
    {
        /// <summary>
        /// Shows the sandbox explorer tool window, creating it when needed.
        /// </summary>
        /// <returns>the shown tool window</returns>
        SandboxExplorerToolWindow GetSandboxExplorerToolWindow();
    }
}
