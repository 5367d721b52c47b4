/*
 * Display item for one linked work item. It adds to WorkItemDisplayWrapper a formatted label and
 * the web URL for viewing the item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Holder for RTC Work items which are to be displayed.
    /// </summary>
    class WorkitemListDisplayItem : WorkItemDisplayWrapper
    {
        /// <summary>
        /// Reads the repository URI from ConnectionInfo and builds the view URL from the numeric
        /// id, so repository must not be null.
        /// </summary>
        public WorkitemListDisplayItem(ITeamRepository repository, string itemId, string summary, int id) : base(repository.ConnectionInfo.RepositoryURI, itemId, summary, id)
        {
            //web link for viewing the WI
            var locationObj = com.ibm.team.workitem.common.web.WorkItemWebUrl
                .GetViewWorkItemWebUrl(id.ToString(), repository);

            linkUri = locationObj.WebURL;
        }

        private Uri linkUri;

        public string DisplayLabel
        {
            get
            {
                // The format comes from a resource string and is filled with the numeric
                // WorkItemID and the Summary.
                return string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, this.WorkItemID, this.Summary);

            }
        }

        public Uri LinkUri
        {
            get
            {
                return linkUri;
            }
        }

      
    }
}
