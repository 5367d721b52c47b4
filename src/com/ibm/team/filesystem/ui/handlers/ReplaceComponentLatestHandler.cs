/*
 * Builds a workspace update that replaces selected components in their workspaces with the state
 * of each component's incoming flow target. Only wrappers whose describing DTO is a
 * ComponentSyncDTO contribute, and each one becomes its own replace request. The resulting list
 * goes to a single WorkspaceUpdateByReplaceComponentOperation, and no operation is created when
 * nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class ReplaceComponentLatestHandler : ReplaceComponentHandler
    {
        readonly List<ComponentWrapper> wrappers;

        public ReplaceComponentLatestHandler(DependencyObject parentControl, List<ComponentWrapper> wrappers)
            : base(parentControl)
        {
            this.wrappers = wrappers;  
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // A null or empty selection yields no operation rather than an empty request list.
            if (wrappers == null || wrappers.Count == 0)
            {
                return null;
            }

            List<ParmsWorkspaceReplaceWithWorkspace> parmsList = new List<ParmsWorkspaceReplaceWithWorkspace>(wrappers.Count);

            // Example: with three wrappers of which two carry a ComponentSyncDTO, two requests are
            // built and the third wrapper is skipped without notice.
            foreach (ComponentWrapper wrapper in wrappers)
            {
                if (wrapper.DescribingDTO != null && wrapper.DescribingDTO is ComponentSyncDTO)
                {
                    ParmsWorkspaceReplaceWithWorkspace parm = new ParmsWorkspaceReplaceWithWorkspace();
                    parm.workspace = new ParmsWorkspace();
                    parm.workspace.repositoryUrl = wrapper.RepositoryURL;
                    parm.workspace.workspaceItemId = wrapper.WorkspaceId;

                    // The source is the incoming target named by the sync DTO, so each component
                    // is replaced from its own flow target, whose repository URL may differ from
                    // that of the workspace being changed.
                    parm.sourceWorkspace = new ParmsWorkspace();
                    parm.sourceWorkspace.repositoryUrl = ((ComponentSyncDTO)wrapper.DescribingDTO).TargetIncomingRepositoryUrl;

                    string wsId = ((ComponentSyncDTO)wrapper.DescribingDTO).TargetIncomingWorkspaceItemId;
                    parm.sourceWorkspace.workspaceItemId = wsId;

                    // Each request names exactly one component, so two components in the same
                    // workspace still produce two separate requests.
                    parm.componentItemIds = new string[] {wrapper.ComponentId};
                    parmsList.Add(parm);
                }
            }

            // Reached when no wrapper had a ComponentSyncDTO, so there is nothing to replace.
            if (parmsList.Count == 0)
            {
                return null;
            }

            AbstractOperation operation = new WorkspaceUpdateByReplaceComponentOperation(null, parmsList, true);    
            return operation;
        }
    }
}
