/*
 * Sets up the selection wizard's state for locating a change set by filling in its page text. When
 * the workspace has an item id, it also loads that workspace from the repository and offers its
 * flow targets as an extra search choice. The controller later reads and refreshes workspaceDto
 * when it shows the flow targets where the change set was found.
 */
using System;
using com.ibm.team.scm.ui.wizards.selectionwizard;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.wizards.selectchangesetsource
{
    public class ChangesetSourceData : SelectionWizardData
    {
        public String componentId
        {
            get;
            private set;
        }

        public WorkspaceDTO workspaceDto;

        public ChangesetSourceData(ITeamRepository repository, Workspace workspace, String eventsKey)
            : base(repository, workspace, eventsKey, false)
        {
            summary_page_1 = SCMUILibraryResources.ChooseLocationMessage;

            title = SCMUILibraryResources.LocateChangeSetTitle;

            // A workspace without an item id skips the flow-target option, leaving workspaceDto
            // and userContribution unset.
            hasContribution = workspace.ItemId != null;

            ScmClient ss = ScmClient.DefaultInstance;

            if (hasContribution)
            {
                workspaceDto = ss.GetWorkspace(repository, workspace.ItemId, null);

                userContribution = new FlowTargetList(repository.ConnectionInfo.RepositoryURI, workspaceDto);

                radio_button_text = SCMUILibraryResources.RadioComponentsFromTargets;
            }
        }

        /// <summary>
        /// Reports a component as already chosen, which matches the controller's constructor
        /// filling SelectedComponentForBaseline from the change set's component.
        /// </summary>
        public override Boolean IsComponentSelected
        {
            get
            {
                return true;
            }
        }
    }
}
