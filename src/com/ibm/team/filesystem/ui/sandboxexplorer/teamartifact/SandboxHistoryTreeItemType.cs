/*
 * Lists three history tree node kinds plus four alias names.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    public enum SandboxHistoryTreeItemType
    {
        SANDBOX_HISTORY_ROOT_FOLDER,
        SANDBOX_HISTORY_FOLDER,
        SANDBOX_HISTORY_ITEM,
        /// <summary>
        /// Current and HISTORY both equal SANDBOX_HISTORY_ROOT_FOLDER, value 0.
        /// </summary>
        Current = SANDBOX_HISTORY_ROOT_FOLDER, HISTORY = SANDBOX_HISTORY_ROOT_FOLDER,
        /// <summary>
        /// Both equal SANDBOX_HISTORY_ITEM, value 2.
        /// </summary>
        SANDBOX_ITEM = SANDBOX_HISTORY_ITEM, LOCAL_SANDBOX = SANDBOX_HISTORY_ITEM
    }
}
