/*
 * Builds the list of context-menu entries for a selection in the Pending Changes tree.
 * GetMenuItems receives the set of item types in the selection and the selected items. It picks a
 * per-type switch when exactly one type is present, and otherwise a fallback that can only offer
 * the expand-children entry. Each entry comes from a handler constructed around the one control
 * given to the constructor, so all commands act on that control. An empty result is turned into
 * null before it is returned.
 */
namespace com.ibm.team.filesystem.ui {
    using com.ibm.team.filesystem.ui.handlers;
    using com.ibm.team.filesystem.ui.resources;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using com.ibm.team.filesystem.rest.client.sync;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.ui;

    public class WinExplorerPendingChangesMenuItemManager
    {
        /// <summary>
        /// The Pending Changes control passed to every handler created here; the ports branch also
        /// reads its current selection from it.
        /// </summary>
        private AbstractPendingChangesControl control;

        public WinExplorerPendingChangesMenuItemManager(AbstractPendingChangesControl pcControl)
        {
            this.control = pcControl;
        }

        /// <summary>
        /// Returns null instead of an empty list when no entry applies, so callers must test for
        /// null. An empty type set goes to the non-homogeneous branch, whose loop does nothing, so
        /// the result is just the expand-children entry.
        /// </summary>
        public List<ContributedMenuItem> GetMenuItems(HashSet<PCTreeItemType> types, List<PCTreeItem> selectedTreeItems)
        {
            List<ContributedMenuItem> menuItems = new List<ContributedMenuItem>();

            if (types.Count == 1)
            {
                // Safe because the set is known to hold exactly one element here.
                var onlyType = types.First<PCTreeItemType>();
                AddMenuItemsForHomogeneous(onlyType, menuItems, selectedTreeItems);
            }
            else
            {
                AddMenuItemsForNonhomogeneous(types, menuItems);
            }

            // Converting an empty list to null is what lets callers tell that there is no menu to
            // show.
            if (menuItems.Count == 0)
            {
                menuItems = null;
            }

        return menuItems;
    }

    /// <summary>
    /// Appends entries for a selection whose items all share one type, in the order written below.
    /// Types that fall through to the final cases add nothing, so GetMenuItems returns null for
    /// them.
    /// </summary>
    private void AddMenuItemsForHomogeneous(PCTreeItemType type, List<ContributedMenuItem> collection, List<PCTreeItem> selectedTreeItems)
    {
      switch (type)
      {
        case PCTreeItemType.INCOMING_PATCH:
            collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.OUTGOING_PATCH:
            collection.Add(new MergePatchHandler(control).GetContributedMenuItem());
            collection.Add(new RemovePendingPatchesHandler(control).GetContributedMenuItem());
            collection.Add(GetExpandChildrenMenu());
          break;
         // Outgoing and unresolved change sets share the undo, check-in and resolve entries; only
         // outgoing ones also get Check In All.
         case PCTreeItemType.OUTGOING_CHANGE_SET:
        case PCTreeItemType.UNRESOLVED_CHANGE_SET:
            collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(new CheckInHandler(control).GetContributedMenuItem());
            collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
            if (type == PCTreeItemType.OUTGOING_CHANGE_SET)
            {
                collection.Add(new CheckInAllHandler(control).GetContributedMenuItem());
            }
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.INCOMING_COMPARE_RESULT:
            collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
            collection.Add(new UndoLocalChangesHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(new CheckInHandler(control).GetContributedMenuItem()); 
          break;
        case PCTreeItemType.UNRESOLVED_COMPARE_RESULT:
            collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
            collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
            collection.Add(new MoveConflictsHandler(control).GetContributedMenuItem());
          break;
        case PCTreeItemType.UNRESOLVED_SYMBOLIC_LINK_RESULT:
            collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
            collection.Add(new AutoResolveHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithProposedHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveWithMineHandler(control).GetContributedMenuItem());
            collection.Add(new ResolveAsMergedHandler(control).GetContributedMenuItem());
          break;
        case PCTreeItemType.BASELINE:
          case PCTreeItemType.OUTGOING_BASELINE:
          case PCTreeItemType.OUTGOING_COMPONENT_CHANGES:
        case PCTreeItemType.OUTGOING_BASELINE_SET:
            collection.Add(new DeliverHandler(control).GetContributedMenuItem());
            if (type == PCTreeItemType.OUTGOING_COMPONENT_CHANGES)
            {
                collection.Add(new SuspendChangeSetHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
                collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
                collection.Add(new SetCurrentChangeSetHandler(control).GetContributedMenuItem());
            }
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.INCOMING_BASELINE:
        case PCTreeItemType.INCOMING_COMPONENT_CHANGES:
        case PCTreeItemType.INCOMING_BASELINE_SET:
            collection.Add(new AcceptHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.SUSPENDED_CHANGE_SET:
        case PCTreeItemType.SUSPENDED_COMPONENT_CHANGES:
            collection.Add(new ResumeChangeSetHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(new DiscardSuspendedChangeSetHandler(control).GetContributedMenuItem());
            collection.Add(new CompleteChangeSetHandler(control).GetContributedMenuItem());
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.SANDBOX_CHANGE_SET:
        case PCTreeItemType.SANDBOX_COMPONENT_CHANGES:
            collection.Add(new UndoCheckedInChangesHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(new RelocateHandler(control).GetContributedMenuItem());
            // The undo-merges entry appears only if every selected item's ChangeSyncDTO has a
            // LastMergeState. For example, with three items where the second has none, the flag
            // becomes false and the entry is hidden, though the compare-editor entry is still
            // added.
            if (type == PCTreeItemType.SANDBOX_COMPONENT_CHANGES) // undo merges item for individual compare results
            {
                bool showUndoMerges = true;
                foreach (PCTreeItem item in selectedTreeItems)
                {
                    ChangeSyncDTO handle = item.Handle as ChangeSyncDTO;
                    if (handle.LastMergeState == null)
                    {
                        showUndoMerges = false;
                    }
                }
                if (showUndoMerges)
                {
                    collection.Add(new UndoMergesHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
                }

                collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
            }
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.REPOSITORY:
        case PCTreeItemType.INCOMING:
            case PCTreeItemType.INCOMING_COMPONENT:
            collection.Add(GetExpandChildrenMenu());
          break;
        case PCTreeItemType.INCOMING_CHANGE_SET:
        case PCTreeItemType.OUTGOING_COMPONENT:
        case PCTreeItemType.SANDBOX_COMPARE_RESULT:
            collection.Add(new OpenInCompareEditorHandler(control).GetContributedMenuItem());
            collection.Add(GetExpandChildrenMenu());
          break;
        // OUTGOING and COMPONENT share the deliver, accept and change-flow entries below; the
        // hierarchy checks run only for OUTGOING.
        case PCTreeItemType.OUTGOING:
            case PCTreeItemType.COMPONENT:
      if (type == PCTreeItemType.OUTGOING)
      {
        // All four flags start true, and each selected item can only clear them, so a hierarchical
        // entry survives only if it holds for every item that was examined.
        bool isHierarchyEnabled = true;
        bool isHierarchyFlowing = true;
        bool hasOutgoingHierarchyFlow = true;
        bool hasIncomingHierarchyFlow = true;

        // Each item is checked in turn. A missing workspace ancestor marks the selection as not
        // flowing. A repository with component hierarchy disabled marks it as not enabled.
        // Children that do not flow homogeneously mark it as not flowing. Each of these stops the
        // loop.
        foreach (PCTreeItem item in selectedTreeItems)
        {
          ComponentSyncDTO comp = item.Handle as ComponentSyncDTO;
          WorkspaceSyncDTO ws = item.FindHandleOfType<WorkspaceSyncDTO>();
          if (ws == null)
          {                    
            isHierarchyFlowing = false;
            break;
          }

                    // A null RepositoryUrl skips the enabled check, so that item counts as enabled
                    // and moves on to the flow checks.
                    if (ws.RepositoryUrl != null && !ComponentHierarchyManager.Instance.IsComponentHierarchyEnabled(ws.RepositoryUrl))
                    {
                        isHierarchyEnabled = false;
                        break;
                    }
                    else if (!TreeItemsUtil.AreHierarchicalChildrenFlowingHomogenously(ws, comp))
          {
                        isHierarchyFlowing = false;
            break;
          }
                    else
                    {
                        // Combining with AND means one item lacking outgoing or incoming hierarchy
                        // flow removes that option for the whole selection.
                        hasOutgoingHierarchyFlow &= TreeItemsUtil.HasOutgoingHierarchy(ws, comp);
                        hasIncomingHierarchyFlow &= TreeItemsUtil.HasIncomingHierarchy(ws, comp);
                        // Once both flags are false, later items cannot turn them back on, so the
                        // scan stops early.
                        if (!hasIncomingHierarchyFlow && !hasOutgoingHierarchyFlow) 
                        {
                            // both outgoing and incoming hierarchy flow operations are disabled - no need to search further
                            break;
                        }
                    }
        }

                // Example: the first item has both flows and the second has only outgoing, so only
                // the hierarchical deliver entry (DeliverHandler with true) is added.
                if (isHierarchyEnabled)
                {
                    if (isHierarchyFlowing)
                    {
                        if (hasOutgoingHierarchyFlow)
                        {
                            collection.Add(new DeliverHandler(control, true).GetContributedMenuItem());
                        }

                        if (hasIncomingHierarchyFlow)
                        {
                            collection.Add(new AcceptHandler(control, FilesystemOperationContextManager.DefaultInstance, true).GetContributedMenuItem());
                        }
                    }
                }

            }
            // add these items in all cases
            collection.Add(new DeliverHandler(control).GetContributedMenuItem());
            // These plain deliver, accept and change-flow entries are added for both OUTGOING and
            // COMPONENT, whatever the hierarchy checks decided.
            collection.Add(new AcceptHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());
            collection.Add(new ChangeFlowTargetHandler(control, FilesystemOperationContextManager.DefaultInstance).GetContributedMenuItem());

            switch (type)
            {
                case PCTreeItemType.COMPONENT:
                    collection.Add(new ReplaceWorkspaceHandler(control).GetContributedMenuItem());
                    break;
                case PCTreeItemType.OUTGOING:
                    // Groups the new change set and new baseline commands under one submenu,
                    // placed in GROUP_10 with relevance 9.
                    ContributedMenuItem newMenuItem = new ContributedMenuItem()
                    {
                        Header = PendingChangesBandResources.NewMenuItem,
                        MenuGroup = MenuGroup.GROUP_10,
                        Relevance = 9
                    };
                    newMenuItem.Items.Add(new NewChangeSetHandler(control).GetContributedMenuItem());
                    newMenuItem.Items.Add(new NewBaselineHandler(control).GetContributedMenuItem());
                    collection.Add(newMenuItem);
                    break;
            }
            collection.Add(GetExpandChildrenMenu());
            break;

        case PCTreeItemType.PORTS:
        case PCTreeItemType.COMPONENT_CONTEXT:        
        case PCTreeItemType.CONFIGURATION:
        case PCTreeItemType.COMPONENT_CONTEXT_CONFIGURATIONS:
        case PCTreeItemType.PORT_PROXY:
        case PCTreeItemType.DEPENDENCY_PORT_PROXY:
        case PCTreeItemType.HIERARCHY_TYPE_PORT_PROXY:
        case PCTreeItemType.ANY_COMPONENT_PORT_PROXY:
      case PCTreeItemType.COMPONENT_PORT_PROXY:
        case PCTreeItemType.COMPONENT_CONTEXT_PROXY:
        case PCTreeItemType.COMPONENT_CONTEXT_PORT_PROXY:
        {
          // Port-related types are handled by PortsUtil, which uses the control's own current
          // selection rather than selectedTreeItems. A null result is skipped, so only the
          // expand-children entry is added.
          List<ContributedMenuItem> collected = PortsUtil.GetContributedMenuItems(type, control.GetSelectedItems(), control);
          if (collected != null)
          {
            collection.AddRange(collected);
          }
          collection.Add(GetExpandChildrenMenu());
          break;
        }

        // These types deliberately get no entries; with nothing added, GetMenuItems returns null.
        case PCTreeItemType.TARGETED_COMPONENTS:
        case PCTreeItemType.SNAPSHOTS:
        case PCTreeItemType.SNAPSHOT:
        default:
          break;
      }
    }

    /// <summary>
    /// For mixed selections the only possible entry is expand-children. It is suppressed if any
    /// type present is a compare result or a snapshot type. For example, {OUTGOING_CHANGE_SET,
    /// INCOMING_COMPARE_RESULT} adds nothing, so GetMenuItems returns null. A null set also adds
    /// nothing.
    /// </summary>
    private void AddMenuItemsForNonhomogeneous(HashSet<PCTreeItemType> types, List<ContributedMenuItem> collection)
    {
      if (types != null)
      {
        bool useExpandMenuItem = true;
        foreach (PCTreeItemType type in types)
        {
          switch (type)
          {
            case PCTreeItemType.INCOMING_COMPARE_RESULT:
            case PCTreeItemType.UNRESOLVED_COMPARE_RESULT:
            case PCTreeItemType.SNAPSHOTS:
            case PCTreeItemType.SNAPSHOT:                        
              useExpandMenuItem = false;
              break;
          }

          // One suppressing type is enough, so the remaining types are not examined.
          if (!useExpandMenuItem)
          {
            break;
          }
        }

        if (useExpandMenuItem)
        {
          collection.Add(GetExpandChildrenMenu());
        }
      }
    }

        /// <summary>
        /// Creates a new expand-children entry on each call, wiring the ExpandChildrenHandler's
        /// command and its binding into the item. It is placed in GROUP_100 with relevance 0.
        /// </summary>
        private ContributedMenuItem GetExpandChildrenMenu()
        {
          ContributedMenuItem menuItem = new ContributedMenuItem();
          ExpandChildrenHandler handler = new ExpandChildrenHandler(control);
          menuItem.Command = handler.Command;
          menuItem.CommandBindings.Add(handler.Binding);
      menuItem.MenuGroup = MenuGroup.GROUP_100;
      menuItem.Relevance = 0;
      return menuItem;
    }

   
  }
}
