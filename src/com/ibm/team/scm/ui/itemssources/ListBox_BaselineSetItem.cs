/*
 * Wraps a snapshot working copy as a list-box entry, exposing its name and the working copy
 * itself.
 */
using System;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ListBox_BaselineSetItem
    {
        private String name;
        private BaselineSetWorkingCopy handle;

        public ListBox_BaselineSetItem(BaselineSetWorkingCopy handle)
        {
            this.handle = handle;
            // Name is copied once at construction, so replacing Handle later leaves the displayed
            // name unchanged.
            this.name = handle.Name;
        }

        public String Name
        {
            get
            {
                return name;
            }
        }
        public BaselineSetWorkingCopy Handle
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
