/*
 * Holds image file names, a relative image path and one lazily created placeholder
 * WorkspaceViewModel shared by the change flow target code.
 */
using System;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public class ChangeFlowTargetConstants
    {
        #region Constants
        public const String RELATIVEPATH = @"..\..\images\";
        public const string STREAM_ICON = "stream_obj.gif";
        public const string WORKSPACE_ICON = "workspace_obj.gif";
        public const String SEPARATOR_ICON = "Jazz_16.gif";

        private static WorkspaceViewModel DUMMY_WORKSAPC;
        public static WorkspaceViewModel DUMMY_WORKSPACE 
        {
            get
            {
                // Created on the first read of DUMMY_WORKSPACE and returned unchanged on every
                // later read; its Workspace is named with the RepositoryMatchesSeparator resource
                // text.
                if (DUMMY_WORKSAPC == null)
                {
                    DUMMY_WORKSAPC = new WorkspaceViewModel(new com.ibm.team.scm.Workspace() { Name = SCMUILibraryResources.RepositoryMatchesSeparator });
                }
                return DUMMY_WORKSAPC;
            } 
        }

        #endregion
    }
}
