/*
 * Builds multi-line tooltip text for a change set, from either a ChangeSetWrapper or a
 * ChangeSetSyncDTO. Both overloads produce the same layout: creator, modification date and comment
 * lines, each prefixed by a localized label, then a Reasons header and one line per linked work
 * item. Each overload has a matching private helper that collects the work item lines. Input that
 * is not a change set, or is null, yields null instead of text.
 */
using System;
using System.Text;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;


namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Ideally this would be located in SCMUI.
    /// However, SCMUI Reports has a dependency on the SCMUILibrary
    /// so we need a common Change Set Util that both SCMUI and SCMUI Report can use.
    /// </summary>
    public static class ChangeSetUtil
    {
        /// <summary>
        /// Get the tool tip for the change set wrapper.
        /// </summary>
        public static string GetToolTip(com.ibm.team.foundation.core.wrappers.Wrapper wrapper)
        {
            // A null wrapper or one of any other wrapper type fails this check, so the method
            // returns null.
            if (wrapper is ChangeSetWrapper)
            {
                ChangeSetWrapper csWrapper = wrapper as ChangeSetWrapper;
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.Creator, csWrapper.CreatorName));
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.DateModified, csWrapper.LastModificationDate));
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.Comment, csWrapper.ChangeSetComment));
                buffer.AppendLine(com.ibm.team.scm.ui.resources.SCMUILibraryResources.Reasons);
                // The helper's text already ends with a newline and AppendLine adds another, so
                // the tooltip always ends with a blank line. With work items "A" and "B" the tail
                // reads "Reasons", "A", "B", then an empty line. With no work items the header is
                // followed directly by that empty line.
                buffer.AppendLine(getWorkItems(csWrapper));

                return buffer.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string when the wrapper or its work item collection is null, so the
        /// caller can append the result without checks.
        /// </summary>
        private static string getWorkItems(ChangeSetWrapper wrapper)
        {
            StringBuilder buffer = new StringBuilder();
            if (wrapper != null && wrapper.WorkItems != null)
            {
                foreach (WorkItemDataInChangeset item in wrapper.WorkItems)
                {
                    // Each work item summary goes through LabelUtil.RemoveControlCharacters before
                    // being written on its own line.
                    buffer.AppendLine(LabelUtil.RemoveControlCharacters(item.Summary));
                }
            }
            return buffer.ToString();
        }
        /// <summary>
        /// Get the tool tip for the change set.
        /// </summary>
        public static string GetToolTip(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO csDto)
        {
            if (csDto != null)
            {
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.Creator, csDto.AuthorContributorName));
                // Unlike the wrapper overload, this one uses the DTO's preformatted date string
                // rather than a date value formatted by String.Format.
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.DateModified, csDto.LastChangeFormattedDate));
                buffer.AppendLine(String.Format("{0} {1}", com.ibm.team.scm.ui.resources.SCMUILibraryResources.Comment, csDto.ChangeSetComment));
                buffer.AppendLine(com.ibm.team.scm.ui.resources.SCMUILibraryResources.Reasons);
                buffer.AppendLine(getWorkItems(csDto));

                return buffer.ToString();
            }
            return null;
        }

        /// <summary>
        /// Works like the wrapper helper but reads each work item's Label instead of its Summary.
        /// It also returns an empty string for a null DTO or a null work item list.
        /// </summary>
        private static string getWorkItems(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO syncDto)
        {
            StringBuilder buffer = new StringBuilder();
            if (syncDto != null && syncDto.WorkItems != null)
            {
                foreach (com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO item in syncDto.WorkItems)
                {
                    buffer.AppendLine(LabelUtil.RemoveControlCharacters(item.Label));
                }
            }
            return buffer.ToString();
        }
    }
}
