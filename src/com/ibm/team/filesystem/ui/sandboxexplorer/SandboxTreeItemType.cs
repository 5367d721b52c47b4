/*
 * Lists three tree node kinds; Folder and File are aliases sharing values.
 */
namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public enum SandboxTreeItemType
    {
        SANDBOX,
        FOLDER,
        FILE,
        Folder = FOLDER,
        File = FILE
    }
}
