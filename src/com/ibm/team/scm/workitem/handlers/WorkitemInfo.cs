/*
 * Represents one work item in a checked selection dialog, holding its ID, a display label and a
 * fixed general work item icon.
 */
using System;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.dialogs;

namespace com.ibm.team.scm.workitem.handlers {

    public class WorkitemInfo : ICheckedSelectionDialogData {
        public String ID {
            get;
            private set;
        }

        public Uri Icon {
            get { return FilesystemImageCollection.GetImageUri("images\\wi_general.gif"); }
        }

        private readonly String label;

        public WorkitemInfo(String id, String label) {
            this.ID = id;
            this.label = label;
        }

        /// <summary>
        /// Returns the label, not the ID, as the item's text.
        /// </summary>
        public override String ToString() {
            return label;
        }
    }

}
