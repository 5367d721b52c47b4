using System;
using com.ibm.team.scm.ui.dialogs;

namespace com.ibm.team.scm.ui.usercontrols.readaccesspermission
{

    /// <summary>
    /// This class provides the list item information for the Scoped list UI
    /// </summary>
    public class ListBox_ScopedListItem
    {
        /// <summary>
        /// Name of ProjectArea/TeamArea.
        /// </summary>
        private string name;

        /// <summary>
        /// Icon of ProjectArea/TeamArea.
        /// </summary>
        private Uri icon;

        /// <summary>
        /// ListItem constructor
        /// </summary>
        /// <param name="displayName">Name.</param>
        /// <param name="type">Type. i.e. Project Area or Team Area</param>
        public ListBox_ScopedListItem(string displayName, string type)
        {
            // The name is set once here; the private setter keeps the item read-only after
            // construction.
            this.Name = displayName;

            // type must not be null. A type other than project or team area leaves Icon null.
            if (type.Equals(AccessPermissionData.PROJECT_AREA_SCOPE))
            {
                this.Icon = SCMImageCollection.GetImageUri(@"projectarea_obj.gif");
            }
            else if (type.Equals(AccessPermissionData.TEAM_AREA_SCOPE))
            {
                this.Icon = SCMImageCollection.GetImageUri(@"teamarea_obj.gif");
            }
        }

        /// <summary>
        /// Getter and setter for the list item name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Getter and setter for the list item icon.
        /// </summary>
        public Uri Icon
        {
            get
            {
                return icon;
            }
            private set
            {
                this.icon = value;
            }
        }
    }
}
