/*
 * Builds a WorkspaceUpdateByReplaceComponentOperation that replaces one component of a workspace.
 * One handler takes the same component from another workspace or stream picked in a dialog. The
 * other takes a baseline chosen through a wizard when component hierarchies are enabled, or
 * through a plain list otherwise. Both return null when the wrapper has no workspace id or the
 * user makes no choice. The shared abstract base binds the replace-component command and, when a
 * replace fails, reads the operation's result, asks the user about the first reported dilemma,
 * records the answer and reruns the same operation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.searchui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.wizards.replacebaseline;

namespace com.ibm.team.filesystem.ui.handlers
{
  /// <summary>
  /// Replaces a component in its workspace with the same component taken from another workspace or
  /// stream chosen by the user.
  /// </summary>
  public class ReplaceComponentAnotherHandler : ReplaceComponentHandler
  {
    private readonly ComponentWrapper wrapper;

    public ReplaceComponentAnotherHandler(DependencyObject parentControl, ComponentWrapper wrapper)
      : base(parentControl)
    {
      this.wrapper = wrapper;
    }

    protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
    {
      // Without a workspace id there is no target to replace into, so no operation is created.
      if (wrapper == null || 
          string.IsNullOrEmpty(wrapper.WorkspaceId))
      {
        return null;
      }

      var sourceRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
      // A repository that cannot be resolved is only traced, and the command then does nothing.
      if (sourceRepository == null)
      {
        RTCTrace.Msg(TraceLevel.Warning, "Cound not get ITeamRepository instance for " + wrapper.RepositoryURL);
        return null;
      }

      // The picker opens on the component's repository in replace mode; the hierarchical choice is
      // read from the dialog after it closes.
      var displayPage = new WorkspaceStreamPickerDataContext (sourceRepository, true) {IsReplaceContext = true};
      var dialog = new WorkspaceStreamPickerDialog (ParentControl, displayPage);
      WPFUtil.ShowModalDialogOverridableByChildren(dialog);
      bool hierarchicalReplace = dialog.IsHierarchicalReplace;

      if (dialog.DialogResult.Value == true && dialog.SelectedWorkspace != null)
      {
        var basicWorkspace = dialog.SelectedWorkspace as BasicWorkspaceDetails;
        // The chosen source may live in a different repository than the component, so it is
        // resolved separately for the check below.
        var selectedRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(dialog.SelectedRepository);

        // Pre-check to ensure for the case of components included by a stream that the stream being replaced WITH is not the parent of the
        // component being replaced.  That operation, set-to-self is not valid and the REST API will give a more confusing error
        // than what the following check will...
        if (!VerifyComponentExists(selectedRepository, basicWorkspace.ItemId, wrapper.ComponentId))
        {
          MessageDialog.Info(ParentControl, ActionTitle, FilesystemUILibraryResources.ReplaceComponentDoesNotContain);
          return null;
        }

        // The request targets the component's own workspace and repository and pulls that one
        // component from the chosen source, which keeps its own repository URL.
        var componentToReplaceWith = new List<ParmsWorkspaceReplaceWithWorkspace>(1);
        var ce = new ParmsWorkspaceReplaceWithWorkspace();
        ce.workspace = new ParmsWorkspace();
        ce.workspace.repositoryUrl = wrapper.RepositoryURL;
        ce.workspace.workspaceItemId = wrapper.WorkspaceId;
        ce.sourceWorkspace = new ParmsWorkspace();
        ce.sourceWorkspace.repositoryUrl = dialog.SelectedRepository;
        ce.sourceWorkspace.workspaceItemId = basicWorkspace.ItemId;
        ce.componentItemIds = new string[] { wrapper.ComponentId };
        componentToReplaceWith.Add(ce);
        return new WorkspaceUpdateByReplaceComponentOperation(null, componentToReplaceWith, hierarchicalReplace);
      }
      return null;
    }

    /// <summary>
    /// Lists the components of the given workspace and returns true if any of them has the given
    /// item id; a null list counts as not found.
    /// </summary>
    private bool VerifyComponentExists(ITeamRepository repository, String workspaceId, String componentId)
    {
      ScmClient client = ScmClient.DefaultInstance;
      Component[] components = client.GetComponentsByWorkspace(repository, workspaceId, null);
      if (components == null)
      {
        return false;
      }

      foreach (Component component in components)
      {
        if (component.ItemId.Equals(componentId))
        {
          return true;
        }
      }

      return false;
    }
  }

  /// <summary>
  /// Replaces a component in its workspace with a baseline of that component.
  /// </summary>
  public class ReplaceComponentBaselineHandler : ReplaceComponentHandler
  {
    private readonly ComponentWrapper wrapper;

    public ReplaceComponentBaselineHandler(DependencyObject parentControl, ComponentWrapper wrapper)
      : base(parentControl)
    {
      this.wrapper = wrapper;
    }

    protected override AbstractOperation CreateOperation (object sender, ExecutedRoutedEventArgs ea)
    {
      if (wrapper == null || 
          string.IsNullOrEmpty(wrapper.WorkspaceId))
      {
        return null;
      }

      BaselineListDialogData selectedLine = null;
        bool hierarchical = false;
      // With component hierarchies enabled, a wizard picks both the baseline and whether the
      // replace covers the hierarchy. Otherwise a plain list dialog picks only the baseline, and
      // hierarchical stays false.
      if (ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(wrapper.RepositoryURL))
      {
        var wizBaseline = new ReplaceWithBaselineWizardController(ParentControl,
            wrapper, FilesystemUILibraryResources.SelectBaselineToReplace);
        wizBaseline.Show();

        if (wizBaseline.IsSuccessfulReturn)
        {
          selectedLine = wizBaseline.SelectedBaseline;
        }
        // Read even when the wizard was not confirmed, but selectedLine is then null and no
        // operation is made.
        hierarchical = wizBaseline.IsHierarchyOperation();
      }
        else
      {
        var dialog = new BaselineListDialog(ParentControl, FilesystemUILibraryResources.SelectBaselineToReplace);
        // The workspace name is optional and passed as null when the component has no workspace
        // wrapper.
        var workspaceName = wrapper.WorkspaceWrapper == null ? null : wrapper.WorkspaceWrapper.Name;
        dialog.ShowBaselines(wrapper.RepositoryURL, wrapper.ComponentId, wrapper.WorkspaceId, workspaceName);
        if (dialog.DialogResult.Value == true && dialog.SelectedBaseline != null)
        {
          selectedLine = dialog.SelectedBaseline;
        }
        }

        // Nothing is returned when neither path produced a baseline.
        if (selectedLine != null)
      {
        var componentToReplaceWith = new List<ParmsWorkspaceComponentReplaceWithBaseline>(1);
        var ce = new ParmsWorkspaceComponentReplaceWithBaseline();
        ce.workspace = new ParmsWorkspace();
        ce.workspace.repositoryUrl = wrapper.RepositoryURL;
        ce.workspace.workspaceItemId = wrapper.WorkspaceId;
        ce.baseline = new ParmsBaseline();
        // The baseline is looked up in the component's own repository.
        ce.baseline.repositoryUrl = wrapper.RepositoryURL;
        ce.baseline.baselineItemId = selectedLine.Baseline.ItemId;
        componentToReplaceWith.Add(ce);
            return new WorkspaceUpdateByReplaceComponentOperation(componentToReplaceWith, hierarchical);
      }
      return null;
    }
  }

  #region public abstract class ReplaceComponentHandler : OperationCommandHandler...

  /// <summary>
  /// Shared base that binds both handlers to the replace-component command, supplies their title
  /// and error text, and answers the update dilemmas a failed replace reports.
  /// </summary>
  public abstract class ReplaceComponentHandler : OperationCommandHandler
  {
    #region public ReplaceComponentHandler(parentControl)...
    public ReplaceComponentHandler(DependencyObject parentControl) 
      : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.ReplaceComponentWithCommand)
    {
    }
    #endregion

    #region public override string ActionTitle...
    public override string ActionTitle
    {
      get
      {
        return FilesystemUILibraryResources.ReplaceComponent;
      }
    }
    #endregion

    #region protected override string ErrorMessage...
    protected override string ErrorMessage
    {
      get
      {
        return FilesystemUILibraryResources.ProblemReplacingComponent;
      }
    }
    #endregion

    /// <summary>
    /// Deals with the first applicable dilemma in this order: unchecked-in changes, out-of-sync
    /// shares, components without backup baselines, components in several hierarchies, and
    /// inaccessible components not in the seed. Each prompted dilemma sets its flag before the
    /// answer is checked, so it is asked at most once per operation. On OK it records the answer,
    /// reruns and returns true; declining returns false. For example, if the first run reports
    /// unchecked-in changes, OK reruns the operation; if that run then reports missing backup
    /// baselines, only that second question is asked.
    /// </summary>
    protected override bool HandleOperationFailure(AbstractOperation operation)
    {
      var operat = operation as WorkspaceUpdateByReplaceComponentOperation;
      if (operat == null)
      {
        return base.HandleOperationFailure(operation);
      }

      // A missing result carries no dilemma to resolve here, so the base handling applies.
      WorkspaceUpdateResultDTO updateResult = operat.Result;
      if (updateResult == null)
      {
        return base.HandleOperationFailure(operation);
      }

      if (!operat.flagConfigurationsWithUnCheckedInChanges && updateResult.ConfigurationsWithUncheckedInChanges != null)
      {
        MessageBoxResult result = MessageDialog.OkCancel(ParentControl,
            FilesystemUILibraryResources.ConfirmOverwrite,
            FilesystemUILibraryResources.ReplaceWarningCheckIn, MessageBoxResult.Cancel);
        operat.flagConfigurationsWithUnCheckedInChanges = true;
        if (result == MessageBoxResult.Cancel)
        {
          return false;
        }
        // Records the user's choice in the pending changes instruction, then runs the same
        // operation again with a progress viewer.
        operat.PendingChangesDilemma.Instruction.pendingChangesInstruction = "no";
        RunOperationWithProgressViewer(operat);
        return true;
      }
      else if (updateResult.OutOfSyncShares != null)
      {
        // Out-of-sync shares go to their own dilemma handler, and the operation is not rerun here.
        // This case has no flag, so it is handled every time it is reported.
        operat.OutOfSyncDilemma.Handle(ParentControl, ActionTitle, updateResult.OutOfSyncShares);
        return false;
      }
      else if (!operat.flagNoBackupBaselinesComponents && updateResult.NoBackupBaselinesComponents != null)
      {
        String title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogTitle;
        String message;

        // With exactly one component its name is formatted into the message; several components
        // use a fixed plural text.
        if (updateResult.NoBackupBaselinesComponents.Length == 1)
        {
          ComponentDTO theComponentToAdd = updateResult.NoBackupBaselinesComponents[0];
          message = String.Format(FilesystemUILibraryResources.
              WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogMessageSingular,
              new Object[] { theComponentToAdd.Name });
        }
        else
        {
          message = FilesystemUILibraryResources.WorkspaceUpdateDilemma_NoBackupBaselineForReplaceDialogMessagePlural;
        }

        MessageBoxResult result = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
        operat.flagNoBackupBaselinesComponents = true;
        if (result != MessageBoxResult.OK)
        {
          return false;
        }
        // The recorded direction is read by the rerun of this same operation object.
        operat.WorkspaceUpdateDilemmaHandler.noBackupBaselineDirection = "continue";
        RunOperationWithProgressViewer(operat);
        return true;
      }
      else if (!operat.flagComponentInMultipleHierarchies &&
               (updateResult.SelectedComponentsInMultipleHierarchies != null || updateResult.SubcomponentsInMultipleHierarchies != null))
      {
        String title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_ComponentsInMultipleHierarchiesDialogTitle;
        String message = FilesystemUILibraryResources.
          WorkspaceUpdateDilemma_ComponentInMultipleHierarchiesForReplaceDialogDefaultMessage;

        MessageBoxResult result = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
        operat.flagComponentInMultipleHierarchies = true;
        if (result != MessageBoxResult.OK)
        {
          return false;
        }
        operat.WorkspaceUpdateDilemmaHandler.componentInMultipleHierarchiesDirection = "continue";
        RunOperationWithProgressViewer(operat);
        return true;
      }
      else if (!operat.flagInaccessibleComponentsNotInSeed &&
               updateResult.InaccessibleComponentsNotInSeed != null)
      {
        String title;
        String message;
        // One inaccessible component is named by item id in a singular title and message; several
        // use the plural title and message.
        if (updateResult.InaccessibleComponentsNotInSeed.Length == 1)
        {
          title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogTitle;
          ComponentDTO component = updateResult.InaccessibleComponentsNotInSeed[0];
          message = String.Format(
            FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessageSingular,
            new Object[] { component.ItemId });
        }
        else
        {
          title = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentsNotInSeedDialogTitle;
          message = FilesystemUILibraryResources.WorkspaceUpdateDilemma_InaccessibleComponentNotInSeedDialogMessagePlural;
        }

        MessageBoxResult result = MessageDialog.OkCancel(ParentControl, title, message, MessageBoxResult.Cancel);
        operat.flagInaccessibleComponentsNotInSeed = true;
        if (result != MessageBoxResult.OK)
        {
          return false;
        }

        operat.WorkspaceUpdateDilemmaHandler.inaccessibleComponentsNotInSeedDirection = "continue";
        RunOperationWithProgressViewer(operat);
        return true;
      }
      // Reached when no dilemma applies or each applicable one has already been asked.
      return base.HandleOperationFailure(operation);
    }
  }
  #endregion
}
