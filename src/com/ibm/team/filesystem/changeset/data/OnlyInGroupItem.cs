/*
 * A parentless GROUP tree item created from just a name, with no further data, and shown with a
 * folder icon.
 */
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.data
{
    public class OnlyInGroupItem : ChangesetTreeItem
    {
        public OnlyInGroupItem(string name)
            : base(name, null, ChangesetTreeItemType.GROUP, null)
        {
            this.Icon = "..\\images\\folder_obj.gif";
        }
    }
}
