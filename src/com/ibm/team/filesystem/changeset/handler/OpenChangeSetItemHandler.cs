/*
 * Handles the open-change-sets command using a fixed array of change set wrappers supplied at
 * construction. The wrappers provide only context: the repository URL, workspace id and context
 * type all come from the first element. The ids that are actually shown come from the command
 * parameter, which must be a string array. The handler then resolves the explorer view through the
 * provider and passes everything to BaseHandler.ShowChangeSets.
 */
using System;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changeset.handler
{
    /// <summary>
    /// Open a specified set of change sets.
    /// </summary>
    class OpenChangeSetItemHandler : BaseHandler
    {
        protected readonly ChangeSetWrapper[] changeSetWrappers;
        protected readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public OpenChangeSetItemHandler(IChangeSetExplorerViewProvider changeSetExplorerPackage, ChangeSetWrapper[] changeSetWrapper) 
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
            this.changeSetWrappers = changeSetWrapper;
        }

        protected override String GetRepositoryURL() {
            // Reads element 0, so the wrapper array must be non-empty; an empty array throws
            // IndexOutOfRangeException here.
            return changeSetWrappers[0].RepositoryURL;
        }

        protected override String GetWorkspaceID() {
            return changeSetWrappers[0].WorkspaceId;
        }

        /// <summary>
        /// overrides the original method that handles this command when executed.
        /// </summary>
        public override void CmdExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs args) {
            try {
                // A parameter of any other type does nothing, but the command is still marked
                // handled.
                if (args.Parameter is string[]) {
                    string[] changeSetIds = args.Parameter as string[];
                    string contextIdType = GetContextIDType();
                    ChangeSetExplorerView viewer = changeSetExplorerPackage.GetChangeSetExplorerView();
                    BaseHandler.ShowChangeSets(GetRepositoryURL(), GetWorkspaceID(), changeSetIds, viewer, contextIdType);
                }
            } catch (Exception e) {
                ExceptionHandler.Handle(ChangeSetExplorerResources.ShowChangeset, ChangeSetExplorerResources.ErrorOpenChangesets, e);
            }

            args.Handled = true;
        }

        /// <summary>
        /// Retrieves the first change sets component's contextIDType attribute
        /// </summary>
        /// <returns>context type Id</returns>
        private String GetContextIDType() {
            // When there is no component wrapper, the context type is null and ShowChangeSets
            // receives null.
            if (changeSetWrappers[0].ComponentWrapper != null) {
                return changeSetWrappers[0].ComponentWrapper.GetContextTypeId();
            } else {
                return null;
            }
        }

        /// <summary>
        /// Always enabled. Setting Handled stops the CanExecute query from routing any further.
        /// </summary>
        public override void CmdCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs args) {
            args.CanExecute = true;
            args.Handled = true;
        }

    }
}
