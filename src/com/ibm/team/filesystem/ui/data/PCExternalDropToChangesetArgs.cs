/*
 * Event data bundling a repository URL, change set and workspace ids, a WPF IDataObject and work
 * item ids, stored as given without checks.
 */
using com.ibm.team.filesystem.ui.core;
using System;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.ui.data
{
    public class PCExternalDropToChangesetArgs : System.EventArgs
    {
        /// <summary>
        /// Public mutable fields, so any handler can change them after construction.
        /// </summary>
        public String changeSetId;
        public String workspaceId;
        public IDataObject dataObj;
        public String repoURL;

        public IList<string> associatedWorkItemIds;

        /// <summary>
        /// The first three parameters are all strings, ordered repoURL, changeSetId, workspaceId,
        /// so swapped arguments compile without error.
        /// </summary>
        public PCExternalDropToChangesetArgs(String repoURL, String changeSetId, String workspaceId, IDataObject dataObj, IList<string> associatedWorkItemIds)
        {
            this.repoURL = repoURL;
            this.changeSetId = changeSetId;
            this.workspaceId = workspaceId;
            this.dataObj = dataObj;
            this.associatedWorkItemIds = associatedWorkItemIds;
        }
    }
}
