/*
 * Shows a work item's contributor-list attribute (subscribers, or upvoters when the attribute
 * identifier is the voting one) as a tree of WorkItemContributorWrapper items sorted by user name,
 * and turns edits into save data for the editor tab. SetWidgetDataContext clears the list and
 * SetWidgetCurrentValue fills it from a ListDTO of ContributorDTO items. Both detach the tab's
 * property-change handler while they work and attach it again at the end. Changes come from the
 * add dialog, the remove button, the mediator handler (vote toggles, and comments when
 * auto-subscribe is on) and SetWidgetModifiedValue, which only records item IDs in a side list.
 * When any of these changes something, it sets IsModified. UpdateSaveDataInEditorTab then sends
 * the shown IDs plus the recorded ones as one JSON array and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

using com.ibm.team.repository;
using com.ibm.team.repository.common;

using com.ibm.team.repository.common.util;
using com.ibm.team.repository.client;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.client;


using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;


using com.ibm.team.foundation.json;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.workitemhistory.events;
using com.ibm.team.workitem.rest.dto;

using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.editors.openworkitem;


using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.foundation.ui;

using System.Windows.Threading;
using com.ibm.team.process.ui;
using com.ibm.team.process.client;
using Object = System.Object;
 

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorSubscribersWidget.xaml
    /// </summary>
    public partial class EditorSubscribersWidget : System.Windows.Controls.UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Item IDs passed in through SetWidgetModifiedValue. They are never shown in the tree, but
        /// UpdateSaveDataInEditorTab appends them to the saved array. An ID already in the list is
        /// not added again.
        /// </summary>
        private List<string> implicitelyAddedSubscribers;

        /// <summary>
        /// Collection bound to the tree view. Its count drives HasValidValue, and every displayed
        /// subscriber lives here.
        /// </summary>
        private ObservableCollection<WorkItemContributorWrapper> SubscribersWidgetViewDataContext;

        public EditorSubscribersWidget()
        {
            InitializeComponent();
            SubscribersWidgetViewDataContext = new ObservableCollection<WorkItemContributorWrapper>();
            // The binding is made once, so later code clears and refills this same collection
            // instead of replacing it; a new instance would leave the tree showing the old one.
            SubscribersTreeView.DataContext = this.SubscribersWidgetViewDataContext;
            implicitelyAddedSubscribers = new List<string>();
        }

          
        #region GUI EVENT HANDLERS
        private void SubscribersAddButton_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget : Entering SubscribersAddButton_Click");

            // The dialog needs the editor data's repository, so without editor data the click does
            // nothing.
            if ((EditorTab==null) || (EditorTab.GetEditorData()==null))
            {
                return;
            }

            OpenWorkItemEditorData editorData = EditorTab.GetEditorData();

            ContributorSelectionDialog dialog = new ContributorSelectionDialog(this, editorData.Repository, true, 
                com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.ContributorSelectionDialog_TITLE,
                com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Editor_Subscribers_AddSubscriberComment, 
                "");

            WPFUtil.ShowModalDialog(dialog);
            try
            {
                // Only an OK result (true) goes on; false or null leaves the list unchanged.
                if (dialog.DialogResult == true)
                {
                    List<ContributorWorkingCopy> selectedContributors = dialog.GetSelectedContributors();
                    if (    (selectedContributors!=null) && 
                            (selectedContributors.Count>0))
                    {
                        foreach (ContributorWorkingCopy selectedContributor in selectedContributors)
                        {
                            // The snapshot is taken again for each pick, because
                            // AddSortedSubscriberList has refilled the collection after the
                            // previous pick. That way a contributor added a moment ago is seen by
                            // the duplicate check below.
                            List<WorkItemContributorWrapper> newList = SubscribersWidgetViewDataContext.ToList();

                            // Duplicates are found by ItemId alone. A contributor who is already
                            // listed is skipped without marking the page dirty.
                            if (!(newList.Exists(match => match.ItemId == selectedContributor.ItemId)))
                            {
                               EditorTab.SetPageDirty(e);
                               IsModified = true;
                               // Dialog picks are given no location URI, unlike entries loaded in
                               // SetWidgetCurrentValue.
                               WorkItemContributorWrapper newAddedWrapper = new WorkItemContributorWrapper(
                                   editorData.Repository.ConnectionInfo.RepositoryURI,                                            
                                   selectedContributor.Name, selectedContributor.UserId, 
                                   selectedContributor.ItemId, null, selectedContributor.EmailAddress);
                          
                                newList.Add(newAddedWrapper);
                                AddSortedSubscriberList(newList);
                             
                                // The list has just been rebuilt, so removal stays disabled until
                                // the Selected handler enables it on a new selection.
                                SubscribersRemoveButton.IsEnabled = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced. Contributors added before the failing one stay in the
                // list.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, " Error in Adding new subscriber " + ex.Message);
            }

          
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget : Exiting SubscribersAddButton_Click");
        }

        private void SubscribersRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget : Entering SubscribersRemoveButton_Click");
            // Several items can be selected. Items that are not contributor wrappers are skipped
            // in the loop.
            List<Object> items = SubscribersTreeView.GetSelectedItems();
            if ((items != null) && (items.Count > 0))
            {
                foreach (Object item in items)
                {
                    WorkItemContributorWrapper subscriberWrapper = item as WorkItemContributorWrapper;
                    if (subscriberWrapper != null)
                    {
                        // The page is marked dirty once per removed wrapper, so an empty or
                        // non-wrapper selection changes nothing.
                        EditorTab.SetPageDirty(e);
                        IsModified = true;
                        SubscribersWidgetViewDataContext.Remove(subscriberWrapper);
                    }
                }
                SubscribersRemoveButton.IsEnabled = false;
            }

            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget : Exiting SubscribersRemoveButton_Click");
         }

        private void LinksTab_SubscribersTreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Create a custom context menu based on the selection:
            CustomTreeView treeView = e.Source as CustomTreeView;
            if (treeView == null) return;
            // With no selection or several selected items the event is left unhandled, so the
            // default menu opens.
            if (treeView.GetSelectedItems().Count != 1) return;    // Not exactly one item selected -> use default context menu
            Object selectedItem = treeView.SelectedItem;
            if (selectedItem is WorkItemContributorWrapper)
            {
                WorkItemContributorWrapper wrapper = (WorkItemContributorWrapper)selectedItem;
                ContextMenu menu = new ContextMenu();
               
                // A new menu is built each time from the single selected wrapper, with items
                // supplied by ContextMenuHelper.
                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(treeView, wrapper), menu);
                treeView.ContextMenu = menu;

                // The menu is assigned inside the opening event, and that event is marked handled
                // below, so it is opened here directly.
                treeView.ContextMenu.IsOpen = true;                         // Open the menu explicitly
                treeView.ContextMenu.IsEnabled = true;
            }
            // This is reached for any single selection, so a single item that is not a wrapper
            // suppresses the menu entirely.
            e.Handled = true;
        }

        private void LinksTab_SubscribersTreeView_Selected(object sender, RoutedEventArgs e)
        {
            // Any selection enables removal, and the remove handler ignores items that are not
            // wrappers.
            SubscribersRemoveButton.IsEnabled = true;
        }
        #endregion

        #region IPresentationControl implementation 
      
        /////////////SUBSCRIBE AND UNSUBSCRIBE TO EVENTS //////// 
        public void SubscribeToEvents()
        {
            // Each call adds one more registration, so every caller pairs it with
            // UnSubscribeToEvents to keep exactly one. Needs EditorTab to be set.
            this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged +=
                new EventHandler(PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged);
        }
        
        public void UnSubscribeToEvents()
        {
            // Removing an equal delegate (same target and method) detaches the handler; removing
            // one that isn't attached does nothing.
            this.EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -=
                new EventHandler(PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged);
        }
        /////////////END SUBSCRIBE AND UNSUBSCRIBE TO EVENTS //////// 

        public bool HasIconDisplay()
        {
            return false;
        }
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();
            SubscribersRemoveButton.IsEnabled = false; 
            // Only the shown list is cleared here; the IDs recorded by SetWidgetModifiedValue are
            // kept.
            SubscribersWidgetViewDataContext.Clear();
            // AttributeIdentifier must already be set. For the upvoters attribute the add and
            // remove buttons are hidden, so that list changes only through vote events.
            if (this.AttributeIdentifier.Equals("com.ibm.team.workitem.attribute.voting.upvoters"))
            {
                ButtonsStack.Visibility = Visibility.Collapsed;
                ButtonsStack.MinWidth = 0;
            }
            this.IsModified = false; 
            SubscribeToEvents(); 
        }

        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();
            ListDTO dto = context as ListDTO;
            // Unlike the add handler, this reads the editor data without a null check, so it must
            // already exist.
            string repositoryURI = EditorTab.GetEditorData().Repository.ConnectionInfo.RepositoryURI;

            // A null or empty DTO leaves the current list and IsValueSet as they are.
            if ((dto != null) && (dto.Items != null) && (dto.Items.Length>0))
            {
                List<WorkItemContributorWrapper> addedContributors = new List<WorkItemContributorWrapper>();
                for (int i = 0; i < dto.Items.Length; i++)
                {
                    // Items that are not ContributorDTO are skipped.
                    ContributorDTO contributor = dto.Items[i] as ContributorDTO;
                    if (contributor != null)
                    {
                        WorkItemContributorWrapper wrapper = new WorkItemContributorWrapper(            repositoryURI, 
                                                                        contributor.Name,
                                                                        contributor.UserId, 
                                                                        contributor.ItemId,
                                                                        contributor.LocationUri,
                                                                        contributor.EmailAddress);
                        addedContributors.Add(wrapper);
                    }
                }

                if (addedContributors.Count > 0)
                {
                    AddSortedSubscriberList(addedContributors);
                }
                // Set even if none of the items was a contributor.
                this.IsValueSet = true;
            }
            // A freshly loaded value counts as unmodified, so nothing is saved until the user or
            // an event changes it.
            this.IsModified = false;
           SubscribeToEvents();
        }

        /// <summary>
        /// Records the contributor's ItemId for saving and marks the page dirty, without changing
        /// the visible list. Contexts that are not a Contributor are ignored.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            Contributor newContributor = context as Contributor;

            if (newContributor != null)
            {
                if (!implicitelyAddedSubscribers.Contains(newContributor.ItemId))
                {
                    implicitelyAddedSubscribers.Add(newContributor.ItemId); 
                }

                this.IsModified = true;
                EditorTab.SetPageDirty(new EventArgs());
                       
            }
        }
       
        /// <summary>
        /// Builds the saved array from the shown IDs in display order, then appends recorded IDs
        /// not already present. Example: shown [A, B] and recorded [B, C] give [A, B, C]. Does
        /// nothing unless IsModified is set.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            if (!IsModified)
            {
                return;
            }

            try
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget: Entering - UpdateSaveDataInEditorTab ");
                com.ibm.team.foundation.json.JSONArray jsonArray = new com.ibm.team.foundation.json.JSONArray();

                foreach (WorkItemContributorWrapper wrapper in SubscribersWidgetViewDataContext)
                {
                    jsonArray.Add(wrapper.ItemId);
                }

                if ((implicitelyAddedSubscribers != null) && implicitelyAddedSubscribers.Count > 0)
                {
                    foreach (string addItemId in implicitelyAddedSubscribers)
                    {
                        if (!jsonArray.Contains(addItemId))
                        {
                            jsonArray.Add(addItemId);
                        }
                    }
                }

                // The whole list is sent as the JSON text of the array, keyed by this widget's
                // attribute identifier.
                this.EditorTab.UpdateSaveAttributeData(this.AttributeIdentifier, jsonArray.ToString());
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "EditorSubscribersWidget: Exiting - UpdateSaveDataInEditorTab ");
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, ex.Message);
            }
            // Cleared even after a caught failure, so a later call saves nothing until another
            // change sets the flag again.
            this.IsModified = false;
        }
        #endregion

        #region  IPresentationControl properties 
        public IWorkItemEditorTab EditorTab { get; set; }
        public String AttributeIdentifier { get; set; }
        public String WidgetIdentifier { get; set; }
        public Boolean IsModified { get; set; }
        public Boolean IsValueSet { get; set; }
        public TextBlock LabelContainer { get; set; }
        public DetailsAttribute ControlAttribute { get; set; }
        public TextBlock MessageBoard { get; set; }
        public Boolean HasValidValue
        {
            get
            {
                // Only displayed entries count; IDs recorded by SetWidgetModifiedValue do not.
                return SubscribersWidgetViewDataContext != null && SubscribersWidgetViewDataContext.Count > 0;
            }
        }

        public virtual Boolean IsLabelOrientationHorizontal()
        {
            return false;
        }
        #endregion

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #region Helper
        /// <summary>
        /// Clears the bound collection, sorts the input list in place by user name and copies it
        /// in. Example: an input of [Baker, Adams] shows Adams, then Baker. Null or empty input
        /// leaves the tree empty.
        /// </summary>
        private void AddSortedSubscriberList(List<WorkItemContributorWrapper> inputList)
        {
            SubscribersWidgetViewDataContext.Clear();
            if ((inputList != null) && inputList.Count>0)
            {
                IComparer<WorkItemContributorWrapper> sortComparer = new EntryComparer();
                inputList.Sort(sortComparer);

                foreach (WorkItemContributorWrapper wrapper in inputList)
                {
                   SubscribersWidgetViewDataContext.Add(wrapper);
                }
            }
        }
        #endregion 

        #region WIDGET EVENT HANDLERS
        /// <summary>
        /// Reacts to attribute changes on this editor's own work item. When the upvoters widget
        /// gets the votes attribute, or the comments attribute arrives while the auto-subscribe
        /// preference is on, the logged-in user is added on a value of true and removed on false.
        /// Anything else just re-sorts the list without marking it modified.
        /// </summary>
        private void PropertyValueChangedEventMediator_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs eargs = e as WorkItemAttributePropertyChangedEventArgs;
            // The change needs a typed argument with both an attribute id and a value; anything
            // else is ignored.
            if ((eargs == null) || (string.IsNullOrEmpty(eargs.PropertyAttributeId)) || (string.IsNullOrEmpty(eargs.PropertyAttributeValue)))
            {
                return;
            }
        
            if (eargs.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            { 
                if (              
                    (
                     (this.AttributeIdentifier.Equals("com.ibm.team.workitem.attribute.voting.upvoters")) && 
                     (eargs.PropertyAttributeId.Equals("com.ibm.team.workitem.kind.internal.votes")) )
                    ||
                     ( (eargs.PropertyAttributeId.Equals("internalComments")) && ClientEnvironment.CurrentPreferenceProvider.AutoSubscribeOnComment)
                     )
                {
                    // The current user is looked up on each matching event and assumed to be
                    // non-null.
                    Contributor currentContributor = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(EditorTab.GetEditorData().Repository);
                    List<WorkItemContributorWrapper> newList = SubscribersWidgetViewDataContext.ToList();

                    int index = newList.FindIndex(match => match.ItemId == currentContributor.ItemId);
                    // Compared without regard to case, so "True", "true" and "TRUE" all add the
                    // user, and only when the user is absent (index below 0).
                    if ((eargs.PropertyAttributeValue.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase)) && (index<0))
                    {
                        WorkItemContributorWrapper newAddedWrapper = new WorkItemContributorWrapper(EditorTab.GetEditorData().Repository.ConnectionInfo.RepositoryURI, currentContributor.Name, currentContributor.UserId,  currentContributor.ItemId, null, currentContributor.EmailAddress);
                        newList.Add(newAddedWrapper);
                        IsModified = true;
                    }
                    else if ((eargs.PropertyAttributeValue.Equals(false.ToString(), StringComparison.InvariantCultureIgnoreCase)) && (index>=0))
                    {
                        // A removal marks the widget modified, so it is saved like an addition.
                        newList.RemoveAt(index);
                        IsModified = true;
                       
                    }
                    // Reached on every matching event, so the list is rebuilt and sorted even when
                    // nothing was added or removed.
                    AddSortedSubscriberList(newList);
                }        
            }
        }
        #endregion

        /// <summary>
        /// create a helper class for sorting a list of wrappers based an their user name 
        /// </summary>
        private class EntryComparer : IComparer<WorkItemContributorWrapper>
        {
            #region IComparer<WorkItemContributorWrapper> members
            /// <summary>
            /// Null entries sort first. Otherwise the order is culture-sensitive String.CompareTo
            /// on UserName, e.g. "Adams" before "Baker".
            /// </summary>
            public int Compare(WorkItemContributorWrapper x, WorkItemContributorWrapper y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }

                string xName = x.UserName;
                string yName = y.UserName; 
                return xName.CompareTo(yName);
            }
            #endregion
        }

       
    }
}
