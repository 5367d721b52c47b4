/*
 * Wraps a baseline as a list-box entry whose display text is built once, at construction, from the
 * baseline's id, name and creation date.
 */
using System;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_BaselineItem
    {
        private String name;
        private BaselineDTO handle;

        public ListBox_BaselineItem(BaselineDTO handle)
        {
            this.handle = handle;
            String p = DateLabelProvider.GetDateLabelFromTimeStamp(handle.CreationDate);
            // Name is formatted only here: the resource format receives the id, the name and a
            // date label made from CreationDate, so assigning Handle later does not change Name.
            this.name = string.Format(SCMUILibraryResources.BaselineListDialogDisplayName,handle.Id, handle.Name,p);
        }

        public String Name
        {
            get
            {
                return name;
            }
        }
        
        public BaselineDTO Handle
        {
            get
            {
                return handle;
            }
            set
            {
                this.handle = value;
            }
        }
    }
}
