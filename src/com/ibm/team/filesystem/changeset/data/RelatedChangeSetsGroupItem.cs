/*
 * A parentless RELATED_GROUP tree item that carries a change set id and a component id and is
 * shown with a ports-folder icon.
 */
using com.ibm.team.filesystem.changeset.resources;

namespace com.ibm.team.filesystem.changeset.data
{
    public class RelatedChangeSetsGroupItem : ChangesetTreeItem
    {
        public RelatedChangeSetsGroupItem(string name, string changesetId, string componentId)
            : base(name, null, ChangesetTreeItemType.RELATED_GROUP, null, changesetId, componentId)
        {
            this.Icon = "..\\images\\portsfolder_obj.gif";
        }
    }
}
