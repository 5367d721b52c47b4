/*
 * List-box row for a VisibilityProcessArea, exposing its name, an icon chosen by whether it is a
 * project area or a team area, and the area itself.
 */
using System;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.workspacepermission {
    public class ListBox_ProjectAreaDetailItem {

        private string name;
        private Uri icon;
        private VisibilityProcessArea handle;

        /// <summary>
        /// All three values are set once here, and the private setters keep them fixed afterwards.
        /// </summary>
        public ListBox_ProjectAreaDetailItem(VisibilityProcessArea handle) {
		      Name = handle.Name;
            if (handle.IsProjectArea) {
                Icon = SCMImageCollection.GetImageUri("projectarea_obj.gif");
            } else {
                Icon = SCMImageCollection.GetImageUri("teamarea_obj.gif");
            }
            Handle = handle;
        }

        public string Name {
            get { return this.name; }
            private set { this.name = value; }
        }

        public Uri Icon {
            get { return this.icon; }
            private set { this.icon = value; }
        }

        public VisibilityProcessArea Handle {
            get { return this.handle; }
            private set { this.handle = value; }
        }

    }
}
