using System;
using System.Linq;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// Class to for Load Repository Workspace Wizard tree items 
    /// Is derived from the standard tree items class.
    /// </summary>
    public class LoadRepoWSTreeItem : TreeItem
    {
        /// <summary>
        /// Tree items are created with a null second base argument; the item kind is kept here.
        /// </summary>
        private LoadRepoWSTreeItemType type;

        /// <summary>
        /// Accessor for LoadRepoWSTreeItemType which represents the type of the tree item
        /// </summary>
        public LoadRepoWSTreeItemType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The constructor for the class
        /// </summary>
        public LoadRepoWSTreeItem(string name, LoadRepoWSTreeItemType type, TreeItem parent)            
            : this(name, type, parent, null)
        {
        }

        /// <summary>
        /// The constructor for the object
        /// </summary>
        /// <param name="name">Name of the tree item</param>
        /// <param name="type">Type of the Tree Item.</param>
        public LoadRepoWSTreeItem(string name, LoadRepoWSTreeItemType type, TreeItem parent, Object Handle)            
            : base(name, null, parent, Handle)
        {   
            // The four-argument constructor forwards the handle to TreeItem.
            this.Type = type;
        }
    }
}
