/*
 * Drives a wizard that asks where to search for a change set (a baseline, a baseline set, a
 * workspace, or the workspace's flow targets), then queries the repository's rich-client REST
 * service and reports the outcome. CreateNextPage picks the following page from flags in the
 * shared data object. RunBeforeOperation reads the final selections, builds the locate request and
 * records what to display in operationResult. When the change set turns up in flow targets,
 * ShowFoundInFlowsPicker resolves their names and lets the user pick one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.scm.ui.wizards.selectionwizard;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;
using System.Windows;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.wizards.selectchangesetsource
{
    public class ChangesetSourceWizardController : SelectionWizardController
    {
        private ChangesetSourceData data;
        private ChangeSetWrapper wrapper;

        /// <summary>
        /// existingComponentIds must have at least one entry. Its first entry, paired with the
        /// wrapper's component name, becomes the preselected component that IsValidWorkspace later
        /// checks flows against.
        /// </summary>
        public ChangesetSourceWizardController(DependencyObject parent, ITeamRepository repository, Workspace workspace, List<String> existingComponentIds, String eventsKey, ChangeSetWrapper wrapper)
            : base(parent, existingComponentIds, new ChangesetSourceData(repository, workspace, eventsKey))
        {
            this.wrapper = wrapper;
            // Keeps a typed reference to the data object built in the base call, so the
            // change-set-specific members are reachable without casting.
            data = base.data as ChangesetSourceData;

            base.data.SelectedComponentForBaseline = new ListBox_ComponentWithOwnerItem(existingComponentIds[0], wrapper.ComponentName);
        }

        /// <summary>
        /// RunBeforeOperation replaces this with a new instance on each run, and
        /// ShowFoundInFlowsPicker may update it afterwards.
        /// </summary>
        public LocateChangeSetResult operationResult { get; set; }

        /// <summary>
        /// itemId is the workspace or stream to open results in, not the searched context. For a
        /// baseline search it is the change set's own workspace.
        /// </summary>
        public class LocateChangeSetResult
        {
            public String contextType;
            public bool isShowResults;
            public String location;
            public String itemId;
            public String repositoryUrl;
        }

        /// <summary>
        /// Page 1 leads to the baseline page or to the 2_2 chooser, and page 2_2 leads to the
        /// baseline-set or workspace page. Every other page gets null as its successor.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            if (currentPage is SelectionWizard_Page1)
            {
                if (data.SelectBaselineAsSource)
                {
                    return new SelectionWizard_Page2_1_1(this);
                }

                return new SelectionWizard_Page2_2(this);
            }
            else if (currentPage is SelectionWizard_Page2_2)
            {
                if (data.SelectBaselineSetAsSource)
                {
                    return new SelectionWizard_Page2_2_2(this);
                }

                return new SelectionWizard_Page2_2_1(this);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The defaults make the change set's own workspace the search context. If no baseline,
        /// baseline set or workspace is selected, the search runs there with the wizard's
        /// repository and an empty location name, and operationResult.itemId stays null.
        /// </summary>
        public override bool RunBeforeOperation(SelectionWizardData data, IProgressMonitor monitor)
        {
            // Stays true unless the flow-target picker runs, in which case it takes the picker's
            // closeDialog value.
            Boolean? returnVal = true;
            
            ITeamRepository repo = data.Repository;

            String contextType = "Workspace";
            String itemId = wrapper.WorkspaceId;

            String contextName = String.Empty;

            operationResult = new LocateChangeSetResult();
            
            // The checks run in priority order: a baseline wins over a baseline set, which wins
            // over a selected workspace.
            if (data.SelectBaselineAsSource)
            {
                contextType = "Baseline";
                itemId = data.SelectedBaseline.Handle.ItemId;
                contextName = data.SelectedBaseline.Name;

                operationResult.itemId = wrapper.WorkspaceId;
            }
            else if(data.SelectBaselineSetAsSource)
            {
                contextType = "BaselineSet";
                // Baseline sets and picked workspaces are searched in the repository chosen in the
                // picker's search criteria, which can differ from the wizard's repository.
                repo = data.WorkspaceStreamPickerData.SearchCriteria.Repository;
                itemId = data.SelectedBaselineSet.Handle.ItemId;
                contextName = data.SelectedBaselineSet.Name;

                operationResult.itemId = data.WorkspaceStreamPickerData.SelectedWorkspace.Workspace.ItemId;
            }
            else if(data.SelectedWorkspace != null)
            {
                contextType = "Workspace";
                repo = data.WorkspaceStreamPickerData.SearchCriteria.Repository;
                itemId = data.SelectedWorkspace.ItemId;
                contextName = data.SelectedWorkspace.Name;

                operationResult.itemId = itemId;
            }

            ParmsGetLocateChangeSet parms = new ParmsGetLocateChangeSet();
            parms.changeSetItemId = wrapper.ChangeSetId;
            parms.contextItemId = itemId;
            parms.contextItemNamespace = "com.ibm.team.scm";
            parms.contextItemType = contextType;
            // The flow-target choice is passed through here. The response handling below expects
            // any hits in flows to come back in FoundInFlowWorkspaceItemIds.
            parms.findInWorkspaceFlows = data.SelectContributedAsSource;

            ScmLocateChangeSetResult resultDto = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo).GetModeledRestServiceInterface<IScmRichClientRestService>().getLocateChangeSet(parms, monitor);

            operationResult.contextType = contextType;
            operationResult.location = contextName;
            operationResult.repositoryUrl = repo.ConnectionInfo.RepositoryURI;

            // If the change set is found with no flow ids, the user is asked whether to show
            // results, with No as the default. If flow ids come back, the user picks a flow
            // target. If it is not found, the flow-specific message appears only when flows were
            // searched and a response came back; a null response gets the plain not-found text.
            if (resultDto != null && resultDto.Contains)
            {
                if (resultDto.FoundInFlowWorkspaceItemIds == null)
                {
                    MessageBoxResult result = MessageBoxResult.No;
                    String message = String.Format(SCMUILibraryResources.FoundChangeSet, contextName);

                    // Dispatcher.Invoke runs the delegate synchronously on the UI thread, so the
                    // answer captured in the local is ready on the next line.
                    Parent.Dispatcher.Invoke((System.Threading.ThreadStart)delegate { result = MessageDialog.YesNo(SCMUILibraryResources.FoundTitle, message, MessageBoxResult.No); }, null);

                    operationResult.isShowResults = result == MessageBoxResult.Yes;
                }
                else
                {
                    Parent.Dispatcher.Invoke((System.Threading.ThreadStart)delegate { returnVal = ShowFoundInFlowsPicker(resultDto.FoundInFlowWorkspaceItemIds, monitor); });
                }
            }
            else
            {
                if (resultDto != null && parms.findInWorkspaceFlows)
                {
                    operationResult.isShowResults = false;

                    MessageBox.Show(SCMUILibraryResources.NotFoundInFlowTarget, SCMUILibraryResources.NotFoundTitle);
                }
                else
                {
                    operationResult.isShowResults = false;

                    MessageBox.Show(String.Format(SCMUILibraryResources.ChangeSetNotFound, contextName), SCMUILibraryResources.NotFoundTitle);
                }

            }

            return returnVal.Value;
        }

        /// <summary>
        /// For each id, refetches the wizard's workspace, finds the flow target with that item id,
        /// and stores a named working copy at the same index. An id that is not among the
        /// workspace's flow targets leaves its slot null. This relies on workspaceDto, which
        /// ChangesetSourceData loads only when the workspace has an item id.
        /// </summary>
        private Boolean? ShowFoundInFlowsPicker(String[] flowtargets, IProgressMonitor monitor)
        {
            ScmClient ss = ScmClient.DefaultInstance;
            
            FlowTargetWorkingCopy[] flowWorkingCopies = new FlowTargetWorkingCopy[flowtargets.Length];

            for(int idx = 0; idx < flowtargets.Length; idx++)
            {
                String id = flowtargets[idx];
                
                data.workspaceDto = ss.GetWorkspace(data.Repository, data.workspaceDto.Workspace.ItemId, monitor);

                Workspace flowTarget = Array.Find(data.workspaceDto.FlowTargets, (Workspace dto) => { return dto.ItemId == id; });

                if(flowTarget != null)
                {
                    FlowTargetWorkingCopy copy = new FlowTargetWorkingCopy(data.Repository.ConnectionInfo.RepositoryURI, id);

                    copy.Name = flowTarget.Name;
                    copy.IsStream = flowTarget.Stream;
                    flowWorkingCopies[idx] = copy;
                }
            }

            FoundInFlows dialog = new FoundInFlows(flowWorkingCopies);

            WPFUtil.ShowModalDialog(dialog);
 
            // A pick redirects the results to the chosen flow target and turns showing them on.
            // Without a pick, isShowResults keeps the false it had when the result object was
            // created.
            if (dialog.Result != null)
            {
                operationResult.itemId = dialog.Result;
                operationResult.isShowResults = true;
            }

            // This value becomes RunBeforeOperation's return value.
            return dialog.closeDialog;
        }

        /// <summary>
        /// Loads the selected workspace through the repository registered for its URL. It is
        /// accepted only if one of its current component flows is for the preselected component, so
        /// a workspace with no flows is rejected.
        /// </summary>
        override internal Boolean IsValidWorkspace()
        {
            BasicWorkspaceDetails selectedWorkspace = data.SelectedWorkspace;

            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedWorkspace.repositoryUrl);

            Workspace workspace = ScmClient.DefaultInstance.GetWorkspace(repo, selectedWorkspace.ItemId, null).Workspace;

            foreach (ComponentFlow flow in workspace.CurrentComponentFlows)
            {
                if (flow.Component.ItemId.Equals(data.SelectedComponentForBaseline.ComponentId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
