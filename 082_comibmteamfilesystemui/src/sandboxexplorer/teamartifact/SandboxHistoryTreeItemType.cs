namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    /// <summary>
    /// Kind of node in the sandbox history tree.
    /// </summary>
    public enum SandboxHistoryTreeItemType
    {
        SANDBOX_HISTORY_ROOT_FOLDER,
        SANDBOX_HISTORY_FOLDER,
        SANDBOX_HISTORY_ITEM
    }
}
