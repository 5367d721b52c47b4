/*
 * Contributes Load, and for a single component Load As, to the context menu of a workspace or of
 * components from one workspace. It first works out the target workspace, the selected component
 * IDs, whether the workspace is shown only in a background view, and whether sync DTOs flag a
 * component as locally removed or added in the target. Items are added unless the workspace is
 * missing or is a stream. They are disabled only when the view is background and loading is not
 * allowed.
 */
namespace com.ibm.team.filesystem.ui.menucontributions
{
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.filesystem.rest.client.sync;

  public class LoadMenuContribution : MenuContribution
  {
  public LoadMenuContribution()
    {
  }

    public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      string[] componentIDs = null;
      WorkspaceWrapper workspace = null;
      bool onlyBackground = true;
      bool allowedLoad = true;
      // A single workspace leaves componentIDs null for the handler. Other selections go to the
      // component check or produce no items.
      if (selection.Count == 1 && selection.AreAllOfType(typeof(WorkspaceWrapper)))
      {
        workspace = selection.SelectedElements[0] as WorkspaceWrapper;
        if (workspace != null)
        {
          if (workspace.ViewHint != WrapperViewContext.BACKGROUND)
          {
            onlyBackground = false;
          }
        }
        WorkspaceSyncDTO workspaceSync = workspace.DescribingDTO as WorkspaceSyncDTO;
        if (workspaceSync != null && workspaceSync.Components != null)
        {
          foreach (ComponentSyncDTO csdto in workspaceSync.Components)
          {
            // One flagged component is enough to block loading.
            if (csdto.LocalRemovedType || csdto.TargetAddedType)
            {
              allowedLoad = false;
              break;
            }
          }
        }
      }
      else if (selection.AreAllOfType(typeof(ComponentWrapper)))
      {
        List<string> ids = new List<string>(selection.Count);

        foreach (ComponentWrapper cwp in selection.SelectedElements)
        {
          // The first component fixes the workspace; a component without one, or from another
          // workspace, yields no menu items at all.
          if (workspace == null)
          {
            workspace = cwp.WorkspaceWrapper;
            if (workspace == null)
            {
              return;
            }
          }
          else if (workspace.ItemId != cwp.WorkspaceId)
          {
            // uups
            return;
          }
          ids.Add(cwp.ComponentId);

          if (workspace.ViewHint != WrapperViewContext.BACKGROUND)
          {
            onlyBackground = false;
          }

          ComponentSyncDTO compSynDto = cwp.DescribingDTO as ComponentSyncDTO;
          if (compSynDto != null)
          {
            allowedLoad = (compSynDto.LocalRemovedType || compSynDto.TargetAddedType) ? false : true;
          }
        }

        componentIDs = ids.ToArray();
      }
      // Streams are not offered for loading, so neither item is added.
      if (workspace == null || workspace.IsStream)
      {
        return;
      
      }
      
      LoadWorkspaceHandler loadHandler = new LoadWorkspaceHandler(workspace, componentIDs,
        FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.LoadWorkspaceCommand);
      
      var item0 = new ContributedMenuItem();
      item0.Header = FilesystemUIResources.Load_Menu;
      item0.MenuGroup = MenuGroup.EDIT;
      item0.Relevance = 9;
      item0.Command = loadHandler.Command;
      item0.CommandBindings.Add(loadHandler.Binding);
      item0.Icon = FilesystemImageCollection.GetImage(FilesystemImageCollection.ACTION_LOAD_WS);
      item0.SnapsToDevicePixels = true;
      // E.g. a background view whose workspace has a locally removed component shows Load greyed
      // out; in a non-background view the same item stays enabled.
      if (onlyBackground && !allowedLoad)
      {
        item0.IsEnabled = false;
      }
      // Gives UI automation a stable ID for finding this item.
      AutomationProperties.SetAutomationId(item0, "RtcNetFS_LoadWorkspaceMenu");
      result.Add(item0);

      // Load As needs exactly one component, so it is not offered for a workspace or for several
      // components.
      if (selection.Count == 1 && selection.AreAllOfType(typeof(ComponentWrapper)))
      {
        LoadComponentAsHandler loadAsHandler = new LoadComponentAsHandler(selection.SelectedElements[0] as ComponentWrapper);
        item0 = new ContributedMenuItem();
        item0.Header = FilesystemUIResources.LoadAs_Menu;
        item0.MenuGroup = MenuGroup.EDIT;
        item0.Relevance = 8;
        item0.Command = loadAsHandler.Command;
        item0.CommandBindings.Add(loadAsHandler.Binding);
        item0.Icon = SCMImageCollection.GetImage("load_as.gif");
        item0.SnapsToDevicePixels = true;
        if (onlyBackground && !allowedLoad)
        {
          item0.IsEnabled = false;
        }

        result.Add(item0);
      }
    }
  }
}
