namespace com.ibm.team.workitem.ui.web
{
    using System;
    using System.Windows.Forms;
    
    /// <summary>
    /// Provides many utility methods related to icon processing.
    /// </summary>
    internal class IconUtils
    {
        private static readonly string ChangeSummaryIcon = "change_summary.gif"; //$NON-NLS-1$
        private static readonly string AcceptChangeSetIcon = "accept_changesets.gif"; //$NON-NLS-1$
        private static readonly string LocateChangeSetIcon = "locate_change_sets.gif"; //$NON-NLS-1$
        private static readonly string EditCommentIcon = "edit_comment.gif"; //$NON-NLS-1$
        private static readonly string CopyIdAndSummaryIcon = "copy_id_summary.gif"; //$NON-NLS-1$
        private static readonly string ExploreChangeSetsIcon = "explore_changesets.gif"; //$NON-NLS-1$

        /// <summary>
        /// Returns the file name of the icon for a menu item based on the commandId, or an empty String if commandId doesn't have a corresponding icon.
        /// </summary>
        /// <param name="commandId">Id of command to get icon for.</param>
        /// <returns>For example - accept_icon.gif</returns>
        public static String GetIconForMenuItem(String commandId)
        {
            // Matching is exact and case-sensitive; a null commandId falls through to the default
            // case.
            switch (commandId)
            {
            case "Accept": //$NON-NLS-1$
                return AcceptChangeSetIcon;
            case "ChangeSummary": //$NON-NLS-1$
                return ChangeSummaryIcon;
            case "EditChangeSetComment": //$NON-NLS-1$
                return EditCommentIcon;
            case "CopyWorkItemIDSummary": //$NON-NLS-1$
                return CopyIdAndSummaryIcon;
            // These two command ids carry an "Icon" suffix, so callers must pass them in that form
            // to get an icon.
            case "ExploreChangeSetsIcon": //$NON-NLS-1$
                return ExploreChangeSetsIcon;
            case "LocateChangeSetIcon": //$NON-NLS-1$
                return LocateChangeSetIcon;
            default:
                // An empty string means the menu item gets no icon.
                return String.Empty;
            }
        }
    }
}
