/*
 * A node of the process-area picker tree: the name, the parent, the handle and an icon chosen from
 * the item type go to the TreeItem base. The node adds a three-state check flag, where null means
 * partly checked. Any change raises both a property change and CheckStateChanged, and setting the
 * same value raises neither. ProcessAreaTreeItemUtil maps the type to an image file, with a
 * separate icon for archived project areas.
 */
using com.ibm.team.foundation.ui;
using System;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.process.ui.usercontrols.processareapicker
{
    /// <summary>
    ///Represents the tree item for process area
    /// </summary>
    public class ProcessAreaTreeItem : TreeItem
    {
        /// <summary>
        /// Raised after the new state is stored and IsChecked has been notified, so handlers
        /// already read the new value.
        /// </summary>
        public event EventHandler CheckStateChanged;

        private ProcessAreaTreeItemType type;

        public ProcessAreaTreeItem(string name, ProcessAreaTreeItemType type, object ohandle) :
            this(name, type, null, ohandle)
        {
        }
        /// <summary>
        /// true when item is checked, false when it is not and null when it is partially checked
        /// </summary>
        bool? isChecked = null;
        /// <summary>
        /// The icon is computed once here, so archiving a project area later does not change the
        /// icon of an existing node.
        /// </summary>
        public ProcessAreaTreeItem(string strname, ProcessAreaTreeItemType treeItemType, TreeItem parent, object ohandle) :
            base(strname, new ProcessAreaTreeItemUtil().GetIconUri(treeItemType, ohandle), parent, ohandle)
        {
            type = treeItemType; 
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value != isChecked)
                {
                    SetCheckedState(value);
                }
            }
        }

        /// <summary>
        /// Same effect as the IsChecked setter; assigning the current value is a no-op with no
        /// notification.
        /// </summary>
        public void SetCheckedState(bool? newState)
        {
            if (newState != isChecked)
            {
                isChecked = newState;
                OnPropertyChanged("IsChecked");

                if (CheckStateChanged != null)
                {
                    CheckStateChanged(this, new EventArgs());
                }
            }
        }

        public ProcessAreaTreeItemType Type
        {
            get
            {
                return this.type;
            }
        }
    }


    /// <summary>
    /// Utility for Process Area TreeItem
    /// Provides utility methods for getting URI's, etc
    /// </summary>
    class ProcessAreaTreeItemUtil
    {
        /// <summary>
        /// Returns the icon URI based on the treeitemtype
        /// </summary>
        public Uri GetIconUri(ProcessAreaTreeItemType type, object handle)
        {
            string icon = string.Empty;
            switch (type)
            {
                case ProcessAreaTreeItemType.PROJECTAREA:
                    bool archived = false;
                    // A handle that is not a ProjectAreaWorkingCopy, or one with no DTO, gets the
                    // normal project-area icon.
                    if(handle is ProjectAreaWorkingCopy)
                    {
                        ProjectAreaWorkingCopy projectAreaWorkingCopy = handle as ProjectAreaWorkingCopy;
                        if(projectAreaWorkingCopy.DTO != null && projectAreaWorkingCopy.DTO.Archived)
                        {
                            archived = true;
                        }                        
                    }
                    if(!archived)
                    {
                        icon = "projectarea_obj.gif";
                    }
                    else
                    {
                        icon = "projectarea_archived_obj.gif";
                    }                    
                    break;
                case ProcessAreaTreeItemType.TEAMAREA:
                    icon = "teamarea_obj.gif";
                    break;
                case ProcessAreaTreeItemType.CONTRIBUTOR:
                    icon = "user_obj.gif";
                    break;
            }
            Uri uri = ProcessImageCollection.GetImageUri(icon);
            return uri;
        }
    }
}
