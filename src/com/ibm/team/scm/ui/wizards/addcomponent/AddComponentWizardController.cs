/*
 * Runs the add-or-replace-component wizard on top of SelectionWizardController. CreateNextPage
 * picks the next page from two things: the source chosen on the first page (a component baseline,
 * a snapshot or another workspace) and whether a component is being replaced. The pages record the
 * user's choices in the shared AddComponentWizardData. RunOperation then sends work to one of
 * three private methods based on the same flags. In editor context each method only raises a
 * ScmEventMediator event carrying the gathered selections; otherwise it calls FilesystemClient to
 * change the target workspace and wraps the returned components, which RunCompleted uses to report
 * an error or announce a workspace refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.selectionwizard;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.wizards.addcomponent
{
    public class AddComponentWizardController : SelectionWizardController
    {
        /// <summary>
        /// Typed view of the base class's data object, so the add/replace-specific properties can
        /// be read without casting each time; both constructors set it right after the base
        /// constructor stores the same instance.
        /// </summary>
        private AddComponentWizardData data;

        /// <summary>
        /// Full constructor: existingComponentIds goes to the base class, while the replace target,
        /// replace flag, events key and editor flag go into a new AddComponentWizardData.
        /// </summary>
        public AddComponentWizardController(DependencyObject parent, ITeamRepository repository, Workspace workspace, List<string> existingComponentIds, ComponentWorkingCopy selectedComponentToReplace, bool replaceComponent, string eventsKey, bool editorContext)
            : base(parent, existingComponentIds, new AddComponentWizardData(repository, workspace, eventsKey, selectedComponentToReplace, replaceComponent, editorContext))
        {
            data = base.data as AddComponentWizardData;
        }

        /// <summary>
        /// Plain add-mode constructor with no existing component ids, an empty events key, nothing
        /// to replace and editor context off, so by default the operations change the workspace
        /// through FilesystemClient and RunCompleted refreshes it.
        /// </summary>
        public AddComponentWizardController(DependencyObject parent, ITeamRepository repository, Workspace workspace)
            : base(parent, new List<string>(), new AddComponentWizardData(repository, workspace, string.Empty, null, false, false))
        {
            data = base.data as AddComponentWizardData;
        }

        /// <summary>
        /// Returns the page that follows currentPage, or null where the branch has no following
        /// page. On the first page the baseline source is tested before the replace flag, so a
        /// baseline source goes to page 2_1 (add) or 2_1_1 (replace) whatever else is set.
        /// </summary>
        public override Page CreateNextPage(Page currentPage)
        {
            if (currentPage is SelectionWizard_Page1)
            {
                if (data.SelectBaselineAsSource)
                {
                    // source = baseline
                    if (!data.ReplaceComponent)
                    { // add baselined component to this workspace
                        return new SelectionWizard_Page2_1(this);
                    }
                    else
                    { // replace component in this ws with baselined component from selected location
                        return new SelectionWizard_Page2_1_1(this);
                    }
                }
                // For a workspace or snapshot source in replace mode, page 2_2 gets a
                // ComponentInWorkspaceValidator, and the picker is put in replace context only
                // when the source is a workspace rather than a snapshot.
                if (data.ReplaceComponent)
                {
                    if (!data.SelectBaselineSetAsSource)
                    {
                        // UC Click radio button to select source (And NOT do a Replace in Add Component Wizard)
                        data.WorkspaceStreamPickerData.IsReplaceContext = true;
                    }
                    // Choose source of workspace or snapshot for replacement of this component, then choose 
                    // the replacement component from the component list
                    return new SelectionWizard_Page2_2(this, new ComponentInWorkspaceValidator(this));
                }
                else
                {
                    // Choose source of component (workspace or snapshot), then choose the component
                    data.WorkspaceStreamPickerData.IsReplaceContext = false;
                    // Add mode explicitly resets the picker's replace context to false, and page
                    // 2_2 gets no validator.
                    return new SelectionWizard_Page2_2(this);
                }
            }
            if (currentPage is SelectionWizard_Page2_1) // Choose Baseline of the component with name..
            {
                return new SelectionWizard_Page2_1_1(this); // Choose Replacement component - Where From?
            }
            // After page 2_2, a snapshot source leads to page 2_2_2, with a
            // ComponentInSnapshotValidator when replacing. A workspace source in add mode leads to
            // page 2_2_1, and a workspace source in replace mode falls through to the final null.
            if (currentPage is SelectionWizard_Page2_2)
            {
                if (data.SelectBaselineSetAsSource)
                {
                    if (!data.ReplaceComponent)
                    { // add the baselined components from selected snapshot to this ws
                        return new SelectionWizard_Page2_2_2(this);
                    }
                    else
                    { // replace the component from this ws with components from the snapshot
                        return new SelectionWizard_Page2_2_2(this, new ComponentInSnapshotValidator(this));
                    }
                }
                else if (!data.ReplaceComponent)
                {
                    // add selected components to this ws
                    return new SelectionWizard_Page2_2_1(this);
                }
                else
                { // when replacing a component using another workspace as the source, this page is never reached,
                    // and the user is left on page 2 to select a new workspace
                }
            }
            else if (currentPage is SelectionWizard_Page2_1_1)
            { // User has selected a baseline for replacement component, now select target component
                return new SelectionWizard_Page2_1_2(this);
            }
            // Reached for pages 2_1_2, 2_2_1 and 2_2_2, for the workspace-replace case and for any
            // other page type.
            return null;
        }

        /// <summary>
        /// Uses a 100-unit progress budget: 10 units up front, 80 handed to the chosen helper as a
        /// sub-monitor, and 10 in the finally block, which also calls Done when the helper throws.
        /// The helper's result, a WorkspaceWithComponents or null, is what RunCompleted receives.
        /// </summary>
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);

                // The baseline flag is checked before the snapshot flag, so if both are set the
                // baseline path wins; with neither set the source is a workspace.
                if (data.SelectBaselineAsSource)
                {
                    // ADD/REPLACE COMPONENT - MODIFY TARGET WORKSPACE
                    return AddBaselinedComponentToWorkspace(new SubProgressMonitor(monitor, 80));
                }
                else if (data.SelectBaselineSetAsSource)
                {
                    // ADD SNAPSHOT TO WORKSPACE
                    return AddSnapshotToWorkspace(new SubProgressMonitor(monitor, 80));
                }
                else
                {
                    return AddWorkspaceComponentsToThisWorkspace(new SubProgressMonitor(monitor, 80));
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// A cancel is ignored only while isCancellable is still true. The non-editor paths clear
        /// that flag just before their server call, so a run cancelled after that point is still
        /// handled as an error or a result.
        /// </summary>
        protected override void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled && isCancellable)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(Parent, DialogTitle, SCMUILibraryResources.ADD_COMPONENT_ERROR, error);
            }
            else
            {
                // result is null in editor context or when the server returned no components, and
                // then no refresh event is sent.
                WorkspaceWithComponents wws = result as WorkspaceWithComponents;
                if (!data.EditorContext && wws != null && wws.Workspace != null)
                {
                    // Looks up the client-side working copy by repository URI and the item id of
                    // the workspace the returned components belong to, then announces that
                    // workspace as refreshed.
                    WorkspaceWorkingCopy wsdto = WorkspaceRegistry.DefaultInstance.GetWorkspace(data.Repository.ConnectionInfo.RepositoryURI, wws.Workspace.ItemId);
                    ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(this, wsdto);
                }
            }
        }

        /// <summary>
        /// Adds or replaces a component using the baseline chosen in the wizard.
        /// data.SelectedBaseline.Handle is read unconditionally, so a baseline item must have been
        /// selected before this runs.
        /// </summary>
        private WorkspaceWithComponents AddBaselinedComponentToWorkspace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);

                BaselineDTO baseline = data.SelectedBaseline.Handle;
                
                // Component id and name default to the replace target and are overridden by
                // SelectedComponentForBaseline when it is set. For example, replacing component A
                // with a baseline chosen for component B passes B's id and name.
                string compUUID = null;
                string compName = null;
                if (data.ReplaceComponent)
                {
                    compUUID = data.ComponentToReplace.ItemId;
                    compName = data.ComponentToReplace.Name;
                }
                if (data.SelectedComponentForBaseline != null)
                {
                    compUUID = data.SelectedComponentForBaseline.ComponentId;
                    compName = data.SelectedComponentForBaseline.Name;
                }
                // In editor context nothing is sent to the server; the event carries the baseline,
                // the component id and name, and the add and replace-and-add lists.
                if (data.EditorContext)
                {
                    if (baseline != null && // If a baseline is being added from another workspace
                        (data.SelectedComponentForBaseline != null || data.ReplaceComponent)) // and either (AddAndReplace OR an existing Component will be replaced
                    {
                        ScmEventMediator.DefaultInstance.OnBaselinedComponentAddedInEditor(this, 
                            data.SelectedBaseline.Handle.RepositoryURL, 
                            data.Workspace, data.SelectedBaseline.Handle, // either new baseline to add OR the baseline whose addition triggered the replace
                            compUUID, // Add and replace - NOT yet or Component to Replace
                            compName, // Name of new component (for Add And Replace)
                            data.ComponentsToAddFromBaseline, data.ComponentsToReplaceAndAddFromBaseline, 
                            data.ReplaceComponent, data.IsHierarchicalOperation, data.eventsKey, data.IsAddAndReplace);
                    }
                    else if (data.SelectedComponentForBaseline == null)
                    {
                        // Reached when no event was raised and no component was selected for the
                        // baseline; the method then returns null with only this trace.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Selected Component For Baseline is null");
                    }
                }
                else
                {
                    // The server change starts below, so from here a cancel no longer makes
                    // RunCompleted return early.
                    isCancellable = false;
                    // Passes the base class's existing component list and compUUID, which names
                    // either the component to add or the one to replace; the server call gets 90
                    // progress units.
                    List<ComponentWorkingCopy> children = FilesystemClient.DefaultInstance.AddBaselinedComponentWorkspace(data.Repository, data.Workspace.ItemId, existingComponents,
                        data.SelectedBaseline.Handle, compUUID, // Id of comp to add, or comp to replace
                        new SubProgressMonitor(monitor, 90));

                    if (children != null && children.Count > 0)
                    {
                        // The workspace handed to RunCompleted is the parent of the first returned
                        // component; a null or empty list yields null instead.
                        Workspace ws = children[0].Parent;
                        WorkspaceWithComponents wws = new WorkspaceWithComponents(data.Repository, ws, children);
                        return wws;
                    }
                }
                return null; // EditorContext - Component name change (replacement)
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds components picked from data.SelectedWorkspace to the target workspace, or in editor
        /// context hands the same choices to the editor.
        /// </summary>
        private WorkspaceWithComponents AddWorkspaceComponentsToThisWorkspace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);

                // The editor event receives both workspaces, the selected components, the add and
                // replace-and-add lists, and the replace, hierarchy and add-and-replace flags.
                if (data.EditorContext)
                {
                    // all parameters are WorkingCopies, contains list of only compToCopy
                    ScmEventMediator.DefaultInstance.OnWorkspaceComponentsAddedInEditor(this, data.Repository, data.Workspace, data.SelectedWorkspace,
                        data.SelectedComponents, data.ComponentsToAdd, data.ComponentsToReplaceAndAdd, data.ReplaceComponent, 
                        data.IsHierarchicalOperation, data.eventsKey, data.IsAddAndReplace);
                }
                else
                {
                    // Same cancel cut-off as the baseline path, set before the server call.
                    isCancellable = false;
                    // Find all existing child components, and compare with candidates - remove if exists
                    List<ComponentWorkingCopy> children = FilesystemClient.DefaultInstance.AddComponentsToWorkspace(data.Repository, data.Workspace.ItemId, existingComponents,
                        data.SelectedWorkspace.ItemId, data.SelectedComponents, new SubProgressMonitor(monitor, 90));
                    // As in the baseline path, the first returned component's parent becomes the
                    // workspace to refresh, and no components means null.
                    if (children != null && children.Count > 0)
                    {
                        Workspace ws = children[0].Parent;
                        WorkspaceWithComponents wws = new WorkspaceWithComponents(data.Repository, ws, children);
                        return wws;
                    }
                }
                return null;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Adds the chosen snapshot's baselined components to the target workspace;
        /// BaselinedComponentsFromSelectedSnapshot is the list both branches use.
        /// </summary>
        private WorkspaceWithComponents AddSnapshotToWorkspace(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.ADD_COMPONENTS_MESSAGE, 100);
            try
            {
                monitor.Worked(10);

                if (data.EditorContext)
                {
                    // only data.BaselinedComponentsFromSelectedSnapshot contains WorkingCopies
                    ScmEventMediator.DefaultInstance.OnSnapshotAddedInEditor(this, data.Repository,
                        data.Workspace, data.BaselinedComponentsFromSelectedSnapshot,
                        data.ComponentsToReplaceAndAddFromSnapshot,
                        data.ReplaceComponent, data.IsHierarchicalOperation, data.eventsKey);
                }
                else
                {
                    // The server call receives the snapshot's baselined components rather than a
                    // snapshot id.
                    isCancellable = false;
                    List<ComponentWorkingCopy> children = FilesystemClient.DefaultInstance.AddSnapshotToWorkspace(data.Repository, data.Workspace.ItemId, existingComponents,
                        data.BaselinedComponentsFromSelectedSnapshot,
                        new SubProgressMonitor(monitor, 90));
                    if (children != null && children.Count > 0)
                    {
                        Workspace ws = children[0].Parent;
                        WorkspaceWithComponents wws = new WorkspaceWithComponents(data.Repository, ws, children);
                        return wws;
                    }
                }
                // Null here makes RunCompleted skip the refresh.
                return null;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }
    }
}
