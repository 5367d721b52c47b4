using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.client.operations;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.categorypicker;
using com.ibm.team.workitem.ui.dialogs.iterationpicker;
using com.ibm.team.workitem.ui.utils.validationrule;
using EU = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots
{
    /// <summary>
    /// Interaction logic for DetailsSection.xaml
    /// </summary>
    public partial class DetailsSection : UserControl
    {
        /// <summary>
        /// Defines the maximum number of Items to be shown in the 
        /// Categoy/Target Combo box.
        /// </summary>
        private const int MAX_DISPLAYED_COMBO_BOX = 5;

        private LightweightWorkItemEditorContext context;
        /// <summary>
        /// Setters to display the icons
        /// </summary>
        private ImageSetter typeImageSetter, severityImageSetter, priorityImageSetter;
        /// <summary>
        /// Fetches the Owner values. This is treated separately because 
        /// we cannot fetch the owners without other values inputs.
        /// </summary>
        private OperationRunner<FetchOwnersOperation, object> ownerRunner;
        /// <summary>
        /// Current category of the work item.
        /// </summary>
        private UIItemDTO currentCategory;
        /// <summary>
        /// Current timeline of the work item.
        /// </summary>
        private UIItemDTO currentIteration;
        /// <summary>
        /// List of mandatory properties. We need this to validate the mandatory inputs
        /// so that we can check if we can enable the finish button.
        /// </summary>
        private readonly List<string> requiredProperties = new List<string>();
        /// <summary>
        /// Map of property to valid values. This is used to restrict the user
        /// from picking invalid options.
        /// </summary>
        private readonly Dictionary<string, UIItemDTO[]> propertyToValuesMap = new Dictionary<string, UIItemDTO[]>();

        /// <summary>
        /// SetContext must be called before SubscribeToUIEvents or SetCurrentValues, because the
        /// image setters it creates are used by the type, severity and priority paths.
        /// </summary>
        public DetailsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the editor context.
        /// </summary>
        /// <param name="editorContext"> editor context</param>
        public void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            this.context = editorContext;
            // The image setters take the repository from the context, so they are recreated
            // whenever a new context is set.
            CreateImageSetters();
        }

        /// <summary>
        /// Subscribes to UI events.
        /// </summary>
        public void SubscribeToUIEvents()
        {
            // Handlers write every selection straight into the context, so subscribe only after
            // FillCombos and SetCurrentValues have loaded the initial values; otherwise the
            // initial load would be reported as user edits.
            typeComboBox.SelectionChanged += typeComboBox_SelectionChanged;
            severityComboBox.SelectionChanged += severityComboBox_SelectionChanged;
            foundInComboBox.SelectionChanged += foundInComboBox_SelectionChanged;
            categoryComboBox.SelectionChanged += categoryComboBox_SelectionChanged;
            ownedByComboBox.SelectionChanged += ownedByComboBox_SelectionChanged;
            priorityComboBox.SelectionChanged += priorityComboBox_SelectionChanged;
            targetComboBox.SelectionChanged += targetComboBox_SelectionChanged;
            tagsTextBox.TextChanged += tagsTextBox_TextChanged;
            durationTextBox.TextChanged += durationTextBox_TextChanged;
            correctionTextBox.TextChanged += correctionTextBox_TextChanged;
            timeSpentTextBox.TextChanged += timeSpentTextBox_TextChanged;
        }

        /// <summary>
        /// Unsubscribes to UI events.
        /// </summary>
        public void UnSubscribeToUIEvents()
        {
            typeComboBox.SelectionChanged -= typeComboBox_SelectionChanged;
            severityComboBox.SelectionChanged -= severityComboBox_SelectionChanged;
            foundInComboBox.SelectionChanged -= foundInComboBox_SelectionChanged;
            categoryComboBox.SelectionChanged -= categoryComboBox_SelectionChanged;
            ownedByComboBox.SelectionChanged -= ownedByComboBox_SelectionChanged;
            priorityComboBox.SelectionChanged -= priorityComboBox_SelectionChanged;
            targetComboBox.SelectionChanged -= targetComboBox_SelectionChanged;
            tagsTextBox.TextChanged -= tagsTextBox_TextChanged;
            durationTextBox.TextChanged -= durationTextBox_TextChanged;
            correctionTextBox.TextChanged -= correctionTextBox_TextChanged;
            timeSpentTextBox.TextChanged -= timeSpentTextBox_TextChanged;
        }

        #region Public Methods

        /// <summary>
        /// Adds to the value map. This is used to restrict 
        /// user options.
        /// </summary>
        /// <param name="attributeName">Name of the attribute</param>
        /// <param name="attributeValues">Attribute values</param>
        public void AddToPropertyValuesMap(string attributeName, UIItemDTO[] attributeValues)
        {
            // Dictionary.Add throws ArgumentException if the same attribute is added twice, so
            // each attribute may be registered only once per section.
            propertyToValuesMap.Add(attributeName, attributeValues);
        }
        /// <summary>
        /// Adds to the required properties list.
        /// This is used to validate the inputs so that we can enable
        /// the finish button.
        /// </summary>
        /// <param name="attributeName">Attribute name</param>
        public void AddToRequiredPropertiesMap(string attributeName)
        {
            // Duplicates are allowed here; a repeated name is only checked again in
            // IsRequiredPropertiesSet.
            requiredProperties.Add(attributeName);
        }

        /// <summary>
        /// Checks whether all the mandatory properties have valid values.
        /// </summary>
        /// <returns>true if every required property is set</returns>
        public bool IsRequiredPropertiesSet()
        {
            // Attribute names not listed in the switch are ignored, so an unknown required
            // property never blocks the result.
            foreach (string attributeName in requiredProperties)
            {
                switch (attributeName)
                {
                    case "workItemType":
                        // A selection that is the null value of the attribute counts as unset,
                        // just like no selection at all.
                        if (typeComboBox.SelectedIndex < 0 || ((UIItemDTO)typeComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "internalSeverity":
                        if (severityComboBox.SelectedIndex < 0 || ((UIItemDTO)severityComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "foundIn":
                        if (foundInComboBox.SelectedIndex < 0 || ((UIItemDTO)foundInComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "category":
                        if (categoryComboBox.SelectedIndex < 0 || ((UIItemDTO)categoryComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "internalTags":
                        // Only emptiness is checked for tags; any non-empty text passes.
                        if (String.IsNullOrEmpty(tagsTextBox.Text))
                            return false;
                        break;
                    case "owner":
                        if (ownedByComboBox.SelectedIndex < 0 || ((UIItemDTO)ownedByComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "internalPriority":
                        if (priorityComboBox.SelectedIndex < 0 || ((UIItemDTO)priorityComboBox.SelectedItem).IsNullValue)
                            return false;
                        break;
                    case "target":
                        // Target only needs some selection; unlike the other combos, a null-value
                        // entry is accepted here.
                        if (targetComboBox.SelectedIndex < 0)
                            return false;
                        break;
                    case "duration":
                        // Estimates must be both non-empty and accepted by DurationValidationRule
                        // to count as set.
                        if (String.IsNullOrEmpty(durationTextBox.Text) || !DurationValidationRule.IsValid(durationTextBox.Text))
                            return false;
                        break;
                    case "correctedEstimate":
                        if (String.IsNullOrEmpty(correctionTextBox.Text) || !DurationValidationRule.IsValid(correctionTextBox.Text))
                            return false;
                        break;
                    case "timeSpent":
                        if (String.IsNullOrEmpty(timeSpentTextBox.Text) || !DurationValidationRule.IsValid(timeSpentTextBox.Text))
                            return false;
                        break;
                }
            }
            // An empty required list makes this return true.
            return true;
        }

        /// <summary>
        /// Sets the current values for combos.
        /// </summary>
        public void FillCombos()
        {
            //Fill existing combo items
            typeComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("workItemType");
            // Every attribute read here must already be in the values map, otherwise the lookup
            // throws KeyNotFoundException.
            severityComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("internalSeverity");
            foundInComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("foundIn");
            categoryComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("category");
            ownedByComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("owner");
            priorityComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("internalPriority");
            targetComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("target");
        }


        /// <summary>
        /// Fill the combo box based on the attribute name. Additional 
        /// combo entries are added based on most recently used items.
        /// </summary>
        /// <param name="attributeName">Attribute information</param>
        /// <param name="comboControl">Combo that needs to be refreshed</param>
        private void FillCombos(string attributeName, ComboBox comboControl)
        {
            // Replacing ItemsSource drops the current selection, so callers must select again
            // afterwards.
            comboControl.ItemsSource = GetAttributeValuesForComboboxDisplay(attributeName);
        }

        /// <summary>
        /// Sets the current values of the attribute.
        /// </summary>
        /// <param name="attributeName">Name of the attribute</param>
        /// <param name="attributeValue">attribute value to be set</param>
        public void SetCurrentValues(string attributeName, Value attributeValue)
        {
            switch (attributeName)
            {
                case "workItemType":
                    // The index comes from the raw values map, so it is only right for combos
                    // whose ItemsSource is that same array in the same order; -1 clears the
                    // selection.
                    typeComboBox.SelectedIndex = FindSelectedItemIndex(attributeName, (UIItemDTO)attributeValue);
                    typeImageSetter.SetImageSource(((UIItemDTO)attributeValue).IconUrl);
                    break;
                case "internalSeverity":
                    severityComboBox.SelectedIndex = FindSelectedItemIndex(attributeName, (UIItemDTO)attributeValue);
                    severityImageSetter.SetImageSource(((UIItemDTO)attributeValue).IconUrl);
                    break;
                case "foundIn":
                    foundInComboBox.SelectedIndex = FindSelectedItemIndex(attributeName, (UIItemDTO)attributeValue);
                    break;
                case "category":
                    // currentCategory must be set before FillCombos, because the display list puts
                    // the current category first.
                    currentCategory = attributeValue as UIItemDTO;
                    FillCombos(attributeName, categoryComboBox);
                    categoryComboBox.SelectedIndex = FindSelectedCategoryIndex((UIItemDTO)attributeValue);
                    break;
                case "internalTags":
                    tagsTextBox.DataContext = attributeValue;
                    break;
                case "owner":
                    UpdateOwnerList(attributeValue);
                    // UpdateOwnerList runs first so that an owner missing from the fetched list is
                    // appended and can still be selected.
                    ownedByComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("owner"); 
                    //The UI item DTO for owner has the id as the contributor item id
                    ownedByComboBox.SelectedIndex = FindOwnerIndex(((ContributorDTO)attributeValue).ItemId);
                    break;
                case "internalPriority":
                    priorityComboBox.SelectedIndex = FindSelectedItemIndex(attributeName, (UIItemDTO)attributeValue);
                    priorityImageSetter.SetImageSource(((UIItemDTO)attributeValue).IconUrl);
                    break;
                case "target":
                    // currentIteration must be set before FillCombos so the display list puts it
                    // first.
                    currentIteration = (UIItemDTO)attributeValue;
                    FillCombos(attributeName, targetComboBox);
                    // The target index is looked up in the MRU display list, not the raw values
                    // map, because that list is what the combo shows.
                    targetComboBox.SelectedIndex = FindSelectedTargetIndex((UIItemDTO)attributeValue);
                    break;
                case "duration":
                    durationTextBox.DataContext = attributeValue;
                    break;
                case "correctedEstimate":
                    correctionTextBox.DataContext = attributeValue;
                    break;
                case "timeSpent":
                    timeSpentTextBox.DataContext = attributeValue;
                    break;
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Finds the selected item index. This is done to select the item
        /// in the combobox.
        /// </summary>
        /// <param name="attributeName">Name of the attribute</param>
        /// <param name="selectedValue">Selected value</param>
        /// <returns>selected item index</returns>
        private int FindSelectedItemIndex(string attributeName, UIItemDTO selectedValue)
        {
            // Throws KeyNotFoundException if the attribute was never added with
            // AddToPropertyValuesMap.
            UIItemDTO[] valuesCollection = propertyToValuesMap[attributeName];
            return FindItemIndexInList(valuesCollection, selectedValue);
        }

        /// <summary>
        /// Finds the selected category index. This is done to select the category
        /// in the combobox.
        /// </summary>
        /// <param name="selectedValue">Selected value</param>
        /// <returns>selected item index</returns>
        private int FindSelectedCategoryIndex(UIItemDTO selectedValue)
        {
            UIItemDTO[] valuesCollection = GetAttributeValuesForComboboxDisplay("category");
            return FindItemIndexInList(valuesCollection, selectedValue);
        }

        /// <summary>
        /// Finds the selected target index. This is done to select the target
        /// in the combobox.
        /// </summary>
        /// <param name="selectedValue">Selected value</param>
        /// <returns>selected item index</returns>
        private int FindSelectedTargetIndex(UIItemDTO selectedValue)
        {
            UIItemDTO[] valuesCollection = GetAttributeValuesForComboboxDisplay("target");
            return FindItemIndexInList(valuesCollection, selectedValue);
        }

        /// <summary>
        /// Finds the item in the selected list
        /// </summary>
        /// <param name="valueCollection">Value collection</param>
        /// <param name="selectedValue">selected value</param>
        /// <returns>index at which the item is found</returns>
        private int FindItemIndexInList(UIItemDTO[] valueCollection, UIItemDTO selectedValue)
        {
            if (valueCollection != null && valueCollection.Length > 0)
            {
                // The first entry matching by Id or by Label wins, so two entries with the same
                // label but different ids resolve to the earlier one.
                for (int index = 0; index < valueCollection.Length; index++)
                {
                    //Forward compatibility - unknown attributes. Compare the label in such cases
                    if (valueCollection[index].Id == selectedValue.Id || valueCollection[index].Label == selectedValue.Label)
                    {
                        return index;
                    }
                }
            }
            // -1 tells the combo to show no selection.
            return -1;
        }

        /// <summary>
        /// Finds the owner index in the owner combo.
        /// </summary>
        /// <param name="ownerItemId">Owner item id</param>
        private int FindOwnerIndex(string ownerItemId)
        {
            // A null or empty id always gives -1, so the owner combo ends up with no selection.
            if (!String.IsNullOrEmpty(ownerItemId))
            {
                UIItemDTO[] valuesCollection = (UIItemDTO[])ownedByComboBox.ItemsSource;
                if (valuesCollection != null && valuesCollection.Length > 0)
                {
                    for (int index = 0; index < valuesCollection.Length; index++)
                    {
                        //Cannot change because contributor id may not be the same as the item id
                        if (valuesCollection[index].Id == ownerItemId)
                        {
                            return index;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Create the setters to set the image sources
        /// </summary>
        private void CreateImageSetters()
        {
            typeImageSetter = new ImageSetter(context.TeamRepository, typeImage);
            severityImageSetter = new ImageSetter(context.TeamRepository, severityImage);
            priorityImageSetter = new ImageSetter(context.TeamRepository, priorityImage);
        }

        /// <summary>
        /// Fetch the Owner values. Owner values are based on all the inputs collected in the UI.
        /// </summary>
        private void FetchOwners()
        {
            // Cancelling the earlier fetch makes its callback return early, so an older owner list
            // cannot overwrite a newer one.
            if (ownerRunner != null)
            {
                ownerRunner.Cancel();
            }
            IProgressViewer progressView = new ProgressMonitorDialog(this, EU.RETRIEVING_WORK_ITEM);
            ownerRunner = new OperationRunner<FetchOwnersOperation, object>(progressView);
            UIItemDTO selectedWorkItemType = (UIItemDTO)typeComboBox.SelectedItem;
            // No fetch runs until both a type is selected and a category is in the context; the
            // owner list is left as it was.
            if (selectedWorkItemType != null && context.Category != null)
            {
                FetchOwnersOperation operation = new FetchOwnersOperation(context.ProjectArea, selectedWorkItemType.Id, context.Category != null ? context.Category.Id : null, context.Target != null ? context.Target.Id : null);
                ownerRunner.Run(FetchOwnerValues, operation, PopulateOwnedByList);
            }
        }

        /// <summary>
        /// Update the owner list. This is used to add/ replace the owner in the cache list.
        /// We need a cache list so that we can restore the previous selection when a new item is added.
        /// </summary>
        /// <param name="ownerValue">Owner value to be added</param>
        private void UpdateOwnerList(Value ownerValue)
        {
            //Decide if the user selected value is a reference or a contributor
            UIItemDTO selectedOwnerReference = null;
            if (ownerValue is UIItemDTO)
            {
                selectedOwnerReference = (UIItemDTO)ownerValue;
            }
            else if (ownerValue is ContributorDTO)
            {
                ContributorDTO selectedOwner = (ContributorDTO)ownerValue;
                // A contributor is turned into a UIItemDTO whose Id is the contributor ItemId, so
                // FindOwnerIndex can find it by that id.
                selectedOwnerReference = new UIItemDTO { Id = selectedOwner.ItemId, Label = selectedOwner.Name, ItemType = "contributor" };
            }
            if (selectedOwnerReference != null)
            {
                List<UIItemDTO> mruOwners = new List<UIItemDTO>();
                bool contain = false;
                // Throws KeyNotFoundException if no owner values were ever registered.
                UIItemDTO[] items = propertyToValuesMap["owner"];
                if (items != null && items.Length > 0)
                {
                    foreach (UIItemDTO item in items)
                    {
                        // Existing order is kept and a new owner is only appended at the end, so
                        // the list never holds the same Id twice.
                        if (item.Id.Equals(selectedOwnerReference.Id))
                        {
                            contain = true;
                        }
                        mruOwners.Add(item);
                    }
                }
                if (!contain)
                {
                    mruOwners.Add(selectedOwnerReference);
                }
                // The map is replaced with a new array, so arrays handed out earlier keep the old
                // contents.
                propertyToValuesMap["owner"] = mruOwners.ToArray();
            }

        }

        /// <summary>
        /// Fetches the Owner values based on the Work Item Type ,Target and the Category.
        /// </summary>
        /// <param name="operation">FetchOwnersOperation operation</param>
        /// <param name="monitor">progressmonitor</param>
        /// <returns>argument if any passed</returns>
        private Object FetchOwnerValues(FetchOwnersOperation operation, IProgressMonitor monitor)
        {
            // This runs inside the operation runner, and the fetched list fully replaces the owner
            // values, dropping owners that were added by hand before.
            UIItemDTO[] items = operation.FetchOwnerValues(monitor);
            propertyToValuesMap["owner"] = items;
            return null;
        }

        /// <summary>
        /// Fetch callback is used to populate the owner list.
        /// </summary>
        /// <param name="operation">Fetch owners operation</param>
        /// <param name="returnVal">optional argument</param>
        /// <param name="isCanceled">dialog cancelation status</param>
        /// <param name="error">exception</param>
        private void PopulateOwnedByList(FetchOwnersOperation operation, Object returnVal, bool isCanceled, Exception error)
        {
            // A cancelled fetch, including one cancelled by a newer FetchOwners call, leaves the
            // combo untouched.
            if (isCanceled)
                return;
            if (error != null)
            {
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((AuthenticationRequiredException)error).Repository;
                    // The repository is marked as logged out before the login prompt so that the
                    // state check afterwards only passes if this login succeeds.
                    repo.State = TeamRepositoryState.COMPLETELY_LOGGED_OUT;    // so we don't go out of the work item to if login fails
                    repo.ErrorState = TeamRepositoryErrorState.NOT_LOGGED_IN;
                    CommonLoginUtils.Login(this, repo);
                    if (repo != null && repo.State == TeamRepositoryState.COMPLETELY_LOGGED_IN)
                    {
                        // After a successful login the whole fetch is started again.
                        FetchOwners();
                        return;
                    }
                    else
                    {
                        MessageDetails details = new MessageDetails(EU.REPOSITORY_NULL, EU.REPOSITORY_NULL_MessageId, EU.REPOSITORY_NULL_UserAction, EU.REPOSITORY_NULL_UserExplanation, ProductHelpUtil.HelpPage.TEAM_FOUNDATION_HELP);
                        MessageDialog.Error(EU.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, details);
                        return;
                    }
                }
                else
                {
                    ExceptionHandler.HandleException(this, EU.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, error.InnerException != null ? error.InnerException.Message : EU.LighweightWorkItemCreator_ERROR_RETRIEVING_ATTRIBUTES, error);
                    RTCTrace.Msg(TraceLevel.Warning, EU.LighweightWorkItemCreator_ERROR_RETRIEVING_ATTRIBUTES);
                    RTCTrace.Msg(TraceLevel.Warning, error.Message);
                    return;
                }
            }
            // While the owner has not been set, the handler is detached so that rebuilding the
            // list does not write an automatic selection into the context as the owner.
            if (!context.IsOwnedBySet)
            {
                ownedByComboBox.SelectionChanged -= ownedByComboBox_SelectionChanged;
            }

            // The selection is read before ItemsSource is replaced, because replacing it clears
            // the selection.
            UIItemDTO currentOwnerDto = (UIItemDTO)ownedByComboBox.SelectedItem;
            // The previous owner is merged back into the freshly fetched list so it stays
            // selectable.
            UpdateOwnerList(currentOwnerDto);
            ownedByComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("owner");
            string currentOwner = currentOwnerDto != null ? currentOwnerDto.Id : null;
            // If the previous owner is gone or there was none, the index is -1 and the combo shows
            // no selection.
            ownedByComboBox.SelectedIndex = FindOwnerIndex(currentOwner);

            if (!context.IsOwnedBySet)
            {
                ownedByComboBox.SelectionChanged += ownedByComboBox_SelectionChanged;
            }
        }

        #endregion Private Methods

        #region UIEvents

        /// <summary>
        /// Type combo box selection changed event handler
        /// </summary>
        /// <param name="sender">typecombo</param>
        /// <param name="e">selection changed event</param>
        void typeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and the IconUrl read below then
            // throws.
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            context.WorkItemType = selectedValue;
            typeImageSetter.SetImageSource(selectedValue.IconUrl);
        }

        /// <summary>
        /// Severity combo box selection changed event handler
        /// </summary>
        /// <param name="sender">severity combo</param>
        /// <param name="e">selection changed event</param>
        void severityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            context.Severity = selectedValue;
            severityImageSetter.SetImageSource(selectedValue.IconUrl);
        }

        /// <summary>
        /// Found In combo box selection changed event handler
        /// </summary>
        /// <param name="sender">FoundIn combo</param>
        /// <param name="e">selection changed event arguments</param>
        void foundInComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            context.FoundIn = selectedValue;
        }

        /// <summary>
        /// Category combo box selection changed event handler
        /// </summary>
        /// <param name="sender">category combo</param>
        /// <param name="e">Selection changed event</param>
        void categoryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            // MORE_OPTION is a sentinel entry, not a real category; it opens the picker instead of
            // being stored.
            if (selectedValue != null && selectedValue.Equals(WorkItemUIConstants.MORE_OPTION))
            {
                // RemovedItems holds the entry that was selected before "More", so it can be
                // restored if the picker is cancelled.
                Object previousSelection = e.RemovedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                HandleMoreCategoryOption((UIItemDTO)previousSelection);
            }
            else
            {
                // Each chosen category is pushed into the per-project-area session MRU list, which
                // decides the order in the combo later.
                WorkItemsSessionCache cache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(context.ProjectArea);
                cache.AddCategory(selectedValue);
                context.Category = selectedValue;
                currentCategory = selectedValue;
            }
            // Owners depend on the category, so they are fetched again after every category
            // change, including a cancelled "More".
            FetchOwners();
        }

        /// <summary>
        /// Handle more category option selection.
        /// </summary>
        /// <param name="previousSelection">previous selected category</param>
        private void HandleMoreCategoryOption(UIItemDTO previousSelection)
        {
            // The picker gets every known category, not the five-entry display list.
            UIItemDTO[] attributeValues = GetAllAttributeValues("category");
            CategoryPickerDialog categoryPickerDialog = new CategoryPickerDialog(this, attributeValues);
            WPFUtil.ShowModalDialog(categoryPickerDialog);
            UIItemDTO selectedCategory = null;
            if (categoryPickerDialog.DialogResult ?? false)
            {
                selectedCategory = categoryPickerDialog.SelectedCategory;
            }
            if (selectedCategory != null)
            {
                // If the category is already known, the existing instance is used so that
                // SelectedItem matches an object in the combo by reference.
                UIItemDTO updatedReference = UpdateCategoryValues(selectedCategory);
                if (updatedReference != null)
                {
                    selectedCategory = updatedReference;
                }
                //Add To cache
                WorkItemsSessionCache cache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(context.ProjectArea);
                cache.AddCategory(selectedCategory);
                // The combo is rebuilt before selecting, so the picked category is present in the
                // display list.
                FillCombos("category", categoryComboBox);
                categoryComboBox.SelectedItem = selectedCategory;
                context.Category = selectedCategory;
            }
            else
            {
                // The handler is detached while restoring the old selection, so the restore is not
                // treated as a new choice and does not reopen the picker.
                categoryComboBox.SelectionChanged -= categoryComboBox_SelectionChanged;
                if (previousSelection != null)
                {
                    categoryComboBox.SelectedItem = previousSelection;
                }
                else
                {
                    categoryComboBox.SelectedIndex = -1;
                }
                categoryComboBox.SelectionChanged += categoryComboBox_SelectionChanged;
            }
            // currentCategory follows what the combo shows after the picker closes, whether picked
            // or restored.
            currentCategory = categoryComboBox.SelectedItem as UIItemDTO;
        }

        /// <summary>
        /// Adds the category to the known category values if it is not there yet.
        /// </summary>
        /// <param name="category">selected category</param>
        /// <returns>the existing matching entry, if any</returns>
        private UIItemDTO UpdateCategoryValues(UIItemDTO category)
        {
            UIItemDTO matchedReferences = null;
            if (category != null)
            {
                List<UIItemDTO> mruCategory = new List<UIItemDTO>();
                bool contain = false;
                UIItemDTO[] items = propertyToValuesMap["category"];
                if (items != null && items.Length > 0)
                {
                    foreach (UIItemDTO item in items)
                    {
                        //We may have to update the existing one with archive state
                        if (item.Id.Equals(category.Id))
                        {
                            contain = true;
                            matchedReferences = item;
                        }
                        mruCategory.Add(item);
                    }
                }
                if (!contain)
                {
                    // A new category goes at the end of the known values; the MRU order is applied
                    // later for display.
                    mruCategory.Add(category);
                }
                propertyToValuesMap["category"] = mruCategory.ToArray();
            }

            return matchedReferences;
        }

        /// <summary>
        /// Owned By combo box selection changed event handler
        /// </summary>
        /// <param name="sender">ownedby combo</param>
        /// <param name="e">selection changed event arguments</param>
        void ownedByComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            //Handle more option
            if (selectedValue != null && selectedValue.Equals(WorkItemUIConstants.MORE_OPTION))
            {
                // RemovedItems holds the owner selected before "More", used for restoring after a
                // cancel.
                Object previousSelection = e.RemovedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                HandleMoreOption((UIItemDTO)previousSelection);
                return;
            }
            context.OwnedBy = selectedValue;
        }

        /// <summary>
        /// This handles the More option selection in the owner combo box.
        /// </summary>
        /// <param name="previousSelection">previous selected contributor</param>
        private void HandleMoreOption(UIItemDTO previousSelection)
        {
            // The selection dialog is single-select; only one contributor is taken from it.
            ContributorSelectionDialog contributorSelectionDialog = new ContributorSelectionDialog(this, context.TeamRepository, false, EU.ContributorSelectionDialog_TITLE, EU.ContributorSelectionDialog_PANEL_SUMMARY, "");
            WPFUtil.ShowModalDialog(contributorSelectionDialog);
            ContributorWorkingCopy cwc = null;
            if (contributorSelectionDialog.DialogResult ?? false)
            {
                cwc = contributorSelectionDialog.GetSingleSelectedContributor();
            }
            if (cwc != null)
            {
                // The new entry carries the contributor ItemId as Id, matching how FindOwnerIndex
                // looks up owners.
                UIItemDTO ownedByDto = new UIItemDTO { Id = cwc.ItemId, Label = cwc.Name, IsArchived = cwc.Archived };
                UpdateOwnerList(ownedByDto);
                // ItemsSource is rebuilt so the new owner is present, with "More" kept last.
                ownedByComboBox.ItemsSource = GetAttributeValuesForComboboxDisplay("owner");
                ownedByComboBox.SelectedIndex = FindOwnerIndex(ownedByDto.Id);
                context.OwnedBy = ownedByDto;
            }
            else
            {
                // Detaching the handler keeps the restore from being stored as a new owner or
                // reopening the dialog.
                ownedByComboBox.SelectionChanged -= ownedByComboBox_SelectionChanged;
                if (previousSelection != null)
                {
                    ownedByComboBox.SelectedItem = previousSelection;
                }
                else
                {
                    ownedByComboBox.SelectedIndex = -1;
                }
                ownedByComboBox.SelectionChanged += ownedByComboBox_SelectionChanged;
            }
        }

        /// <summary>
        /// Priority combo box selection changed event handler
        /// </summary>
        /// <param name="sender">priority combo</param>
        /// <param name="e">Selection changed event</param>
        void priorityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            context.Priority = selectedValue;
            priorityImageSetter.SetImageSource(selectedValue.IconUrl);
        }

        /// <summary>
        /// Target combo box selection changed event handler
        /// </summary>
        /// <param name="sender">target combo</param>
        /// <param name="e">Selection changed event</param>
        void targetComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UIItemDTO selectedValue = (UIItemDTO)((ComboBox)sender).SelectedItem;
            // MORE_OPTION opens the iteration picker instead of being stored as a target.
            if (selectedValue != null && selectedValue.Equals(WorkItemUIConstants.MORE_OPTION))
            {
                Object previousSelection = e.RemovedItems != null && e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                HandleMoreTargetOption((UIItemDTO)previousSelection);
            }
            else
            {
                // Each chosen target is pushed into the per-project-area session MRU list, which
                // decides its place in the combo later.
                WorkItemsSessionCache cache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(context.ProjectArea);
                cache.AddTarget(selectedValue);
                context.Target = selectedValue;
                currentIteration = selectedValue;
            }
        }

        /// <summary>
        /// Tags' textbox text changed event handler.
        /// </summary>
        /// <param name="sender">tags textbox</param>
        /// <param name="e">text changed event</param>
        void tagsTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The DataContext set by SetCurrentValues must be a ContentDTO, or this cast throws.
            ContentDTO content = (ContentDTO)((TextBox)sender).DataContext;
            context.Tags = content;
        }

        /// <summary>
        /// Duration textbox text changed event handler.
        /// </summary>
        /// <param name="sender">duration textbox</param>
        /// <param name="e">text changed event</param>
        void durationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The DataContext set by SetCurrentValues must be a UIItemDTO, or this cast throws.
            UIItemDTO content = (UIItemDTO)((TextBox)sender).DataContext;
            context.Duration = content;
        }

        /// <summary>
        /// Correction Estimate textbox text changed event handler.
        /// </summary>
        /// <param name="sender">correction estimate textbox</param>
        /// <param name="e">text changed event</param>
        void correctionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UIItemDTO content = (UIItemDTO)((TextBox)sender).DataContext;
            context.CorrectedEstimate = content;
        }

        /// <summary>
        /// TimeSpent textbox text changed event handler.
        /// </summary>
        /// <param name="sender">timespent textbox</param>
        /// <param name="e">text changed event</param>
        void timeSpentTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UIItemDTO content = (UIItemDTO)((TextBox)sender).DataContext;
            context.TimeSpent = content;
        }

        #endregion UIEvents

        #region CBHelperMethods

        /// <summary>
        /// Gets all the attribute values.
        /// </summary>
        /// <param name="attributeId">attribute Id</param>
        /// <returns>valid attribute values</returns>
        private UIItemDTO[] GetAllAttributeValues(string attributeId)
        {
            switch (attributeId)
            {
                case "owner":
                case "target":
                case "category":
                    // This is the full list for the "More" pickers: no MRU ordering and no
                    // five-entry limit.
                    UIItemDTO[] allValues = propertyToValuesMap[attributeId];
                    List<UIItemDTO> valuesCollection = allValues != null && allValues.Length > 0 ? new List<UIItemDTO>(allValues) : new List<UIItemDTO>();
                    // "More" is removed first and then added again, so it is always last and
                    // appears only once.
                    UIItemDTO moreOption = WorkItemUIConstants.MORE_OPTION;
                    //Remove it from the list
                    if (valuesCollection.Contains(moreOption)) valuesCollection.Remove(moreOption);
                    //Add "More" at the end
                    valuesCollection.Add(moreOption);
                    return valuesCollection.ToArray();
            }
            // For other attributes the stored array itself is returned.
            return propertyToValuesMap[attributeId];
        }

        /// <summary>
        /// Inserts the value into the list at a particular position and returns the item value back for update matches.
        /// </summary>
        /// <param name="list">UIItem list</param>
        /// <param name="index">index location</param>
        /// <param name="item">UIItem</param>
        private UIItemDTO InsertUIItemToList(List<UIItemDTO> list, int index, UIItemDTO item)
        {
            bool contains = false;
            UIItemDTO matched = null;
            if (item != null)
            {
                // Items are matched by Id, so a cached MRU copy and a map entry with the same Id
                // count as one.
                foreach (UIItemDTO matchedItem in list)
                {
                    if (matchedItem.Id.Equals(item.Id))
                    {
                        contains = true;
                        matched = matchedItem;
                        break;
                    }
                }
                if (!contains)
                {
                    // A new item is inserted at the index; existing ones are moved there, keeping
                    // the instance already in the list.
                    list.Insert(index, item);
                }
                else
                {
                    list.Remove(matched);
                    list.Insert(index, matched);
                }
            }
            // Returns the instance already in the list, otherwise item itself (null when item
            // is null).
            return matched ?? item;
        }

        /// <summary>
        /// Gets the attribute values for combobox display. This is done to restrict the number of MRU entries that
        /// are added to the combo box.
        /// </summary>
        /// <param name="attributeId">attribute Id</param>
        private UIItemDTO[] GetAttributeValuesForComboboxDisplay(string attributeId)
        {
            switch (attributeId)
            {
                case "owner":
                    UIItemDTO[] allValues = propertyToValuesMap[attributeId];
                    // Owners get no MRU ordering or limit, only "More" moved to the end.
                    List<UIItemDTO> valuesCollection = allValues != null && allValues.Length > 0 ? new List<UIItemDTO>(allValues) : new List<UIItemDTO>();
                    UIItemDTO moreOption = WorkItemUIConstants.MORE_OPTION;
                    //Remove it from the list
                    if (valuesCollection.Contains(moreOption)) valuesCollection.Remove(moreOption);
                    //Add "More" at the end
                    valuesCollection.Add(moreOption);
                    return valuesCollection.ToArray();
                case "category":
                case "target":
                    UIItemDTO[] existingValues = propertyToValuesMap[attributeId];
                    List<UIItemDTO> values = existingValues != null && existingValues.Length > 0 ? new List<UIItemDTO>(existingValues) : new List<UIItemDTO>();
                    // The MRU lists come from the session cache of the current project area, so
                    // they are shared with other editors for that area.
                    WorkItemsSessionCache cache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(context.ProjectArea);
                    //Add the mru categories and targets
                    if (attributeId == "category")
                    {
                        // MRU entries are placed from index 0 in cache order, then the current
                        // value is moved to index 0. Example: values A,B,C, MRU X,Y and current B
                        // give X,Y,A,B,C, then B,X,Y,A,C.
                        int index = 0;
                        foreach (UIItemDTO value in cache.MRUCategories)
                        {
                            InsertUIItemToList(values, index++, value);
                        }
                        if (currentCategory != null)
                        {
                            // currentCategory is replaced by the instance held in the list if
                            // one matched.
                            currentCategory = InsertUIItemToList(values, 0, currentCategory);
                        }
                    }
                    else
                    {
                        int index = 0;
                        foreach (UIItemDTO value in cache.MRUTargets)
                        {
                            InsertUIItemToList(values, index++, value);
                        }
                        if (currentIteration != null)
                        {
                            currentIteration = InsertUIItemToList(values, 0, currentIteration);
                        }
                    }
                    //Display only 5 entries
                    if (values.Count > MAX_DISPLAYED_COMBO_BOX)
                    {
                        // Example: with eight values, RemoveRange(5, 3) keeps the first five,
                        // which are the current value and the most recent ones.
                        values.RemoveRange(MAX_DISPLAYED_COMBO_BOX, values.Count - MAX_DISPLAYED_COMBO_BOX);
                    }

                    moreOption = WorkItemUIConstants.MORE_OPTION;
                    //Remove it from the list
                    if (values.Contains(moreOption)) values.Remove(moreOption);
                    //Add "More" at the end
                    values.Add(moreOption);
                    return values.ToArray();
            }
            return propertyToValuesMap[attributeId];
        }

        /// <summary>
        /// Handle more Target option selection.
        /// </summary>
        /// <param name="previousSelection">previous selected target</param>
        private void HandleMoreTargetOption(UIItemDTO previousSelection)
        {
            // The picker gets every known target plus "More", not the five-entry display list.
            UIItemDTO[] attributeValues = GetAllAttributeValues("target");
            IterationPickerDialog iterationPickerDialog = new IterationPickerDialog(this, attributeValues);
            WPFUtil.ShowModalDialog(iterationPickerDialog);
            UIItemDTO selectedIteration = null;
            if (iterationPickerDialog.DialogResult ?? false)
            {
                selectedIteration = iterationPickerDialog.SelectedIteration;
            }
            if (selectedIteration != null)
            {
                // If the target is already known, the existing instance is used so that
                // SelectedItem matches an object in the combo by reference.
                UIItemDTO updatedReference = UpdateTargetValues(selectedIteration);
                if (updatedReference != null)
                {
                    selectedIteration = updatedReference;
                }
                WorkItemsSessionCache cache = WorkItemsSessionCacheManager.DefaultInstance.GetSessionCache(context.ProjectArea);
                cache.AddTarget(selectedIteration);
                // The combo is rebuilt before selecting, so the picked iteration is present in the
                // display list.
                FillCombos("target", targetComboBox);
                targetComboBox.SelectedItem = selectedIteration;
                context.Target = selectedIteration;
            }
            else
            {
                // Detaching the handler keeps the restore from being treated as a new target or
                // reopening the picker.
                targetComboBox.SelectionChanged -= targetComboBox_SelectionChanged;
                if (previousSelection != null)
                {
                    targetComboBox.SelectedItem = previousSelection;
                }
                else
                {
                    targetComboBox.SelectedIndex = -1;
                }
                targetComboBox.SelectionChanged += targetComboBox_SelectionChanged;
            }
            // currentIteration follows what the combo shows after the picker closes, whether
            // picked or restored.
            currentIteration = targetComboBox.SelectedItem as UIItemDTO;
        }

        /// <summary>
        /// Adds the target to the known target values if it is not there yet.
        /// </summary>
        /// <param name="target">selected target</param>
        /// <returns>the existing matching entry, if any</returns>
        private UIItemDTO UpdateTargetValues(UIItemDTO target)
        {
            UIItemDTO matchedReferences = null;
            if (target != null)
            {
                List<UIItemDTO> mruTargets = new List<UIItemDTO>();
                bool contain = false;
                UIItemDTO[] items = propertyToValuesMap["target"];
                if (items != null && items.Length > 0)
                {
                    foreach (UIItemDTO item in items)
                    {
                        //We may have to update the existing one with archive state
                        if (item.Id.Equals(target.Id))
                        {
                            contain = true;
                            matchedReferences = item;
                        }
                        mruTargets.Add(item);
                    }
                }
                if (!contain)
                {
                    // A new target goes at the end of the known values; the MRU order is applied
                    // later for display.
                    mruTargets.Add(target);
                }
                propertyToValuesMap["target"] = mruTargets.ToArray();
            }
            return matchedReferences;

        }
        #endregion CBHelperMethods
    }
}
