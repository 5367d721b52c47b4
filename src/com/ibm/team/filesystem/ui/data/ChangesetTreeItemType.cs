/*
 * Change set tree node kinds from BASELINE 0 to UNKNOWN 12, so an unset field reads as BASELINE.
 */
namespace com.ibm.team.filesystem.ui.data
{
    public enum ChangesetTreeItemType
    {
        BASELINE,
        COMPONENT,
        SUB_COMPONENT,
        FOLDER,
        IN_FOLDER,
        OUT_FOLDER,
        FILE,
        SYMLINK,
        CHANGESET,
        UNRESOLVED,
        GROUP,
        RELATED_GROUP,
        UNKNOWN
    }
}
