/*
 * Asks the user for a new component name and, outside editor context, creates that component in a
 * workspace as a background operation. In editor context, CreateNewComponentInEditMode only
 * returns the entered name. CreateNewComponent works only outside editor context, so the
 * constructor flag picks which path an instance serves. Creation runs through an OperationRunner
 * shown in a progress dialog, and WorkerComplete then reports the error or raises
 * component-created and sync-cache events. The worker and WorkerComplete share the isCancellable
 * field.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;
using System;
using System.Windows;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui.dialogs
{
public class CreateNewComponentDialog
{
    private DependencyObject parent;
    private bool editorContext;
    /// <summary>
    /// When left unset, as with the two-argument constructor, creation uses the overload that takes
    /// no scope.
    /// </summary>
    private SourceArtifactVisibility componentScope;

    /// <summary>
    /// The worker clears this once creation starts. From then on, WorkerComplete no longer returns
    /// early on cancellation.
    /// </summary>
    private bool isCancellable = true;
    // Init
    public CreateNewComponentDialog(DependencyObject parent, bool editorContext)
    {
        this.parent = parent;
        this.editorContext = editorContext;
    }
    // Init
    public CreateNewComponentDialog(DependencyObject parent, SourceArtifactVisibility componentScope, bool editorContext)
    {
        this.parent = parent;
        this.editorContext = editorContext;
        this.componentScope = componentScope;
    }
    /// <summary>
    /// Returns null outside editor context or when the entered name is null, empty or only
    /// whitespace. Otherwise it returns the name exactly as typed, untrimmed, and creates nothing.
    /// </summary>
    public string CreateNewComponentInEditMode()
    {
        if (editorContext == false) return null;
        InputDialog componentNameDialog = new InputDialog(parent, SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE, 
            SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_MESSAGE, String.Empty);
        WPFUtil.ShowModalDialog(componentNameDialog);   
        string componentName = componentNameDialog.Result;
        if (componentName == null || componentName.Trim().Length == 0)
        {
            return null;
        }
        else
        {
            return componentName;
        }
    }
		
    /// <summary>
    /// Carries the repository and workspace through the runner to WorkerComplete, which passes them
    /// on to the component-created event.
    /// </summary>
    private class OperationInput	
    {  
        public ITeamRepository Repository {get; private set;}
        public Workspace Workspace {get; private set;}

        internal OperationInput(ITeamRepository repository, Workspace workspace)
        {
            Repository = repository;
            this.Workspace = workspace;
        }
    }
		
    /// <summary>
    /// Returns at once in editor context or on a blank name. Otherwise it starts creation
    /// asynchronously and returns before creation finishes.
    /// </summary>
    public void CreateNewComponent(ITeamRepository repository, Workspace workspace)
    {
        if (editorContext == true) return;

        InputDialog componentNameDialog = new InputDialog(parent, SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_TITLE, 
            SCMUILibraryResources.NEWCOMPONENTNAME_DIALOG_MESSAGE, String.Empty);
        WPFUtil.ShowModalDialog(componentNameDialog);
        string componentName = componentNameDialog.Result;
        if (componentName == null || componentName.Trim().Length == 0) return;

        ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(parent as FrameworkElement, SCMUILibraryResources.CREATE_NEW_COMPONENT_TITLE);
				
        OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy> > operation = new OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy> >(progressMonitor);

        // runner parameter is the action
				 
        OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy> >.RunWithProgress runner = null;
        runner = delegate(OperationInput input, IProgressMonitor monitor)
            {
                // The 100 units are split into 10 before the call, 80 for the creation call's
                // sub-monitor and 10 in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.CREATE_NEW_COMPONENT_MESSAGE, componentName), 100);
                List<IHierarchicalComponentWorkingCopy> hComponents = null;
                try
                {
                    monitor.Worked(10);
                    // Cleared before the creation call, so a cancellation reported after this
                    // point still has its result or error handled in WorkerComplete.
                    isCancellable = false;
                    if (componentScope != null)
                    {
                        hComponents = FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(repository, workspace, componentName, componentScope, new SubProgressMonitor(monitor, 80));
                    }
                    else
                    {
                        hComponents = FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(repository, workspace, componentName, new SubProgressMonitor(monitor, 80));
                    }
                    return hComponents;
                }
                finally
                {
                    monitor.Worked(10);
                    monitor.Done();
                }
            };

        // WorkerComplete receives the input, the created working copies, the cancel flag and any
        // error.
        OperationRunner<OperationInput, List<IHierarchicalComponentWorkingCopy> >.RunCompleted completion = WorkerComplete;
				
        operation.Run(runner, new OperationInput(repository, workspace), completion);
    }

    private void WorkerComplete(OperationInput input, List<IHierarchicalComponentWorkingCopy> hComponents, bool isCancelled, Exception error)
    {
        // Only a cancellation that comes while isCancellable is still true is ignored. Later ones
        // fall through to the error or event handling.
        if (isCancelled && isCancellable) return;
        if (error != null)
        {
            ExceptionHandler.Handle(parent as Window, SCMUILibraryResources.CREATE_NEW_COMPONENT_TITLE,
                SCMUILibraryResources.CREATE_NEW_COMPONENT_ERROR, error);
        }
        else
        {
            // this will raise event to the reconcileview that refreshes to display the component changes
            try
            {
                // Any exception while raising these events is traced as a warning and not shown to
                // the user.
                ScmEventMediator.DefaultInstance.OnComponentCreated(parent, input.Repository, input.Workspace, hComponents);
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "CreateNewComponentDialog::WorkerComplete: error: " + e);
            }
        }
    }
}
}
