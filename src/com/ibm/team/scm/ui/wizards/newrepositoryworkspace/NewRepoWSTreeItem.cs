using System;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Treeitem class for the repository setup wizards into the respective handles
    /// </summary>
    public class NewRepoWSTreeItem : TreeItem
    {
        /// <summary>
        /// Fixed at construction; it picks the icon passed to the base class and is exposed
        /// read-only through Type.
        /// </summary>
        private NewRepoWSTreeItemType type;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="ohandle"></param>
        public NewRepoWSTreeItem(String name, NewRepoWSTreeItemType type, object ohandle) : this(name, type, null, ohandle) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strname"></param>
        /// <param name="newRepoWsTreeItemType"></param>
        /// <param name="parent"></param> 
        /// <param name="ohandle"></param>
        public NewRepoWSTreeItem(String strname, NewRepoWSTreeItemType newRepoWsTreeItemType, TreeItem parent, object ohandle)
            : base(strname, new NewRepoWSTreeItemUtil().GetIconUri(newRepoWsTreeItemType), parent, ohandle)
        {
            type = newRepoWsTreeItemType;
        }

        public NewRepoWSTreeItemType Type
        {
            get { return type; }
        }
    }
}
