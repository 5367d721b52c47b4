/*
 * Shows a work item's links as a tree of link-type groups that hold link entries, and records each
 * add or remove as a small command map that becomes a JSON string when the editor saves.
 * SetWidgetDataContext builds the tree from the editor's link data. The two mediator handlers and
 * the remove button change both the bound collection and the pending command list, then mark the
 * page dirty. Context menus for the tree and the add button are built fresh each time they open.
 * Removing a link to another service runs a sign-in check that can read the system cookie store
 * and show a browser dialog on the UI thread, with cookies kept per provider in a shared map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.richhover;
using com.ibm.team.process.ui.utils;
using com.ibm.team.process.ui.web;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.ui.bindings;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.ui.wrappers;
using Object = System.Object;
using Type = System.Type;

namespace com.ibm.team.workitem.ui.editors.widgets
{
  /// <summary>
  /// Interaction logic for EditorLinksAttributeWidget.xaml
  /// </summary>
  public partial class EditorLinksAttributeWidget : UserControl, IWorkItemEditorWidget
  {

    /// <summary>
    /// Link type ids that are never shown in the tree, whatever the filter says; rebuilt by
    /// UpdateIgnoredTypes on every SetWidgetDataContext.
    /// </summary>
    private List<string> ignoredTypes;

    /// <summary>
    /// Allow-list of link type ids read from the attribute's filter property. An empty list means
    /// every type not ignored is shown; it is also passed to the add-link menu builder.
    /// </summary>
    private List<string> filteredTypes;

    /// <summary>
    /// Pending add and remove commands, kept in the order they happened; GetSaveDataList turns each
    /// into one JSON string. Cleared when the tree is rebuilt and when SetWidgetCurrentValue runs.
    /// </summary>
    private readonly List<Dictionary<string, string>> linkTreeModifiedValues;
    
    /// <summary>
    /// The groups bound to the tree view. Handlers copy it with ToList, change the copy, then clear
    /// and refill it, so the view only sees the finished, sorted result.
    /// </summary>
    private ObservableCollection<EditorLinksGroupItem> LinksTreeViewDataContext;
    /// <summary>
    /// WinINet call that reads cookies for a URL from the system cookie store; GetInternetCookie
    /// relies on it reporting the needed buffer size through the size argument.
    /// </summary>
    [DllImport ("wininet.dll", SetLastError = true)]
    public static extern bool InternetGetCookie (string url, string cookieName, StringBuilder cookieData, ref int size);
    /// <summary>
    /// The mediator is a shared instance, so every widget of this kind gets every link-added event;
    /// both handlers drop events whose parent item id is not this editor's item.
    /// </summary>
    public EditorLinksAttributeWidget ()
    {
      this.InitializeComponent (); 
      LinksTreeViewDataContext = new ObservableCollection<EditorLinksGroupItem> ();
      // These subscriptions last until CleanUp removes them; without that call the mediator keeps
      // this widget alive and keeps sending it events.
      WorkItemEventMediator.DefaultInstance.OnEditorLinksTabLinkAdded += LinksTab_OnNewLinkItemAdded;
      WorkItemEventMediator.DefaultInstance.OnEditorLinksTabCALMLinkAdded += LinksTabOnEditorLinksTabOslcLinkAddAdded;
      LinksTreeView.DataContext = LinksTreeViewDataContext;
      this.CommandBindings.Add (new CreateRemoveWorkItemLinkBinding ());
      ignoredTypes = new List<string> ();
      filteredTypes = new List<string> ();
      linkTreeModifiedValues = new List<Dictionary<string, string>> ();
    }

    /// <summary>
    /// Handles the Events when the tree view of Links is opening.
    /// </summary>
    /// <param name="sender">The object that sends this event</param>
    /// <param name="e">The Event args.</param>
    private void LinksTreeView_ContextMenuOpening (object sender, ContextMenuEventArgs e)
    {
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Entering LinksTreeView_ContextMenuOpening");
      // Only right-clicks that come from the custom tree open a menu; anything else is marked
      // handled so no menu appears.
      CustomTreeView treeView = e.Source as CustomTreeView;
      if ( treeView == null )
      {
        e.Handled = true;
        return;
      }
      // This early return leaves e.Handled unset, so WPF goes on with its default context menu
      // handling.
      if ( EditorTab == null || EditorTab.GetEditorData () == null )
      {
        return;
      }
      var editorData = EditorTab.GetEditorData ();
      ContextMenu linksContextMenu = new ContextMenu ();
      // With nothing selected the menu offers the add-link entries, filtered by the same
      // allow-list the add button uses.
      if (treeView.GetSelectedItems ().Count <= 0)
      {
        try
        {
          EditorLinksTabContextMenuUtil.AddLinksTreeViewContextMenu (sender as DependencyObject, linksContextMenu, editorData, filteredTypes);
          treeView.ContextMenu = linksContextMenu;
          // Manually open the contextmenu otherwise selection change events are fired
          treeView.ContextMenu.IsOpen = true;
        }
        catch (Exception ex)
        {
          ExceptionHandler.HandleException (this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.Editor_ContextMenu_Error, ex);
        }
      }
      else if ( treeView.GetSelectedItems().Count == 1 )
      {
        // A single selection contributes menu items for that one link; group headers are not
        // EditorLinksTreeItem, so right-clicking one adds nothing.
        var selectedItem = treeView.SelectedItem;
        if ( selectedItem is EditorLinksTreeItem )
        {
          try
          {
            var parent = ((EditorLinksTreeItem)selectedItem).Parent as EditorLinksGroupItem;
            if (parent == null)
            {
              return;
            }
            // The id stays null when the handle is neither a work item wrapper nor a string, for
            // example the return parameters stored by the OSLC add handler.
            string id = null;

            var handle = ((EditorLinksTreeItem)selectedItem).Handle;
            if (handle is WorkItemDisplayWrapper)
            {
              id = ((WorkItemDisplayWrapper) handle).WorkItemItemID;
            }
            else if (handle is string)
            {
              id = handle as string;  
            }
            treeView.ContextMenu = linksContextMenu; 
            // Work item links get the work item menu contributions; every other handle is wrapped
            // with the repository URI, group id and link URI so the generic link contributions can
            // act on it.
            if (handle is WorkItemDisplayWrapper)
            {
              ContextMenuHelper.ContributeItemsToContextMenu (Selection.CreateFromSingle (treeView, handle), linksContextMenu);
            }
            else
            {
              LinkElementWrapper wrapper = new LinkElementWrapper (editorData.Repository.ConnectionInfo.RepositoryURI, parent.LinksGroupItemId, id, ((EditorLinksTreeItem)selectedItem).LinkUri);
              ContextMenuHelper.ContributeItemsToContextMenu (Selection.CreateFromSingle (treeView, wrapper), linksContextMenu);
            }
            // Manually open the contextmenu otherwise selection change events are fired
            if ( treeView.ContextMenu.Items.Count > 0)
            {
              // The menu opens only when some contributor added entries; otherwise it is removed
              // so an empty menu never shows.
              treeView.ContextMenu.IsOpen = true;  
            }
            else
            {
              treeView.ContextMenu = null;
            }
          }
          catch (Exception ex)
          {
            ExceptionHandler.HandleException (this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.Editor_ContextMenu_Error, ex);
          }
        }
      }
      else
      {
          //Multi-select:
          //Are all selected items link items? 
        try
        {
          // For a multi-selection, every item must be a link item and every handle one kind. A mix
          // of work item and non-work item links contributes nothing, and the menu is dropped
          // below.
          List<object> selectedItems = treeView.GetSelectedItems ();

          //This operation only handles EditorLinksTreeItems. If it's not using them, then bail out.
          if ( ! AreAllElementsOfGivenType ( selectedItems, typeof( EditorLinksTreeItem ) ) )
          {
            return;
          }

          //Let's check the handle for the EditorLinksTreeItem. If it's a WorkItemDisplay, we'll pass through all the
          //WorkItems to the WorkItem context menu, and the user can operate on all the selected links there.
          List<object> linkWrapperObjects = new List<object> ( selectedItems.Count );

          // Returns without a menu if any selected link has lost its parent group.
          foreach (Object selectedItem in selectedItems)
          {
            EditorLinksTreeItem editorLinkTreeItem = (EditorLinksTreeItem) selectedItem;
            
            var parent = editorLinkTreeItem.Parent as EditorLinksGroupItem;
            if (parent == null)
            {
              return;
            }

            //Add the handle to the list of wrapper items
            linkWrapperObjects.Add (editorLinkTreeItem.Handle);
          }

            // The handle list was built in the same order as selectedItems, so index i in both
            // lists refers to the same tree item in the string branch below.
            treeView.ContextMenu = linksContextMenu; 

            //Try to contribute to the context menu from within the
            //extracted objects list:
            if ( AreAllElementsOfGivenType ( linkWrapperObjects, typeof( WorkItemDisplayWrapper ) ) )
            {
              var workItemDisplayWrappers = new List<WorkItemDisplayWrapper> ( linkWrapperObjects.Count );
              
              foreach (Object linkWrapperObject in linkWrapperObjects)
              {
                workItemDisplayWrappers.Add( linkWrapperObject as WorkItemDisplayWrapper );
              }

              ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<WorkItemDisplayWrapper>(treeView, workItemDisplayWrappers), linksContextMenu);
            }
            else if ( AreAllElementsOfGivenType ( linkWrapperObjects, typeof( string ) ) )
            {
              // Handles that are all strings become LinkElementWrappers, each one using the group
              // id of its own parent, so links from different groups can be selected together.
              List<LinkElementWrapper> linkWrappers = new List<LinkElementWrapper>(linkWrapperObjects.Count);

              for ( int i = 0; i < linkWrapperObjects.Count; i++ )
              {
                Object handle = linkWrapperObjects[i];
                Object selectedItem = selectedItems[i];
                EditorLinksTreeItem editorLinksTreeItem = (EditorLinksTreeItem) selectedItem;
                var parent = editorLinksTreeItem.Parent as EditorLinksGroupItem;
                if (parent == null)
                {
                  return;
                }

                String id = handle as string;
                LinkElementWrapper wrapper = new LinkElementWrapper (editorData.Repository.ConnectionInfo.RepositoryURI, parent.LinksGroupItemId, id, editorLinksTreeItem.LinkUri);
                linkWrappers.Add(wrapper);
              }

              ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<LinkElementWrapper>(treeView, linkWrappers), linksContextMenu);
            }

            // Manually open the contextmenu otherwise selection change events are fired
            if (treeView.ContextMenu.Items.Count > 0)
            {
              treeView.ContextMenu.IsOpen = true;
            }
            else
            {
              treeView.ContextMenu = null;
            }
        }
        catch (Exception ex)
        {
          ExceptionHandler.HandleException (this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.Editor_ContextMenu_Error, ex);
        }
      }
      // Reached after every branch that did not return early, so the tree's own context menu
      // handling never runs on top of the menu built here.
      e.Handled = true;
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Exiting LinksTreeView_ContextMenuOpening");
    }

    /// <summary>
    /// Returns false on the first null or non-matching item, and true for an empty list.
    /// IsAssignableFrom lets subclasses of the given type count as matches.
    /// </summary>
    private static bool AreAllElementsOfGivenType ( List<object> items, Type type )
    {
      foreach ( object item in items )
      {
        if ( item == null || ! type.IsAssignableFrom ( item.GetType () ) )
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Handles the Mouse right button down event on the links tree view.
    /// </summary>
    /// <param name="sender">The object that sends this event</param>
    /// <param name="e">The event args.</param>
    private void LinksTreeView_MouseRightButtonDown (object sender, MouseButtonEventArgs e)
    {
      // Selects the item under the pointer before the menu opens, so ContextMenuOpening sees the
      // right-clicked link as the selection.
      TreeViewItem treeViewItem = CustomTreeView.FindParentTreeViewItem (e.OriginalSource as DependencyObject);
      if (treeViewItem != null)
      {
        treeViewItem.IsSelected = true;
      }
    }

    private void LinksRemoveButton_Click (object sender, RoutedEventArgs e)
    {
      // Each selected link is removed on its own, and each removal adds its own remove command.
      // Items that are not links, such as group headers, are skipped.
      List<object> selectedItems = LinksTreeView.GetSelectedItems ();
      if (selectedItems != null && selectedItems.Count > 0)
      {
        foreach (object selectedItem in selectedItems)
        {
          var eLinkITem = selectedItem as EditorLinksTreeItem;
          if (eLinkITem != null)
          {
            // A work item wrapper handle means a link between work items; any other handle is
            // handled as a link to an outside resource in the else branch.
            var wrapper = eLinkITem.Handle as WorkItemDisplayWrapper;
            if (wrapper != null)
            {
              var selectedGroup = eLinkITem.Parent as EditorLinksGroupItem;
              if (selectedGroup != null)
              {
                try
                {
                  // selectedGroup.Remove runs first and the indexed group's Remove runs again
                  // afterwards. Both act on the same group, so the second call is expected to
                  // find nothing left to remove.
                  if (selectedGroup.Remove (eLinkITem))
                  {
                    // If no group in the bound collection has this id and end, FindIndex gives -1
                    // and the indexer throws. The catch below only traces that, and the command
                    // for this link is not recorded.
                    EditorTab.SetPageDirty (e);
                    // The index is looked up in the live collection on each pass, because RemoveAt
                    // below can shift it. Groups are matched on both id and end because one link
                    // type can appear once per end.
                    var index = LinksTreeViewDataContext.ToList().FindIndex(match => match.LinksGroupItemId == selectedGroup.LinksGroupItemId && match.IsEndSource == selectedGroup.IsEndSource);
                    LinksTreeViewDataContext[index].Remove (eLinkITem);
                    if (LinksTreeViewDataContext[index].SubItems.Count == 0)
                    {
                      LinksTreeViewDataContext.RemoveAt (index);
                    }
                    // Records a remove command keyed by the linked work item's item id, in the
                    // same shape used when such a link is added.
                    var map = EditorWorkItemUtils.CreateMapForLinksTree (selectedGroup.LinksGroupItemId, selectedGroup.Name, wrapper.WorkItemItemID, false, selectedGroup.IsEndSource);
                    AddToLinkTreeModifiedValues (map);
                  }
                }
                catch (Exception ex)
                {
                  // Failures are only traced, and the loop moves on to the next selected link.
                  RTCTrace.Msg (TraceLevel.Error, "Error during Links Remove Operation " + ex.Message);
                }
              }
            }
            else
            {
              var selectedGroup = eLinkITem.Parent as EditorLinksGroupItem;
              if (selectedGroup != null)
              {
                try
                {
                  if (selectedGroup.Remove (eLinkITem))
                  {
                    EditorTab.SetPageDirty (e);
                    var index = LinksTreeViewDataContext.ToList().FindIndex(match => match.LinksGroupItemId == selectedGroup.LinksGroupItemId && match.IsEndSource == selectedGroup.IsEndSource);
                    LinksTreeViewDataContext[index].Remove (eLinkITem);
                    if (LinksTreeViewDataContext[index].SubItems.Count == 0)
                    {
                      LinksTreeViewDataContext.RemoveAt (index);
                    }
                    // A link with no URI sends a null uri in its remove command.
                    string url = eLinkITem.LinkUri != null ? eLinkITem.LinkUri.OriginalString : null;
                    // Outside links are recorded with the URL and the displayed name as the
                    // comment, so the command matches the one the add handler wrote for the same
                    // link.
                    var map = CreateMapForCALMLinksOperation (selectedGroup.LinksGroupItemId, selectedGroup.Name, url, eLinkITem.Name, false, selectedGroup.IsEndSource);
                    AddToLinkTreeModifiedValues (map);
                    // When the picker check succeeds, directly or after sign-in, the save also
                    // asks for backlinks to be updated. An exception from the check skips this and
                    // is caught and traced below.
                    if (GetAuthinBrowser (url, selectedGroup.LinksGroupItemId))
                    {
                      EditorTab.GetEditorData().AdditionalSaveParams = "com.ibm.team.workitem.common.internal.updateBacklinks";
                    }
                  }
                }
                catch (Exception ex)
                {
                  RTCTrace.Msg (TraceLevel.Error, "Error during Links Remove Operation " + ex.Message);

                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Callback subscribed to that handles the custom event added to WorkItemEditor from OpenWorkItemPage for add new link item
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event argument</param>
    private void LinksTab_OnNewLinkItemAdded (object sender, EventArgs e)
    {
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Entering LinksTab_OnNewLinkItemAdded");
      // LinkFields is read before the null check on it further down, so an event whose LinkFields
      // is null throws here.
      var eventArgs = e as EditorLinksTabLinkAddedEventArgs;
      // Accept the event only if the widget exists in the current editor.
      if (eventArgs == null || EditorTab == null)
      {
        return;
      }
      var data = EditorTab.GetEditorData();
      string commandId = eventArgs.LinkFields.Id;
      bool isEndSource = eventArgs.LinkFields.IsSource;
      string parentItemId = eventArgs.ParentItemId;
      // Events raised for another open work item are ignored.
      if (data.ItemId != parentItemId )
      {
        return;
      }
      bool isModified = false;
      // Works on a copy; the bound collection is not touched until the rebuild at the end, so an
      // early return leaves the tree as it was.
      var list = LinksTreeViewDataContext.ToList();
      // Groups are matched on id and end together, because one link type can appear once for each
      // end.
      var masterItem = list.Find(match => match.LinksGroupItemId == commandId && match.IsEndSource == isEndSource);
      if ( masterItem == null )
      {
        var linkFields = eventArgs.LinkFields;
        if ( linkFields != null )
        {
          // A new group is made only from the event's link fields and is shown only if something
          // is added to it.
          masterItem = new EditorLinksGroupItem (linkFields.DisplayName, linkFields.Id, linkFields.IsSource, linkFields.IconUrl, null, linkFields);
        }
      }
      else
      {
        // An existing group is taken out of the copy and added back before sorting, so it is not
        // listed twice. isModified is set so it returns even if nothing new is added.
        list.Remove(masterItem);
        isModified = true;
      }

      if ( masterItem == null )
      {
        return;
      }
      try
      {
        // Work item links arrive as summaries; an untyped link (ItemType null) arrives as a
        // dictionary. Any other item type adds nothing here.
        if ( eventArgs.LinkFields.ItemType == "WorkItem" )
        {
          var dataList = eventArgs.LinksData as List<WorkItemSummary>;
          if ( dataList == null )
          {
            return;
          }
          foreach (WorkItemSummary summary in dataList)
          {
            // A link from the work item to itself is skipped.
            if (summary.ItemId != data.ItemId)
            {
              var resourceLocationUrl = WorkItemWebUrl.GetViewWorkItemWebUrl (summary.Id.ToString (),
                                                                              summary.ProjectArea.Parent);
              string comment = EditorWorkItemUtils.GetLinksTreeViewWorkItemDisplayComment (summary.Summary,
                                                                                           summary.Id,
                                                                                           summary.Type.DisplayName);
              WorkItemDisplayWrapper handle = EditorWorkItemUtils.GetWrapperObjectForEditorLinksTreeItem (summary,data.Repository, null);
              var eLinkItem = new EditorLinksTreeItem (comment, summary.Type.IconURL, resourceLocationUrl.WebURL, masterItem, handle);
              masterItem.Add (eLinkItem);
              var map = EditorWorkItemUtils.CreateMapForLinksTree(masterItem.LinksGroupItemId, masterItem.Name, summary.ItemId, true, isEndSource);
              AddToLinkTreeModifiedValues (map);
              isModified = true;
            }
          }
        }
        else if ( eventArgs.LinkFields.ItemType == null )
        {
          // The dictionary must hold the comment, uri and type keys. A missing key or a URI string
          // that Uri cannot parse throws, and the catch below traces it.
          var dataList = eventArgs.LinksData as Dictionary<string, string>;
          if ( dataList == null )
          {
            return;
          }
          EditorTab.SetPageDirty (e);
          // The type string becomes the item's handle, which is why the context menu and remove
          // code later treat string handles as links to outside resources.
          var eLinkItem = new EditorLinksTreeItem (dataList["comment"], null, new Uri( dataList["uri"]), masterItem, dataList["type"]);
          masterItem.Add ( eLinkItem );
          var map = EditorWorkItemUtils.CreateMapForRelatedLinksTree(masterItem.LinksGroupItemId, masterItem.Name, dataList["uri"], dataList["comment"], true, isEndSource);
          AddToLinkTreeModifiedValues(map);
          isModified = true;
        }
        // New items are added only when a link of the particular type has been added.
        if ( isModified )
        {
          // Example: groups A and C are shown and a link of type B arrives; B is added to the
          // copy, the copy is sorted to A, B, C, and the bound collection is refilled in that
          // order.
          EditorTab.SetPageDirty (e);
          list.Add (masterItem);
          // Sorting the link types.
          list.Sort (new EditorLinksGroupItemComparer ());
          // Clearing and refilling shows the sorted order in the tree; inserting into the bound
          // collection would keep the old order.
          LinksTreeViewDataContext.Clear ();
          foreach (EditorLinksGroupItem item in list)
          {
                LinksTreeViewDataContext.Add (item);
          }
        }
      }
      catch (Exception ex)
      {
        RTCTrace.Msg (TraceLevel.Error, "Exception while adding item to Link Tree" + ex.Message);
        return;
      }
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Exiting LinksTab_OnNewLinkItemAdded");
    }

    /// <summary>
    /// Callback subscribed to that handles the custom event added to WorkItemEditor from OpenWorkItemPage for add new link item
    /// </summary>
    /// <param name="sender">object which raised this event</param>
    /// <param name="e">EventArgs for relationship add event</param>
    private void LinksTabOnEditorLinksTabOslcLinkAddAdded (object sender, EventArgs e)
    {
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Entering LinksTabOnEditorLinksTabOslcLinkAddAdded");
      // The event carries a list of picked resources and the group id to add them to.
      var eventArgs = e as EditorLinksTabCALMLinkAddedEventArgs;
      // Accept the event only if the widget exists in the current editor.
      if (eventArgs == null || EditorTab == null)
      {
        return;
      }
      var data = EditorTab.GetEditorData();
      string commandId = eventArgs.LinkGroupId;
      List<OSLCLinkReturnParams> ids = eventArgs.WorkItemItemIds;
      bool isEndSource = eventArgs.IsEndSource;
      string parentItemId = eventArgs.ParentItemId;
      // Events raised for another open work item are ignored.
      if (data.ItemId != parentItemId )
      {
        return;
      }
      // Same snapshot, lookup and re-add steps as the work item handler above.
      var list = LinksTreeViewDataContext.ToList();
      var masterItem = list.Find(match => match.LinksGroupItemId == commandId && match.IsEndSource == isEndSource);
      if ( masterItem == null )
      {
        // A group not yet shown is created from the project area's related-type information. An
        // unknown group id returns without changes.
        var addRelatedTypesInformation = WorkItemEditorPresentation.DefaultInstance.GetAddRelatedTypesInformation(data.ProjectArea, true);
        if (addRelatedTypesInformation.ContainsKey(commandId))
        {
          var linkFields = addRelatedTypesInformation[commandId];
          masterItem = new EditorLinksGroupItem (linkFields.DisplayName, linkFields.Id, linkFields.IsSource, linkFields.IconUrl, null, linkFields);
        }
      }
      else
      {
        // An existing group is removed from the copy so the sorted re-add below does not list it
        // twice.
        list.Remove(masterItem);
      }

      if ( masterItem == null )
      {
        return;
      }
      try
      {
        // The page is marked dirty before any item is added, so it stays dirty even if a later
        // item throws.
        EditorTab.SetPageDirty (e);
        // Each picked resource becomes a link item whose handle is the return parameters, plus an
        // add command with its URL and label. A null list throws here and is only traced.
        foreach (OSLCLinkReturnParams param in ids)
        {
          var eLinkItem = new EditorLinksTreeItem (param.Label, null, new Uri (param.Url), masterItem, param);
          masterItem.Add ( eLinkItem );
          var map = CreateMapForCALMLinksOperation(masterItem.LinksGroupItemId, masterItem.Name, param.Url, param.Label, true, isEndSource);
          AddToLinkTreeModifiedValues (map);
          // Any outside link added asks the save to also update backlinks on the other side.
          data.AdditionalSaveParams = "com.ibm.team.workitem.common.internal.updateBacklinks";
        }
        // New items are added only when a link of the particular type has been added.
        list.Add (masterItem);
        // Sorting the link types.
        list.Sort (new EditorLinksGroupItemComparer ());
        // The group is re-added even when the list of ids is empty, so a new, empty group can
        // appear.
        LinksTreeViewDataContext.Clear ();
        foreach (EditorLinksGroupItem item in list)
        {
          LinksTreeViewDataContext.Add (item);
        }
        
      }
      catch (Exception ex)
      {
        RTCTrace.Msg (TraceLevel.Error, "Exception while adding item to Link Tree" + ex.Message);
        return;
      }
      RTCTrace.Msg (TraceLevel.Verbose, "EditorLinksAttributeWidget : Exiting LinksTabOnEditorLinksTabOslcLinkAddAdded");
    }

    /// <summary>
    /// Subscribed by Subscribe to Events method to handle mouse click
    /// </summary>
    /// <param name="sender">object which raised this event</param>
    /// <param name="e">EventAgs for mouseClick event</param>
    private void LinkAddButton_PreviewMouseLeftButtonDown (object sender, MouseButtonEventArgs e)
    {
      // The menu is rebuilt on every press, so it reflects the current editor data and allow-list.
      ContextMenu addLinksContextMenu = new ContextMenu ();
      OpenWorkItemEditorData editorData = EditorTab.GetEditorData();
      try
      {
        EditorLinksTabContextMenuUtil.AddLinksTreeViewContextMenu (sender as DependencyObject, addLinksContextMenu,  
                                                                   editorData, filteredTypes);
        LinkAddButton.ContextMenu = addLinksContextMenu;
        // Width is set to four times the button's width, so it follows the button's current layout
        // size.
        LinkAddButton.ContextMenu.Width = 4 * LinkAddButton.ActualWidth;
        // The opening handler closes the button's own right-click menu, so this list opens only
        // through the left press.
        LinkAddButton.ContextMenuOpening += LinkAddButton_ContextMenuOpening;
        LinkAddButton.ContextMenu.PlacementTarget = LinkAddButton;
        LinkAddButton.ContextMenu.Placement = PlacementMode.Left;
        // Both the menu and the service placement are set to Left so the menu opens beside the
        // button.
        ContextMenuService.SetPlacement (LinkAddButton, PlacementMode.Left);
        LinkAddButton.ContextMenu.IsOpen = true;
      }
      catch (Exception exception)
      {
        ExceptionHandler.HandleException (this, WorkItemUILibraryResources.ERROR_TITLE, WorkItemUILibraryResources.Editor_ContextMenu_Error, exception);
      }
    }

    /// <summary>
    /// Callback subscribed to for when the Context menu of link types needs to be open
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event argument</param>
    private void LinkAddButton_ContextMenuOpening (object sender, ContextMenuEventArgs e)
    {
      // Closes the menu and marks the event handled, so a right-click on the add button shows
      // nothing.
      LinkAddButton.ContextMenu.IsOpen = false;
      e.Handled = true;
    }
    #region Public Interface Implementations
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public void SubscribeToEvents ()
    {
      // Only the add button's left press is attached here; the mediator events are attached once,
      // in the constructor.
      LinkAddButton.PreviewMouseLeftButtonDown += LinkAddButton_PreviewMouseLeftButtonDown;
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public void UnSubscribeToEvents ()
    {
      LinkAddButton.PreviewMouseLeftButtonDown -= LinkAddButton_PreviewMouseLeftButtonDown;
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public IWorkItemEditorTab EditorTab { get; set; }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public string AttributeIdentifier { get ; set ; }
        
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public string WidgetIdentifier { get; set; }
   
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public bool IsModified { get; set; }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public bool IsValueSet { get; set; }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public TextBlock LabelContainer { get; set;}

    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public DetailsAttribute ControlAttribute { get; set; }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public TextBlock MessageBoard { get; set; }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public bool HasValidValue
    {
      // True once at least one group is shown; an empty group still counts.
      get { return LinksTreeViewDataContext != null && LinksTreeViewDataContext.Count > 0 ; }
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public virtual bool IsLabelOrientationHorizontal ()
    {
      return false;
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public bool HasIconDisplay()
    {
      return false;
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public virtual void SetWidgetDataContext (object context)
    {
      // Pending commands are dropped along with the tree, so a rebuild discards any unsaved link
      // changes kept here.
      LinksTreeViewDataContext.Clear();
      linkTreeModifiedValues.Clear();
      var links = new List<EditorLinksGroupItem>();
      // Retrieving the ignored link types, types based on work item type and filters types.
      UpdateIgnoredTypes();
      UpdateFilteredTypes();
      try
      {
        // Groups go into a local list and reach the bound collection only after sorting, so an
        // exception leaves the tree empty, not half filled.
        var relationshipData = EditorTab.GetEditorData().GetWorkItemLinkDataList();
        if ( relationshipData != null )
        {
          foreach (var data in relationshipData)
          {
            // A type is shown only if it has an id, is not ignored and passes the allow-list.
            if (data.Id != null && !ignoredTypes.Contains (data.Id) && IsApprovedByFilteredType(data.Id))
            {
              var group = new EditorLinksGroupItem ( data.DisplayName, data.Id, data.IsSource, data.IconUrl, null, data);
              var linkDataList = data.LinkDataList;
              if ( linkDataList != null )
              {
                foreach (LinkData linkData in linkDataList)
                {
                  // The handle is the link's target when it has one, else its item id; the menu
                  // and remove code choose their path by the handle's type.
                  object handle = (linkData.Target ?? linkData.ItemId);
                  // The web URI wins; if it is missing or not a well-formed absolute URI, the
                  // plain URL is used, and if both fail the item has no link URI.
                  Uri weburi = (linkData.Weburi != null && Uri.IsWellFormedUriString(linkData.Weburi, UriKind.Absolute)) ? new Uri(linkData.Weburi) : null;
                  if (weburi == null) weburi = (linkData.Url != null && Uri.IsWellFormedUriString(linkData.Url, UriKind.Absolute)) ? new Uri(linkData.Url) : null;
                  Uri resourceUrl = weburi;
                  // For untyped groups, a link with no item id and an empty title shows its URL;
                  // in every other case the title is used, even if empty.
                  string title = data.ItemType == null && linkData.ItemId == null && String.IsNullOrEmpty(linkData.Title) ? linkData.Url : linkData.Title;

                  // Titles can hold HTML; the plain-text form is shown, unless the conversion
                  // yields only whitespace, in which case the raw title is shown.
                  string html2string = HtmlToStringConverter.Convert(title);
                  EditorLinksTreeItem eLinkITem = new EditorLinksTreeItem(String.IsNullOrWhiteSpace(html2string) ? title : html2string, linkData.IconUri ?? data.IconUrl, resourceUrl, group, handle);
                  eLinkITem.HoverData = linkData.HoverData;
                  group.Add(eLinkITem);
                }
              }
              links.Add (group);
            }
          }
        }
        // Sorting uses the same comparer as the add handlers, so both paths give the same group
        // order.
        if (links.Count > 0)
        {
          links.Sort (new EditorLinksGroupItemComparer ());
          // Populating the existing links.
          foreach (var link in links)
          {
            LinksTreeViewDataContext.Add (link);
          }
        }
      }
      catch (Exception ex)
      {
        // Only traced; the tree stays empty.
        RTCTrace.Msg (TraceLevel.Error, " Error while populating links data " + ex.Message);
      }
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public virtual void SetWidgetCurrentValue (object context)
    {
      // Marks the value as set and drops pending commands, with the add button's handler detached
      // during the change.
      UnSubscribeToEvents (); 
      IsValueSet = true;
      linkTreeModifiedValues.Clear(); 
      SubscribeToEvents ();
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public void SetWidgetModifiedValue (object context)
    {
      UnSubscribeToEvents ();
      // Only a string-to-string map is accepted; it joins the pending commands and marks the page
      // dirty. Any other context is ignored.
      if (context != null && context is Dictionary<string, string>)
      {
        Dictionary<string, string> item = context as Dictionary<string, string>;
        if (item != null)
        {
          AddToLinkTreeModifiedValues (item);
          EditorTab.SetPageDirty (new EventArgs ());
        }
      }
      SubscribeToEvents ();
    }
    
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public virtual void UpdateSaveDataInEditorTab ()
    {
      // Each pending command goes to the editor tab as its own JSON string, in recorded order.
      string[] linksSaveList = GetSaveDataList ();
      if (linksSaveList != null && linksSaveList.Length > 0)
      {
        foreach (string saveData in linksSaveList)
        {
          EditorTab.UpdateSaveLinksData (saveData);
        }
      }
    }
  
    /// <summary>
    /// <see cref="IWorkItemEditorWidget"/>
    /// </summary>
    public void CleanUp ()
    {
      // Detaches both the button handler and the mediator handlers attached in the constructor.
      UnSubscribeToEvents();
      WorkItemEventMediator.DefaultInstance.OnEditorLinksTabLinkAdded -= LinksTab_OnNewLinkItemAdded;
      WorkItemEventMediator.DefaultInstance.OnEditorLinksTabCALMLinkAdded -= LinksTabOnEditorLinksTabOslcLinkAddAdded;
    }

    /// <summary>
    /// Example: adding a link on the source end gives cmd=addLink and end=source, plus type, name,
    /// uri and comment. Nulls are stored as they are.
    /// </summary>
    private static Dictionary<string,string> CreateMapForCALMLinksOperation (string type, string name, string uri, string comment, bool isAddTrue, bool source)
    {
      var map = new Dictionary<string, string>();
      if (isAddTrue)
      {
        map.Add ("cmd", "addLink");
      }
      else
      {
        map.Add ("cmd", "removeLink");
      }
      map.Add ("type", type);
      if (source)
      {
        map.Add ("end", "source");
      }
      else
      {
        map.Add ("end", "target");
      }
      map.Add ("name", name);
      map.Add ("uri", uri);
      map.Add ("comment", comment);
      return map;
    }

    #endregion End of Public interface implementations

    /// <summary>
    /// If the user clicks on a link in the editor link widget we want to take the url provided
    /// and open it.
    /// </summary>
    /// <param name="sender">The object sending this event</param>
    /// <param name="e">The Event Arguments</param>
    private void Hyperlink_Click (object sender, RoutedEventArgs e)
    {
      // Only clicks whose original source is a Hyperlink are handled; a null NavigateUri does
      // nothing.
      var hyperlink = e.OriginalSource as Hyperlink;
      if (hyperlink == null)
      {
        return;
      }
      // Errors from opening the artifact are traced and not shown to the user.
      var destination = hyperlink.NavigateUri;
      try
      {
        if (destination != null)
        {
          RTCTrace.Msg (TraceLevel.Info, "EditorLinksAttributeWidget: Clicked link in work item editor " + destination);
          OpenArtifactUtil.OpenArtifact(sender as DependencyObject, destination.ToString());
        }
      }
      catch (Exception ex)
      {
        RTCTrace.Msg (TraceLevel.Error, ex.Message);
        return;
      }
    }

    private void LinksTreeView_ToolTipOpening (object sender, ToolTipEventArgs e)
    {
      // Always handled, so the default tooltip never shows; link items get a rich hover in its
      // place.
      e.Handled = true;
      TreeViewItem item = e.OriginalSource as TreeViewItem;
      if (item != null && item.Header is EditorLinksTreeItem)
      {
        var treeItem = item.Header as EditorLinksTreeItem;
        Point position = this.PointToScreen(Mouse.GetPosition(item));
        String icon = null;
        if (treeItem.Icon != null)
        {
          icon = treeItem.Icon.ToString();
        }
        if (treeItem.HoverData != null)
        {
          // Hover data that needs sign-in is fetched again through the repository, and the result
          // replaces the stored data. Otherwise the stored data is shown as it is. Links without
          // hover data show nothing.
          if (treeItem.HoverData.RequiresAuthentication)
          {
            treeItem.HoverData = RichHoverUtil.ShowHover(EditorTab.GetEditorData().Repository, treeItem.LinkUri.ToString(), icon, treeItem.Name, position);
          }
          else
          {
            RichHoverUtil.ShowHover(treeItem.HoverData, position);
          }
        }
      }
    }

    #region Private methods
    
    /// <summary>
    /// Gets the filtered link types from work item type
    /// These will be filtered while displaying
    /// </summary>
    private void UpdateIgnoredTypes ()
    {
      // Rebuilt from scratch each time, so calling this twice never duplicates entries.
      ignoredTypes.Clear();
      ignoredTypes.Add ("com.ibm.team.workitem.linktype.attachment");
      ignoredTypes.Add ("com.ibm.team.workitem.linktype.timeSheetEntry");

    }
    
    /// <summary>
    /// Gets the list of approved link types for this attribute from the work items type 
    /// </summary>
    private void UpdateFilteredTypes ()
    {
      filteredTypes.Clear();
      // The filter property has the form "[a, b]". An empty or missing value leaves the allow-list
      // empty, which approves every type.
      string filterProperty = ControlAttribute.GetProperty("linkTypeFilter");
      if (String.IsNullOrEmpty(filterProperty))
      {
        return;
      }
      // Example: "[a, b, a]" becomes "a, b, a", is split on commas and trimmed, and gives the list
      // a, b, because duplicates are skipped.
      filterProperty = filterProperty.Trim (new char[]{'[',']'});
      var attributes = filterProperty.Split (new char[]{','});
      foreach (string attribute in attributes)
      {
        var attrTrim = attribute.Trim();
        if (!filteredTypes.Contains (attrTrim))
        {
          filteredTypes.Add(attrTrim);
        }
      } 
    }

    /// <summary>
    /// Is the given link type approved by the work items attribute link type filter property
    /// </summary>
    private bool IsApprovedByFilteredType (string id)
    {
      // An empty allow-list approves everything; otherwise the id must match an entry exactly.
      return filteredTypes.Count <= 0 || filteredTypes.Contains (id);
    }
    
    /// <summary>
    /// Updates the modified Tree Values
    /// </summary>
    /// <param name="linkgroup">Link type and added links</param>
    private void AddToLinkTreeModifiedValues (Dictionary<string, string> linkgroup)
    {
      // Dictionary uses reference equality here, so only the same map instance is moved to the
      // end; a separate map with equal contents is added again.
      if (linkTreeModifiedValues.Contains (linkgroup))
      {
        linkTreeModifiedValues.Remove (linkgroup);
      }
      linkTreeModifiedValues.Add (linkgroup);
    }

    /// <summary>
    /// Gets the data for links widget to save.
    /// </summary>
    /// <returns>Links data to be saved from widget</returns>
    private string[] GetSaveDataList ()
    {
      if (linkTreeModifiedValues != null && linkTreeModifiedValues.Count > 0)
      {
        // The array is sized to all commands, but null or empty maps are skipped and leave null
        // entries at the end, which the caller passes on as they are.
        var arr = new string[linkTreeModifiedValues.Count];
        int index = 0;
        foreach (Dictionary<string, string> item in linkTreeModifiedValues)
        {
          // Each map becomes a flat JSON object with one property per key.
          if (item != null && item.Count > 0)
          {
            var keys = item.Keys;
            var jsonObject = new JSONObject();
            foreach (string key in keys)
            {
              jsonObject.Put(key, item[key]);
            }
            arr[index++] = jsonObject.ToString(false);
          }
        }
        // Returns null, not an empty array, when there are no pending commands.
        return arr;
      }
      return null;
    }

    private bool GetAuthinBrowser(string uriString, string type)
    {
      // Returns true when the picker descriptions for the URL and link type load, either directly
      // or after the sign-in in HandleAuthentication. Other exceptions go to the caller.
      var workitemClient = WorkItemClient.GetCALMService(EditorTab.GetEditorData().Repository);
      ParmsGetCALMPickerDescription param = new ParmsGetCALMPickerDescription
                                      {
                                        projectAreaItemId = EditorTab.GetEditorData().ProjectArea.DTO.ItemId,
                                        serviceDocumentUrl = uriString,
                                        itemLinkType = type
                                      };
      try
      {
        // A successful call means no sign-in is needed.
        workitemClient.getAllPickerDescriptions(param);
        return true;
      }
      catch (OSLCTeamRepositoryException ex)
      {
       // Only an OSLC repository failure leads to the sign-in path; its result decides whether
       // backlinks are updated.
       return HandleAuthentication(ex,workitemClient,param);
      }
    }

    private bool HandleAuthentication(OSLCTeamRepositoryException exp, ICALMFoundationRestService workitemClient, ParmsGetCALMPickerDescription param)
    {
      // Reads the sign-in URL from a response header, takes the OAuth values from its query, signs
      // in, and retries the picker call with those values.
      if (exp == null)
      {
        return false;
      }
        var response = exp.httpResponse;
        // The header value may be HTML-encoded and URL-encoded, so it is converted to text, then
        // decoded.
        var provider = response.Headers.Get("X-jazz-web-oauth-url");
        string relatedServiceUrl = HttpUtility.UrlDecode(HtmlToStringConverter.Convert(provider));
      // The decoded URL must hold exactly two '?'; example: "a?b?x=1&y=2" splits into a, b and
      // x=1&y=2, and the last part holds the OAuth values. Any other count returns false.
      var first=relatedServiceUrl.Split('?');
      if (first.Length == 3)
      {
        var queryString = first[2];
        // Each pair must hold an '=' and each key may appear only once; otherwise the index or Add
        // throws out of this method.
        var queryParam = queryString.Split ('&');
        var paramCollection = new Dictionary<string, string>();
        foreach (var param1 in queryParam)
        {
          var test = param1.Split ('=');
          // Only the token, the token secret and the provider are copied into the retry
          // parameters; the provider value is decoded once more.
          paramCollection.Add (test[0],test[1]);
        }
        if (paramCollection.ContainsKey ("oauth_token"))
        {
          param.oauth_token = paramCollection["oauth_token"];
        }
        if (paramCollection.ContainsKey ("request_token_secret"))
        {
          param.request_token_secret = paramCollection["request_token_secret"];
        }
        if(paramCollection.ContainsKey("oauth_provider"))
        {
            param.oauth_provider=HttpUtility.UrlDecode(paramCollection["oauth_provider"]);
        }

        try
        {
          // A cookie already in the system store for the provider means a session exists, so the
          // dialog is only shown briefly, not used to collect a cookie.
          var cookie = GetInternetCookie (param.oauth_provider);
          if (!string.IsNullOrEmpty (cookie))
          {
            // Joins the first and last parts, dropping the middle part of the split URL.
            var uri = first[0] + "?" + first[2];
            ShowandCloseAuthenticationDialog (this.Parent, uri);
          }
          else
          {
            // With no stored cookie, a cookie cached for the provider is reused, and the browser
            // dialog opens only when none is cached.
            GetAuthenticatedUri(this.Parent,provider,true,param.oauth_provider); 
          }
          // Retried with the OAuth values set above; a second failure falls to the catch below.
          workitemClient.getAllPickerDescriptions(param);
          return true;
        }
        catch (OSLCTeamRepositoryException)
        {
          // The cache is skipped this time, so the user signs in again in the browser, and the
          // call is tried once more; a third failure goes to the caller.
          GetAuthenticatedUri (this.Parent, provider, false, param.oauth_provider);
          workitemClient.getAllPickerDescriptions (param);
          return true;
        }
      }
      return false;
    }

    string GetAuthenticatedUri (DependencyObject parent, string oauthUri,bool isCachetrue,string provider)
    {
     // Returns the cookie and stores it for the provider, or null when none is found;
     // HandleAuthentication does not use the returned value.
     string cookie = string.Empty;
     string cookieFromList=string.Empty;
      
      // The shared map is only read when the caller allows the cache.
      if ( isCachetrue )
      {
          RelatedChangeRequestCookieMap.map.TryGetValue (provider, out cookieFromList);
      }
      if (string.IsNullOrEmpty (cookieFromList))
      {
        ThreadStart startTask = delegate
                                  {
                                    cookie = ShowPickerInUIThread (oauthUri);
                                  };
        // Dispatcher.Invoke blocks until the dialog code has run on the UI thread, so cookie is
        // set before the check below.
        parent.Dispatcher.Invoke (DispatcherPriority.Input, startTask);
      }
      else
      {
        cookie = cookieFromList;
      }
      if ( !string.IsNullOrEmpty(cookie))
      {
          // Replaces any earlier cookie for the provider, so the map holds at most one per
          // provider.
          if (RelatedChangeRequestCookieMap.map.ContainsKey(provider))
              RelatedChangeRequestCookieMap.map.Remove(provider);
          RelatedChangeRequestCookieMap.map.Add(provider, cookie);
          return cookie;
      }
      return null;
    }

    private void ShowandCloseAuthenticationDialog (DependencyObject parent, string oauthUri)
    {
      // Runs the dialog on the UI thread and throws away the cookie it returns.
      parent.Dispatcher.Invoke (DispatcherPriority.Input, new ThreadStart (() => ShowPickerInUIThread (oauthUri)));
    }

    private static string ShowPickerInUIThread (string oauthUri)
    {
      // Shows a browser dialog at the URL and returns the cookie it collected.
      WebBrowserDialog webBrowserDialog = new WebBrowserDialog ();
      webBrowserDialog.show(oauthUri);
      return webBrowserDialog.ResultCookie; 
    }

    /// <summary>
    /// Looks for a session cookie for the URL in the system cookie store, going down the path until
    /// one level reports data. Returns an empty string when the URL is empty or nothing is found.
    /// </summary>
    private static string GetInternetCookie(string uri)
    {
      if (string.IsNullOrEmpty (uri))
      {
        return string.Empty;
      }

      // A size of zero with an empty buffer makes each call report only the size it needs, which
      // the loop uses as its found test.
      int cookieCapacity = 0;
      int segmentIndex = 0;
      StringBuilder stringBuilder = new StringBuilder (cookieCapacity);
      Uri newUri = new Uri(uri);
      string[] uriSegments = uri.Split(new[] { newUri.AbsolutePath }, StringSplitOptions.RemoveEmptyEntries);
      string incrementUri=uriSegments[0];
      // A failing lookup at one level is ignored so that deeper levels can still be tried.
      do 
      {
        try
        {
          InternetGetCookie (incrementUri, null, stringBuilder, ref cookieCapacity);
        }
        catch (Exception)
        {
            // The lookup may fail at one level of the url path but succeed at a lower part of the path.
        }
        // The next segment is added only when nothing was found, so incrementUri stays at the
        // level that reported data.
        if (cookieCapacity == 0 )
        {
          incrementUri = incrementUri + newUri.Segments[segmentIndex++];
        }
      } while (cookieCapacity <1 && segmentIndex != newUri.Segments.Length);
      // A second call with a buffer of the reported size reads the cookie data at the level that
      // was found.
      if (cookieCapacity > 0)
      {
        stringBuilder = new StringBuilder (cookieCapacity);
        InternetGetCookie(incrementUri, null, stringBuilder, ref cookieCapacity);
        var cookieData = stringBuilder.ToString();
        // Only data that holds a session cookie marker is returned; other cookies give an empty
        // string.
        if (!string.IsNullOrEmpty (cookieData) && cookieData.Contains ("JSESSION"))
          return stringBuilder.ToString ();
      }
      return string.Empty;
    }
    #endregion
  }
}
