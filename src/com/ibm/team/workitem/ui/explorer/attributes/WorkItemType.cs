/*
 * A Literal for work item types under the attribute name workItemType; a missing icon URL is
 * replaced by the wi_general.gif image from WorkItemImagePool.
 */
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a Work Item Type
    /// </summary>
    public class WorkItemType : Literal
    {
        public WorkItemType(String identifier, String displayName, Uri iconURL, ProjectAreaWorkingCopy pwc)
            : base(identifier, "workItemType", displayName, iconURL ?? WorkItemImagePool.GetImageUri("wi_general.gif", "EnabledIcons/"), pwc) { }
    }
}
