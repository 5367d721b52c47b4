/*
 * Runs the new repository workspace wizard. Constructors seed the shared NewWorkspaceWizardData
 * from a stream, a workspace to duplicate, a snapshot, a list of baseline IDs or nothing, and the
 * page methods choose each next page from flags in that data. RunOperation calls
 * CreateNewWorkspace on a worker thread, which picks a duplicate, create or snapshot server call
 * and then reads back the new workspace's components. RunCompleted, on the main thread, raises a
 * workspace-created event and, if Load is set, opens the load wizard for those components. Pages
 * made by the page methods are recorded so Cleanup can release them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.RTC.NET.diagnostic;
using System.Windows.Controls;
using System;
using System.Windows;

using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    public class NewRepositoryWorkspaceWizardController : WizardControllerWithOperationRunner
    {
        /// <summary>
        /// Wizard state shared with every page through WizardData; each constructor creates a fresh
        /// instance.
        /// </summary>
        private NewWorkspaceWizardData data;
        /// <summary>
        /// Display name of the sandbox given at construction, or null; it is passed on to the load
        /// wizard as the load location.
        /// </summary>
        private readonly string _loadPath;
        /// <summary>
        /// Stays true until the workspace exists on the server; after that, a cancel no longer
        /// suppresses RunCompleted's handling of the result.
        /// </summary>
        private bool isCancellable = true;

        /// <summary>
        /// Only pages created through CreateFirstPage and CreateNextPage are added here and later
        /// cleaned up.
        /// </summary>
        private List<RTCPage> _createdPages = new List<RTCPage>();

        public NewRepositoryWorkspaceWizardController(DependencyObject parent)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, string title)
            : base(parent, title, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
        }


        public NewRepositoryWorkspaceWizardController(DependencyObject parent, string title, SandboxWorkingCopy loadPath)
            : base(parent, title, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.ShowWorkspaceSourcePage = true;
            data.IsDuplicating = false;
            // Only the sandbox's display name is kept, not the working copy itself.
            _loadPath = (loadPath == null) ? null : loadPath.DisplayName;
        }


        public NewRepositoryWorkspaceWizardController(DependencyObject parent, SandboxWorkingCopy sandboxWorkingCopy)
            : this(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, sandboxWorkingCopy)
        {
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, StreamWorkingCopy stream)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            // Setting SeedStream also turns on the components page, and setting TargetRepository
            // also sets MyRepository to the stream's repository. ShowWorkspaceSourcePage stays
            // false, so the wizard opens on page 2.
            data.SeedStream = stream;
            data.TargetRepository = stream.Repository;
            data.IsDuplicating = false;
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, WorkspaceWorkingCopy workspace)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE, false)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            // Duplicating uses the workspace's parent repository and proposes a name built from
            // the DUPLICATE_OF format and the original name.
            data.SeedWorkspace = workspace;
            data.MyRepository = workspace.Parent;
            data.IsDuplicating = true;
            data.WorkspaceName = String.Format(SCMUILibraryResources.DUPLICATE_OF, workspace.DTO.Name);
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, ITeamRepository repository, BaselineSet baselineSet)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            data.SeedBaselineSet = baselineSet;
            data.MyRepository = repository;
            data.IsDuplicating = false;
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, ITeamRepository repository, List<String> baselineIds)
            : base(parent, SCMUILibraryResources.CREATE_NEW_WORKSPACE_TITLE)
        {
            data = new NewWorkspaceWizardData();
            WizardData = data;
            // Copies the IDs into the data's own list; List.AddRange throws if baselineIds is
            // null.
            data.SeedBaselineIds.Clear();
            data.SeedBaselineIds.AddRange(baselineIds);
            data.MyRepository = repository;
            data.IsDuplicating = false;
        }

        public void SetComponentsVisibilityAtCreate(String visibility)
        {
            data.ComponentsVisibility = visibility;
        }

        public override Page CreateFirstPage()
        {
            RTCPage page = null;

            // With the source page off, as in the stream and workspace constructors, the wizard
            // opens directly on page 2.
            if (data.ShowWorkspaceSourcePage)
            {
                page = new NewRepositoryWorkspace_Page1(this);
            }
            else
            {
                page = new NewRepositoryWorkspace_Page2(this);
            }

            _createdPages.Add(page);
            return page;
        }

        public override Page CreateNextPage(Page currentPage)
        {
            RTCPage nextPage = null;

            // Page order is page 1, then the snapshot search page or page 2; snapshot goes to page
            // 2, page 2 goes to page 4, and page 4 goes to page 3 only when ShowComponentsPage is
            // set. Any other page, including page 3, returns null, which ends the sequence.
            if (currentPage is NewRepositoryWorkspace_Page1)
            {
                if (data.ShowSnapshotSearchPage)
                {
                    nextPage = new NewRepositoryWorkspace.NewRepositoryWorkspace_PageSnapshot(this);
                }
                else
                {
                    nextPage = new NewRepositoryWorkspace_Page2(this);
                }
            }
            else if (currentPage is NewRepositoryWorkspace_Page2)
            {
                nextPage = new NewRepositoryWorkspace.NewRepositoryWorkspace_Page4(this);
            }
            else if (currentPage is NewRepositoryWorkspace.NewRepositoryWorkspace_PageSnapshot)
            {
                nextPage = new NewRepositoryWorkspace_Page2(this);
            }
            else if (currentPage is NewRepositoryWorkspace.NewRepositoryWorkspace_Page4)
            {
                if (data.ShowComponentsPage)
                {
                    nextPage = new NewRepositoryWorkspace_Page3(this);
                }
            }

            if (nextPage != null)
            {
                _createdPages.Add(nextPage);
            }

            return nextPage;
        }

        // worker thread
        protected override object RunOperation(object arg, IProgressMonitor monitor)
        {
            WorkspaceWithComponents result = CreateNewWorkspace(monitor);

            return result;
        }

        // main thread
        protected override void RunCompleted(object arg, Object result, bool isCancelled, Exception error)
        {
            // A cancel is ignored once the workspace has been created, so a workspace that already
            // exists is still announced.
            if (isCancelled && isCancellable)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(Parent, DialogTitle,
                    SCMUILibraryResources.UNEXPECTED_WIZARD_PROBLEM, error);
                return;
            }

            var workspaceWithComponents = result as WorkspaceWithComponents;
            if (workspaceWithComponents != null)
            {
                WorkspaceWorkingCopy createdWorkspace = workspaceWithComponents.Workspace;
                List<ComponentWorkingCopy> createdComponents = workspaceWithComponents.Components;

                // The event is raised without a component list when no component with baseline
                // data came back.
                if (createdComponents.Count == 0)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceCreated(Parent, createdWorkspace);
                }
                else
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceCreated(Parent, createdWorkspace, new List<ComponentWorkingCopy>(createdComponents));
                }

                if (data.Load)
                {
                    // Only components that came back with a baseline are loaded, because
                    // CreateNewWorkspace skips the rest.
                    String[] componentIds = new string[ createdComponents.Count ];
                    int i = 0;
                    foreach( ComponentWorkingCopy component in createdComponents )
                    {
                        componentIds[ i++ ] = component.ItemId;
                    }

                    new LoadWizardData(Parent, data.MyRepository, createdWorkspace.DTO.ItemId, componentIds, _loadPath, LoadWizardData.LoadRepoOption.COMPONENT_LOAD).Show();
                }
            }
        }

        private WorkspaceWithComponents CreateNewWorkspace(IProgressMonitor monitor)
        {
            // Progress uses 12 units: 2 at the start, 4 for the create call, 4 for reading
            // components and 2 in finally. For example, a run that finishes reports 2 + 4 + 4 + 2
            // = 12.
            monitor = ProgressMonitorUtil.BeginWork(monitor,
                String.Format(SCMUILibraryResources.CREATE_NEW_WORKSPACE_MESSAGE, data.WorkspaceName), 12);
            try
            {
                monitor.Worked(2);
                Workspace seedWorkspaceItem = null;
                // A seed stream takes precedence over a seed workspace; snapshot-based creation
                // ignores this item.
                if (data.SeedStream != null)
                {
                    seedWorkspaceItem = data.SeedStream.DTO;
                }
                else if (data.SeedWorkspace != null)
                {
                    seedWorkspaceItem = data.SeedWorkspace.DTO;
                }

                // Cancellation is checked only once, before any server call, so nothing has been
                // created when this exception is thrown.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                WorkspaceWorkingCopy newWorkspaceWC;

                // With no snapshot and no baseline IDs, the workspace is duplicated or created
                // from the seed item; otherwise a baseline set is used before the ID list.
                if (data.SeedBaselineSet == null && data.SeedBaselineIds.Count == 0)
                {
                    if (data.IsDuplicating)
                    {
                        newWorkspaceWC = FilesystemClient.DefaultInstance.DuplicateWorkspace(
                            data.MyRepository, data.WorkspaceName,
                            data.WorkspaceDescription, data.Visibility, seedWorkspaceItem,
                            new SubProgressMonitor(monitor, 4));
                    }
                    else
                    {
                        //If the target repository is null, we should use the source repository as default
                        if (data.TargetRepository == null)
                        {
                            // Because the TargetRepository setter also writes MyRepository, this
                            // assignment sets both to the current source repository.
                            data.TargetRepository = data.MyRepository;
                        }

                        newWorkspaceWC = FilesystemClient.DefaultInstance.CreateWorkspace(
                            data.MyRepository, data.WorkspaceName,
                            data.WorkspaceDescription, data.Visibility, seedWorkspaceItem, data.TargetRepository, data.Components, new SubProgressMonitor(monitor, 4));
                    }
                }
                else if (data.SeedBaselineSet != null)
                {
                    newWorkspaceWC = FilesystemClient.DefaultInstance.CreateWorkspaceFromSnapshot(
                        data.MyRepository, data.WorkspaceName,
                        data.WorkspaceDescription, data.Visibility, data.SeedBaselineSet, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    newWorkspaceWC = FilesystemClient.DefaultInstance.CreateWorkspaceFromSnapshot(
                        data.MyRepository, data.WorkspaceName,
                        data.WorkspaceDescription, data.Visibility, data.SeedBaselineIds, new SubProgressMonitor(monitor, 4));
                }

                //If we've reached this point, we should not cancel the operation if Next is clicked
                isCancellable = false;

                // Get the set of components even if they're private, 
                // because this is the most reliable source for the baseline info.

                List<ComponentWorkingCopy> createdComponents = new List<ComponentWorkingCopy>();

                // Reads the components back from the server for the new workspace, because their
                // baseline and read scope come from this call.
                List<WorkspaceComponentDTO> newWorkspaceComponentsDTOs = FilesystemClient.DefaultInstance.GetComponentsForWorkspace(data.MyRepository, newWorkspaceWC.DTO.ItemId,
                                new SubProgressMonitor(monitor, 4));

                foreach (WorkspaceComponentDTO workspaceComponent in newWorkspaceComponentsDTOs)
                {
                    BaselineDTO baselineDTO = workspaceComponent.Baseline;
                    // Components without a baseline are traced as warnings and left out of the
                    // result.
                    if (baselineDTO != null)
                    {
                        ComponentWorkingCopy wcc =
                            new ComponentWorkingCopy(
                                workspaceComponent.ItemId,
                                workspaceComponent.Name,
                                newWorkspaceWC.DTO,
                                data.MyRepository,
                                workspaceComponent.Owner.ItemId,
                                baselineDTO.Id,
                                baselineDTO.Name, workspaceComponent.AtBaseline,
                                new SourceArtifactVisibility(workspaceComponent.ReadScope.ReadScope, (workspaceComponent.ReadScope.DefersTo == null ? null : workspaceComponent.ReadScope.DefersTo.ItemId)));

                        createdComponents.Add(wcc);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "CreateNewWorkspace: Null baseline info for component " + workspaceComponent.Name);
                    }
                }

                WorkspaceWithComponents resultValue = new WorkspaceWithComponents(newWorkspaceWC, createdComponents);
                return resultValue;
            }
            finally
            {
                monitor.Worked(2);
                monitor.Done();
            }
        }


        // overriding this so that every page we created gets cleaned up
        protected override void Cleanup()
        {
            // Releases each page this controller created before the base class does its own
            // cleanup.
            foreach (var page in _createdPages)
            {
                page.Cleanup();
            }
            base.Cleanup();
        }
    }
}
