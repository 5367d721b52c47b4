/*
 * Wraps a project area working copy as a list-box entry, capturing its display name and a fixed
 * project-area icon when constructed, so a list can bind to the name, the icon and the underlying
 * handle.
 */
using System;
using com.ibm.team.process.client;
using com.ibm.team.scm.common;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_ProjectAreaDetailItem
    {
        private String name;

        private Uri icon;

        private ProjectAreaWorkingCopy handle;

        /// <summary>
        /// All three values are set only here and the setters are private. Name holds the display
        /// name as it was at construction, so a later rename of the working copy does not show in
        /// this entry.
        /// </summary>
        public ListBox_ProjectAreaDetailItem(ProjectAreaWorkingCopy handle)
        {
            Name = handle.DisplayName;
            Icon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
            Handle = handle;
        }

        public String Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public Uri Icon
        {
            get
            {
                return icon;
            }
            private set
            {
                icon = value;
            }
        }

        public ProjectAreaWorkingCopy Handle
        {
            get
            {
                return handle;
            }
            private set
            {
                handle = value;
            }
        }
    }
}
