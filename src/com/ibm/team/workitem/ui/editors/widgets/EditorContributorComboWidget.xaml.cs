using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.workitemhistory.events;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorContributorComboWidget.xaml
    /// </summary>
    public partial class EditorContributorComboWidget : UserControl, IWorkItemEditorWidget
    {
        #region Global variables

        /// <summary>
        /// Upper bound on the people entries kept in the combo; the "More..." entry is added after
        /// the cut, so up to 13 items can show.
        /// </summary>
        private const int MaxDisplayedComboBox = 12;

        /// <summary>
        /// Bound as the combo's DataContext in the constructor, so it is cleared and refilled in
        /// place rather than replaced, which would break the binding.
        /// </summary>
        private ObservableCollection<UIItemDTO> ComboDataContextView = null;
        /// <summary>
        /// Backing list whose order matches the combo items after each rebuild, which
        /// FindOwnerIndex relies on to turn an id into a SelectedIndex.
        /// </summary>
        private List<UIItemDTO> contributorList = null;
        private UIItemDTO currentContributor = null;
        #endregion

        public EditorContributorComboWidget()
        {
            InitializeComponent();
            ComboDataContextView = new ObservableCollection<UIItemDTO>();
            ContributorComboBox.DataContext = ComboDataContextView;
            contributorList = new List<UIItemDTO>();
        }

        /// <summary>
        /// Implementing the interface.
        /// </summary>
        public void SubscribeToEvents()
        {
            // SubscribeToEvents is called at the end of every value setter, so each call must be
            // paired with UnSubscribeToEvents or the handlers get attached twice.
            ContributorComboBox.SelectionChanged += ContributorComboBox_SelectionChanged;
            EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged += EditorContributorComboWidget_OnEditorAttributePropertyValueChanged;
        }

        /// <summary>
        /// Implementing the interface to set the widget value.
        /// Handling the modified value directly in the widget.
        /// </summary>
        /// <param name="context"></param>
        public void SetWidgetModifiedValue(object context)
        {
            if (context == null)
            {
                return;
            }
            // Handlers are detached so that the SelectedIndex change below does not run the
            // selection handler and raise a change event for a value the code is setting itself.
            UnSubscribeToEvents();
            IsValueSet = true;

            UIItemDTO contributor = null;

            //An exception for setting a combo is that in addition to passing a UIItemDTO
            //as the data context, we sometimes also pass a ContributorDTO as the data context.
            //We have never had to pass a ContributorDTO as a data context for a combo before
            //but in this case we have the Owner attribute value as a ContributorDTO.

            if (context is ContributorDTO)
            {
                ContributorDTO value = context as ContributorDTO;
                contributor = new UIItemDTO
                {
                    Id = value.ItemId,
                    Label = value.Name,
                    IsArchived = false //Owner can't be archived.
                };
            }
            else if (context is UIItemDTO)
            {
                contributor = context as UIItemDTO;
            }
            try
            {
                if (contributor != null)
                {
                    // When the person is already in the list, the existing entry is used from here
                    // on, so its label and archived flag win over the fields built above.
                    UIItemDTO matchedAndMaybeRemovedOwner = UpdateOwnerList(contributor);
                    if (matchedAndMaybeRemovedOwner != null)
                    {
                        contributor = matchedAndMaybeRemovedOwner;
                    }
                    currentContributor = contributor;
                    // The list is rebuilt before the index lookup, because the rebuild trims it
                    // and appends "More...", and that reordering changes the indexes.
                    GetAttributeValuesForComboboxDisplay();
                    ContributorComboBox.SelectedIndex = FindOwnerIndex(contributor.Id);
                    IsValueSet = true;
                    // If the chosen person equals the attribute's null value, the field counts as
                    // unset, for example a placeholder "unassigned" contributor.
                    ContributorDTO contributorDTO = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as ContributorDTO;
                    if (contributorDTO != null && contributorDTO.Id == contributor.Id)
                    {
                        IsValueSet = false;
                    }
                    //Set attribute value, eventually it will also set the new value to SavingEditorData
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, contributor.Id);
                    EditorTab.SetPageDirty(new System.EventArgs());
                }

            }
            catch (System.Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorContributorComboWidget: SetWidgetCurrentValue" + ex.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Implementing the interface to set the current value from the attribute value.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// Do the un-subscription work to the events in this place.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            ContributorComboBox.SelectionChanged -= ContributorComboBox_SelectionChanged;
            if (EditorTab != null)
            {
                EditorTab.PropertyValueChangedEventMediator.OnEditorAttributePropertyValueChanged -= EditorContributorComboWidget_OnEditorAttributePropertyValueChanged;
            }
        }
        #region IWorkItemEditorWidget implementation

        /// <summary>
        /// the editor tab.
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        /// <summary>
        /// The associated attribute identifier.
        /// </summary>
        public string AttributeIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Identifier is the same as attribute for Editor widgets.
        /// </summary>
        public string WidgetIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has been modified
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has a valid value
        /// </summary>
        public bool IsValueSet
        {
            get;
            set;
        }

        /// <summary>
        /// The label container for this widget
        /// </summary>
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// the details control attribute for this widget
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        /// <summary>
        /// Message display board for this widget
        /// </summary>
        public TextBlock MessageBoard
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the editor widget has a valid value
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return CheckIfValueIsFilled();
            }
        }
        
        /// <summary>
        /// Indicates the widget orientation is horizontal or vertical.
        /// </summary>
        /// <returns>whether the label orientation is horizontal for this widget</returns>
        public bool IsLabelOrientationHorizontal()
        {
            //Default is Horizontal
            return true;
        }

        /// <summary>
        /// Whether this editor widget has icon display, eg. clear and picker button.
        /// The default value is false.
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Set the data context for the widget.
        /// And the value source comes from the Query.
        /// </summary>
        /// <param name="context">the data context</param>
        public virtual void SetWidgetDataContext(object context)
        {
            // The event is detached during the rebuild, because clearing the bound collection
            // changes the selection and would otherwise write an empty value.
            UnSubscribeToEvents();
            UIItemDTO[] dataContext = context as UIItemDTO[];
            if (dataContext != null)
            {
                ComboDataContextView.Clear();
                contributorList.Clear();
                foreach (UIItemDTO val in dataContext)
                {
                    contributorList.Add(val);
                }
                GetAttributeValuesForComboboxDisplay();
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Set the current value from the attribute value.
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            if (context == null)
            {
                return;
            }
            UnSubscribeToEvents();
            IsValueSet = true;

            //An exception for setting a combo is that in addition to passing a UIItemDTO
            //as the data context, we sometimes also pass a ContributorDTO as the data context.
            //We have never had to pass a ContributorDTO as a data context for a combo before
            //but in this case we have the Owner attribute value as a ContributorDTO.
            UIItemDTO contributor = null;
            if (context is ContributorDTO)
            {
                ContributorDTO value = context as ContributorDTO;
                contributor = new UIItemDTO
                {
                    Id = value.ItemId,
                    Label = value.Name,
                    IsArchived = false //Owner can't be archived.
                };
            }
            else if (context is UIItemDTO)
            {
                contributor = context as UIItemDTO;
            }
            try
            {
                if (contributor != null)
                {
                    UIItemDTO matchedAndMaybeRemovedOwner = UpdateOwnerList(contributor);
                    if (matchedAndMaybeRemovedOwner != null)
                    {
                        contributor = matchedAndMaybeRemovedOwner;
                    }
                    currentContributor = contributor;
                    GetAttributeValuesForComboboxDisplay();
                    ContributorComboBox.SelectedIndex = FindOwnerIndex(contributor.Id);
                    IsValueSet = true;
                    ContributorDTO contributorDTO = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as ContributorDTO;
                    if (contributorDTO != null && contributorDTO.Id == contributor.Id)
                    {
                        IsValueSet = false;
                    }
                }

            }
            catch (System.Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting Data Context EditorContributorComboWidget: SetWidgetCurrentValue" + ex.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Clean up the widget.
        /// </summary>
        public void CleanUp()
        {
            //Clean up the event registered.
            this.UnSubscribeToEvents();
        }
        #endregion

        #region eventHandler for the child controls

        private void EditorContributorComboWidget_OnEditorAttributePropertyValueChanged(object sender, EventArgs e)
        {
            WorkItemAttributePropertyChangedEventArgs args = e as WorkItemAttributePropertyChangedEventArgs;
            // Events without an attribute id or value are ignored, so clearing a field that this
            // list depends on never triggers a refetch.
            if (args == null || string.IsNullOrEmpty(args.PropertyAttributeId) || string.IsNullOrEmpty(args.PropertyAttributeValue))
            {
                return;
            }
            //Only if is for the same Editor, and the attribute rely on the one updated.
            if (args.WorkItemItemId.Equals(EditorTab.GetEditorData().ItemId))
            {
                //Based on the defition in the Attribute Fatory, the value provider will dependent on the attribute updated.
                //have a special case that there is script updated.
                var dependAttributes = ControlAttribute.GetDependantAttributes();

                if (dependAttributes != null && dependAttributes.Contains(args.PropertyAttributeId))
                {
                    // Attributes backed by script value providers are skipped here, so choices are
                    // refetched from the server only for plain dependent attributes.
                    if (ControlAttribute.GetScriptvalueProviders() == null || ControlAttribute.GetScriptvalueProviders().Count < 1)
                    {
                        FetchandUpdateValues(args);
                    }
                }
            }
        }

        private void FetchandUpdateValues(WorkItemAttributePropertyChangedEventArgs args)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetNonModalStatusViewer(this,
                                       WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, MessageBoard);
            // The fetch runs through the operation runner with a non-modal status viewer;
            // SetUpdatedValues receives the result, a cancel flag or the error.
            OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]> opRunner = new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>(viewer);
            opRunner.Run(new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunWithProgress(GetAttributeUpdatedValues), args,
                        new OperationRunner<WorkItemAttributePropertyChangedEventArgs, UIItemDTO[]>.RunCompleted(SetUpdatedValues));
        }

        /// <summary>
        /// Setting the updated datasource for the combobox.
        /// </summary>
        /// <param name="argument"></param>
        /// <param name="result"></param>
        /// <param name="iscanceled"></param>
        /// <param name="error"></param>
        private void SetUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, UIItemDTO[] result, bool iscanceled, Exception error)
        {
            if (iscanceled)
            {
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(WorkItemUILibraryResources.ERROR_TITLE,
                string.Format(WorkItemUILibraryResources.ERROR_CHANGING_WORK_ITEM_ATTRIBUTE, ControlAttribute.Label), error);
                RTCTrace.Msg(TraceLevel.Warning, error.Message);
                return;
            }
            if (result == null)
            {
                return;
            }
            try
            {
                // The shown selection is captured before the list is replaced, and then put back
                // through SetWidgetCurrentValue so it stays at the front even if the new choices
                // lack it.
                UIItemDTO ownerValue = this.ContributorComboBox.SelectionBoxItem as UIItemDTO;
                this.SetWidgetDataContext(result);
                if (ownerValue != null)
                {
                    this.SetWidgetCurrentValue(ownerValue);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "EditorContributorComboWidget::SetUpdatedValues: errors " + ex);
            }
        }

        private UIItemDTO[] GetAttributeUpdatedValues(WorkItemAttributePropertyChangedEventArgs argument, IProgressMonitor monitor)
        {
            // Reports a total of 5 work units, and Done in the finally block closes the monitor
            // even when GetValues throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.AttributeFactory_FETCHING_ATTRIBUTE_VALUES, 5);
            try
            {
                IWorkItemClient Client = WorkItemClient.DefaultInstance;
                //Retrieve the workitem type in the type identifier format from the WorkItem
                var workItemTypeIdentifier = EditorTab.GetEditorData() != null &&
                    EditorTab.GetEditorData().Type != null ? EditorTab.GetEditorData().Type.Identifier : EditorTab.GetEditorData().TypeId;

                // Only the single attribute that changed and its new value are sent as the
                // dependency filter.
                return Client.GetValues(EditorTab.GetEditorData().ProjectArea, workItemTypeIdentifier,
                    AttributeIdentifier, new string[] { argument.PropertyAttributeId }, new string[] { argument.PropertyAttributeValue }, monitor);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Reentrancy guard, true when idle. HandleMoreOption sets SelectedIndex or SelectedItem,
        /// which raises SelectionChanged again, and the guard makes that nested call do nothing.
        /// </summary>
        private bool InSelectionProgress = true;

        /// <summary>
        /// Fired when the Contributor combo box changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContributorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (EditorTab == null)
            {
                return;
            }
            if (InSelectionProgress)
            {
                InSelectionProgress = false;
                EditorTab.SetPageDirty(e);
                object contributorSelected = this.ContributorComboBox.SelectedItem;
                UIItemDTO previousSelection = null;

                if (contributorSelected is UIItemDTO)
                {
                    
                    // Choosing the "More..." sentinel must never be saved as a value; it opens the
                    // search dialog instead.
                    if (contributorSelected.Equals(WorkItemUIConstants.MORE_OPTION))
                    {
                        //It popups a window for the user to select the value and then adding it as an entry to the Owner combobox.
                        if (e.RemovedItems != null && e.RemovedItems.Count > 0)
                        {
                            // The item being deselected is kept so that a cancelled dialog can
                            // restore it.
                            previousSelection = e.RemovedItems[0] as UIItemDTO;
                        }
                        HandleMoreOption(previousSelection);
                    }
                    else
                    {
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, ((UIItemDTO)contributorSelected).Id);
                        // Other widgets that depend on this attribute are notified so they can
                        // reload their choices.
                        EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, ((UIItemDTO)contributorSelected).Id, EditorTab.GetEditorData().ItemId);
                    }
                }
                InSelectionProgress = true;
            }
        }

        /// <summary>
        /// Lets the user pick a contributor in a dialog and adds it to the combobox.
        /// </summary>
        /// <param name="previousSelection"></param>
        private void HandleMoreOption(UIItemDTO previousSelection)
        {

            //It popups a window for the user to select the value and then adding it as an entry to the combobox.
            ContributorSelectionDialog contributorDialog = new ContributorSelectionDialog(this, EditorTab.GetEditorData().Repository, false,
                WorkItemUILibraryResources.ContributorSelectionDialog_TITLE, WorkItemUILibraryResources.ContributorSelectionDialog_PANEL_SUMMARY, "");

            WPFUtil.ShowModalDialog(contributorDialog);
            ContributorWorkingCopy result = null;
            // DialogResult is a nullable bool; only an explicit true counts as OK.
            if ((contributorDialog.DialogResult).GetValueOrDefault() && contributorDialog.DialogResult != null)
            {
                result = contributorDialog.GetSingleSelectedContributor();
            }
            if (result != null)
            {
                UIItemDTO contributor = new UIItemDTO
                {
                    Id = result.ItemId,
                    Label = result.Name,
                    IsArchived = result.Archived
                };
                UIItemDTO matchedAndMaybeRemovedOwner = UpdateOwnerList(contributor);
                if (matchedAndMaybeRemovedOwner != null)
                {
                    contributor = matchedAndMaybeRemovedOwner;
                }
                currentContributor = contributor;
                GetAttributeValuesForComboboxDisplay();
                ContributorComboBox.SelectedIndex = FindOwnerIndex(contributor.Id);

                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, contributor.Id);
                EditorTab.PropertyValueChangedEventMediator.RaiseOnEditorAttributePropertyValueChangedEvent(AttributeIdentifier, contributor.Id, EditorTab.GetEditorData().ItemId);
            }
            else
            {
                // On cancel the selection goes back to the previous person, or to nothing when
                // there was none, so "More..." never stays selected.
                if (previousSelection != null)
                    ContributorComboBox.SelectedItem = previousSelection;
                else
                    ContributorComboBox.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Moves the owner to the front of the contributor list.
        /// </summary>
        /// <param name="ownerValue"></param>
        /// <returns>the matching entry that was removed from the list, if any</returns>
        private UIItemDTO UpdateOwnerList(Value ownerValue)
        {

            // Puts owner at index 0 and drops any other entry with the same Id, so the list holds
            // no duplicates. Example: list [A,B,C] with owner B becomes [B,A,C], and B's old entry
            // is returned.
            UIItemDTO removedOwner = null;
            UIItemDTO owner = null;
            if (ownerValue is UIItemDTO)
            {
                owner = (UIItemDTO)ownerValue;
            }
            // if a ContributorDTO is received, it is converted to a contributor UIItemDTO.
            if (ownerValue is ContributorDTO)
            {
                ContributorDTO tempOwner = (ContributorDTO)ownerValue;
                owner = new UIItemDTO
                {
                    Id = tempOwner.ItemId,
                    Label = tempOwner.Name,
                    ItemType = "contributor"
                };
            }
            if (owner != null)
            {
                List<UIItemDTO> tempOwnerList = new List<UIItemDTO>();
                List<UIItemDTO> ownerList = this.contributorList;
                if (ownerList != null && ownerList.Count > 0)
                {
                    foreach (UIItemDTO tempItem in ownerList)
                    {
                        if (tempItem.Id.Equals(owner.Id))
                        {
                            removedOwner = tempItem;
                        }
                        else
                        {
                            tempOwnerList.Add(tempItem);
                        }
                    }
                }
                tempOwnerList.Insert(0, owner);
                this.contributorList = tempOwnerList;
            }
            return removedOwner;
        }

        /// <summary>
        /// Finds the index of the owner in the contributor list.
        /// </summary>
        /// <param name="ownerItemId"></param>
        /// <returns></returns>
        private int FindOwnerIndex(String ownerItemId)
        {
            List<UIItemDTO> ownerList = this.contributorList;
            // Returns -1 for an empty id or no match, and -1 clears the combo selection.
            if (!String.IsNullOrEmpty(ownerItemId))
            {
                List<UIItemDTO> resultList = ownerList;
                if (resultList != null && resultList.Count > 0)
                {
                    for (int i = 0; i < resultList.Count; i++)
                    {
                        if (resultList[i].Id == ownerItemId)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Get the items to show and bind it to the ComboboxItems.
        /// Only MaxDisplayedComboBox items are shown, followed by the "More..." entry.
        /// </summary>
        private void GetAttributeValuesForComboboxDisplay()
        {
            // Works on a copy, so the shared list is replaced only at the end.
            List<UIItemDTO> resultList = this.contributorList;
            //Before inserting the "More..." which duplicated entry should be removed.
            List<UIItemDTO> comboResultList = (resultList != null && resultList.Count > 0) ? new List<UIItemDTO>(resultList) : new List<UIItemDTO>();
            ComboDataContextView.Clear();
            if (currentContributor != null)
            {
                //Insert the currentLoaded owner to front.
                currentContributor = EditorWorkItemUtils.InsertUIItemToList(comboResultList, 0, currentContributor);
            }
            //Only display MaxDisplayedComboBox items.
            if (comboResultList.Count > MaxDisplayedComboBox)
            {
                // The trim happens before "More..." is appended, so the sentinel always survives
                // and is always last.
                comboResultList.RemoveRange(MaxDisplayedComboBox, comboResultList.Count - MaxDisplayedComboBox);
            }

            // A bit of hackery here...we are setting the combo owner value to "More....",
            // so that when loading the combo we can detect if the user has changed
            // to other value, else its not changed and this is needed for Add and Resolve Scenario
            UIItemDTO lastEntry = WorkItemUIConstants.MORE_OPTION;
            // Removing it first prevents a second "More..." when the list is rebuilt from one that
            // already ends with it.
            if (comboResultList.Contains(lastEntry))
            {
                comboResultList.Remove(lastEntry);
            }
            comboResultList.Add(lastEntry);
            // The stored list is replaced with the trimmed list that includes "More...", so its
            // indexes match the combo items.
            this.contributorList = comboResultList;
            foreach (UIItemDTO value in comboResultList)
            {
                ComboDataContextView.Add(value);
            }
        }

        private bool CheckIfValueIsFilled()
        {
            if (this.ContributorComboBox != null)
            {
                object originalValue = this.ContributorComboBox.SelectedItem;
                //no owner selection
                if (originalValue == null)
                {
                    return false;
                }
                else
                {
                    UIItemDTO selectedValue = originalValue as UIItemDTO;
                    //when attribute value is set, the user reset to empty. //Owner is ContributorDTO
                    if (selectedValue != null && LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) is ContributorDTO && ((ContributorDTO)LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea)).Id.Equals(selectedValue.Id))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

    }
}
