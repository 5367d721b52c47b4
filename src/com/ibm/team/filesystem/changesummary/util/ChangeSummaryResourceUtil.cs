/*
 * Exposes the localized menu text for opening an item in the change summary view as a static
 * property.
 */
using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.util
{
    public class ChangeSummaryResourceUtil
    {
        public static string OpenInChangeSummaryViewMenu
        {
            get
            {
                return ChangeSummaryViewResources.OpenInChangeSummaryView_Menu;
            }
        }
    }
}
