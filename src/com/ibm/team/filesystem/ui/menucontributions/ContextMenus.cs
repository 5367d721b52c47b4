/*
 * Builds context-menu entries for snapshot actions on workspace and snapshot items. Each
 * contribution checks what is selected and, when it applies, creates a handler for the selected
 * item. The handler's command and binding are copied onto a ContributedMenuItem, and the item gets
 * a group, a relevance value and an automation ID. NewSnapshots and PromoteSnapshots act on the
 * current selection, while ShowSnapshots acts on a single element. The search view provider passed
 * to each constructor is handed on to every handler it creates.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.client;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.repository.service;
using System.Collections;
using com.ibm.team.repository.client;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.filesystem.ui.searchdata;

namespace com.ibm.team.filesystem.ui.menucontributions {
    public class NewSnapshotsMenuContribution : MenuContribution {
        readonly ISearchViewProvider searchViewProvider;

        public NewSnapshotsMenuContribution(ISearchViewProvider searchViewProvider) {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Adds an item only when CreateMenuItem returns one, so selections that do not fit
        /// contribute nothing.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            ContributedMenuItem item = CreateMenuItem(selection);
            if (item != null) {
                result.Add(item);
            }
        }

        public ContributedMenuItem CreateMenuItem(Selection selection) {

            // The type check runs first; the count check then rejects empty and multiple
            // selections, so only a single workspace gets the item.
            if (!selection.AreAllOfType(typeof(WorkspaceWrapper))) {
                return null;
            }
            if (selection.Count != 1) {
                return null;
            }

            ContributedMenuItem result = new ContributedMenuItem();
            result.Header = FilesystemUIResources.NewSnapshot_Menu;
            result.MenuGroup = MenuGroup.NEW;
            result.Relevance = 19;
            result.Icon = FilesystemImageCollection.GetImage("images\\create_snapshot.gif");

            WorkspaceWrapper workspaceHandle = selection.SelectedElements[0] as WorkspaceWrapper;

            // A new handler is built each time the menu is built, bound to the parent view and the
            // one selected workspace; its command and binding are attached to the item.
            CreateSnapshotHandler handler = new CreateSnapshotHandler(selection.ParentView, workspaceHandle, searchViewProvider);
            result.Command = handler.Command;
            result.CommandBindings.Add(handler.Binding);

            // A fixed automation ID lets UI automation find this entry.
            AutomationProperties.SetAutomationId(result, "RtcNetFS_NewSnapshotsMenu");

            return result;
        }
    }

    public class PromoteSnapshotsMenuContribution : MenuContribution {
        readonly ISearchViewProvider searchViewProvider;

        public PromoteSnapshotsMenuContribution(ISearchViewProvider searchViewProvider) {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Any selection containing something other than a SnapshotWrapper yields no item at all.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {

            if (!selection.AreAllOfType(typeof(SnapshotWrapper))) {
                return;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUIResources.SnapshotPromote_Menu;
            item.MenuGroup = MenuGroup.ADVANCED;
            item.Relevance = 9;

            // With a count other than one, the item is still added but disabled and has no command
            // or binding.
            if (selection.Count != 1) {
                item.IsEnabled = false;
            } else {
                SnapshotWrapper snapshotHandle = selection.SelectedElements[0] as SnapshotWrapper;
                // The copy file area comes from the SyncCache singleton each time the menu is
                // built and is passed to the promote handler together with the snapshot.
                string copyFileArea = client.SyncCache.Instance.GetCopyFileArea();
                PromoteSnapshotHandler handler = new PromoteSnapshotHandler(selection.ParentView, copyFileArea, snapshotHandle, searchViewProvider);
                item.Command = handler.Command;
                item.CommandBindings.Add(handler.Binding);
            }

            // The automation ID is set in both the enabled and the disabled case.
            AutomationProperties.SetAutomationId(item, "RtcNetFS_PromoteSnapshotsMenu");

            result.Add(item);
        }
    }

    public class ShowSnapshotsMenuContribution : MenuContribution {
        ISearchViewProvider searchViewProvider;

        public ShowSnapshotsMenuContribution(ISearchViewProvider searchViewProvider) {
            this.searchViewProvider = searchViewProvider;
        }

        /// <summary>
        /// Works per element rather than per selection: any element that is not a WorkspaceWrapper
        /// gets no item.
        /// </summary>
        public override ContributedMenuItem CreateMenuItem(object element) {

            WorkspaceWrapper workspaceHandle = element as WorkspaceWrapper;
            if (workspaceHandle == null) {
                return null;
            }

            // A handler is created for each workspace element, and its command and binding become
            // the item's.
            ShowSnapshotsHandler handler = new ShowSnapshotsHandler(workspaceHandle, searchViewProvider);

            ContributedMenuItem result = new ContributedMenuItem();
            result.Command = handler.Command;
            result.Header = FilesystemUIResources.ShowSnapshots_Menu;
            result.CommandBindings.Add(handler.Binding);
            result.MenuGroup = MenuGroup.OPEN;
            result.Relevance = 8;
            // The icon comes from SCMImageCollection, while the other two contributions use
            // FilesystemImageCollection or no icon.
            result.Icon = SCMImageCollection.GetImage("snapshot_obj.gif");

            AutomationProperties.SetAutomationId(result, "RtcNetFS_ShowSnapshotsMenu");

            return result;
        }
    }
}
