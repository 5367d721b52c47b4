/*
 * Edits a work item's summary, state and resolution, and keeps the resolution choices in step with
 * the chosen state. Callers pass a shared context through SetContext, which also creates the icon
 * setters. They then register value arrays such as "actionValues" and required names, fill the
 * combos, load current values, and subscribe to events. The state combo holds the current state at
 * index 0 followed by the available actions; picking one stores it in the context and queries the
 * server for matching resolutions through an OperationRunner. SetResolutionValues refills the
 * resolution combo from propertyToValuesMap, keeps the user's earlier choice when it is still
 * offered, and re-prompts for login on authentication errors.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.repository.dtos;
using System.Collections.ObjectModel;
using System.Web;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.resources;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots
{
    public partial class SummarySection : UserControl
    {
        /// <summary>
        /// Shared editor state: the handlers write Summary, State and Resolution into it, and the
        /// resolution query reads State, ItemId and TeamRepository from it.
        /// </summary>
        private LightweightWorkItemEditorContext context;

        /// <summary>
        /// Resolution the user picked while the combo was enabled; FillResolutionCombo records it
        /// before replacing the list, so SetResolutionValues can restore it by Id.
        /// </summary>
        private UIItemDTO lastResolutionSelected;

        private readonly List<string> requiredProperties = new List<string>();
        /// <summary>
        /// Maps attribute names to their selectable values. "actionValues" must be present before
        /// FillStateCombo, and each resolution query adds or overwrites "internalResolution".
        /// </summary>
        private readonly Dictionary<string, UIItemDTO[]> propertyToValuesMap = new Dictionary<string, UIItemDTO[]>();

        /// <summary>
        /// Created in SetContext, so SetCurrentValues and the selection handlers, which set icons
        /// through these, need SetContext first.
        /// </summary>
        private ImageSetter stateImageSetter;
        private ImageSetter resolutionImageSetter;

        public SummarySection()
        {
            InitializeComponent();
        }

        public void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            context = editorContext;
            CreateImageSetters();
        }

        public void SubscribeToUIEvents()
        {
            summaryText.TextChanged += summaryText_TextChanged;
            stateComboBox.SelectionChanged += stateComboBox_SelectionChanged;
            resolutionComboBox.SelectionChanged += resolutionComboBox_SelectionChanged;
        }

        public void UnSubscribeToUIEvents()
        {
            summaryText.TextChanged -= summaryText_TextChanged;
            stateComboBox.SelectionChanged -= stateComboBox_SelectionChanged;
            resolutionComboBox.SelectionChanged -= resolutionComboBox_SelectionChanged;
        }

        /// <summary>
        /// Dictionary.Add throws if the same name is registered twice; the resolution query uses
        /// the indexer instead, so it can overwrite.
        /// </summary>
        public void AddToPropertyValuesMap(string attributeName, UIItemDTO[] attributeValues)
        {
            propertyToValuesMap.Add(attributeName, attributeValues);
        }

        public void AddToRequiredPropertiesMap(string attributeName)
        {
            requiredProperties.Add(attributeName);
        }

        /// <summary>
        /// Only a registered "summary" is checked, failing on null or empty text; other names are
        /// ignored, and an empty list returns true.
        /// </summary>
        public bool IsRequiredPropertiesSet()
        {
            foreach (string property in requiredProperties)
            {
                switch (property)
                {
                    case "summary":
                        if (string.IsNullOrEmpty(summaryText.Text))
                        {
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Order matters: FillResolutionCombo enables the resolution combo only when the state
        /// combo's SelectedIndex is above 0, and FillStateCombo has just replaced the state items.
        /// </summary>
        public void FillCombos()
        {
            FillStateCombo();
            FillResolutionCombo();
        }

        public void SetCurrentValues(string attributeName, Value attributeValue)
        {
            switch (attributeName)
            {
                case "summary":
                    {
                        // The text-changed handler casts this DataContext back to ContentDTO, so
                        // the summary value must be one.
                        summaryText.DataContext = attributeValue;
                        break;
                    }
                case "internalState":
                    {
                        UIItemDTO value = (UIItemDTO)attributeValue;

                        // The current state is wrapped as a STATE entry so it can share the combo
                        // with the ACTION entries.
                        StateAction state = new StateAction(value.Id, value.Label, value.IconUrl, StateActionType.STATE);

                        ObservableCollection<StateAction> collection = (ObservableCollection<StateAction>)stateComboBox.ItemsSource ??
                                                                       new ObservableCollection<StateAction>();

                        // A STATE entry already at index 0 is replaced, so repeated loads keep a
                        // single current state; otherwise it is inserted ahead of the actions,
                        // e.g. [a1, a2] becomes [state, a1, a2].
                        if (collection.Count > 0 && collection[0].Type == StateActionType.STATE)
                        {
                            collection[0] = state;
                        }
                        else
                        {
                            collection.Insert(0, state);
                        }

                        stateComboBox.ItemsSource = collection;
                        // Selecting the current state at index 0 keeps the resolution combo
                        // disabled on the next fill. With events already subscribed, this
                        // selection can also start a resolution query.
                        stateComboBox.SelectedIndex = 0;
                        stateImageSetter.SetImageSource(state.IconUrl);

                        break;
                    }
                case "internalResolution":
                    {
                        // FindSelectedResolution returns -1 when nothing matches, which leaves the
                        // combo without a selection.
                        resolutionComboBox.SelectedIndex = FindSelectedResolution((UIItemDTO)attributeValue);
                        resolutionImageSetter.SetImageSource(((UIItemDTO)attributeValue).IconUrl);
                        resolutionComboBox.IsEnabled = false; //we do not allow adding a resolution if it doesn't exist
                        break;
                    }
            }
        }

        private void summaryText_TextChanged(object sender, TextChangedEventArgs e)
        {
            ContentDTO summaryDTO = (ContentDTO)((TextBox)sender).DataContext;
            context.Summary = summaryDTO;
        }

        private void stateComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The choice is stored before UpdateResolution because the background query reads
            // context.State.
            StateAction stateAction = (StateAction)((ComboBox)sender).SelectedItem;
            context.State = stateAction;
            stateImageSetter.SetImageSource(stateAction.IconUrl);
            UpdateResolution();
        }

        private void resolutionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null arises when nothing is selected; the context then gets a null resolution and
            // the icon is cleared.
            UIItemDTO resolution = (UIItemDTO)((ComboBox)sender).SelectedItem;
            context.Resolution = resolution;
            resolutionImageSetter.SetImageSource(resolution != null ? resolution.IconUrl : null);
        }

        private void UpdateResolution()
        {
            // The progress viewer shows the computing-resolution status on this control while
            // GetResolutionValues runs. SetResolutionValues receives the outcome, including
            // cancellation and errors.
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTING_RESOLUTION);
            OperationRunner<LightweightWorkItemEditorContext, object> runner = new OperationRunner<LightweightWorkItemEditorContext, object>(progressViewer);
            runner.Run(GetResolutionValues, context, SetResolutionValues);
        }

        private object GetResolutionValues(LightweightWorkItemEditorContext editorContext, IProgressMonitor monitor)
        {
            // Five units of work are declared, and four are reported after the server call. Done
            // in the finally block ends the monitor even when the call throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTING_RESOLUTION, 5);
            try
            {
                var client = WorkItemClient.DefaultInstance;
                UIItemDTO[] resolutions = null;
                // Reads the shared context field, the same object passed in as editorContext. The
                // id goes in the seventh argument for an ACTION and the sixth for a STATE; any
                // other type leaves resolutions null.
                switch (context.State.Type)
                {
                    case StateActionType.ACTION:
                        {
                            resolutions = client.GetValues(context.ItemId,
                                                       context.TeamRepository, "internalResolution",
                                                       null, null, null, context.State.Id, monitor);
                            break;
                        }
                    case StateActionType.STATE:
                        {
                            resolutions = client.GetValues(context.ItemId,
                                                       context.TeamRepository, "internalResolution",
                                                       null, null, context.State.Id, null, monitor);
                            break;
                        }
                }
                monitor.Worked(4);
                // Cancellation is checked before the map is updated.
                ProgressMonitorUtil.CheckCancel(monitor);
                if (propertyToValuesMap.ContainsKey("internalResolution"))
                {
                    propertyToValuesMap["internalResolution"] = resolutions;
                }
                else
                {
                    propertyToValuesMap.Add("internalResolution", resolutions);

                }
                // The result is unused; the resolutions reach SetResolutionValues through
                // propertyToValuesMap.
                return null;
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void SetResolutionValues(LightweightWorkItemEditorContext editorContext, object returnVal, bool isCanceled, System.Exception error)
        {
            // A cancelled query changes nothing on screen.
            if (isCanceled)
            {
                return;
            }
            if (error != null)
            {
                if (error is AuthenticationRequiredException)
                {
                    // Marks the repository logged out with an authentication-required error and
                    // prompts for login. The whole query is repeated only if the repository ends
                    // up logged in.
                    ITeamRepository repository = ((RepositoryConnectionException)(AuthenticationRequiredException)error).Repository;
                    repository.State = TeamRepositoryState.LOGGED_OUT;
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_REQUIRED;
                    CommonLoginUtils.Login(this, repository);
                    if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        UpdateResolution();
                    }
                }
                else
                {
                    // Other failures are reported to the user and traced, and the resolution combo
                    // keeps its earlier items.
                    ExceptionHandler.Handle(WorkItemUILibraryResources.LightweightWorkItemEditor_COMPUTE_RESOLUTION,
                                            WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_COMPUTING_RESOLUTION,
                                            error);
                    RTCTrace.Msg(TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_COMPUTING_RESOLUTION);
                    RTCTrace.Msg(TraceLevel.Warning, error.Message);
                }
            }
            else
            {
                try
                {
                    // FillResolutionCombo first records the current enabled choice in
                    // lastResolutionSelected, so the lookup below matches against the selection
                    // made before this query.
                    FillResolutionCombo();

                    ObservableCollection<UIItemDTO> resolutions = (ObservableCollection<UIItemDTO>)resolutionComboBox.ItemsSource;
                    if (resolutions.Count > 0)
                    {
                        // Restores the earlier choice by Id when the new list still offers it;
                        // e.g. a previous choice with Id r2 against a new list [r1, r2] selects
                        // index 1.
                        if (lastResolutionSelected != null)
                        {
                            foreach (UIItemDTO resolution in resolutions)
                            {
                                if (resolution.Id == lastResolutionSelected.Id)
                                {
                                    resolutionComboBox.SelectedIndex = resolutions.IndexOf(resolution);
                                    break;
                                }
                            }
                        }

                        // With no match, or nothing remembered, the first resolution is selected,
                        // so a non-empty list always ends with a selection and an icon.
                        if (resolutionComboBox.SelectedIndex == -1)
                        {
                            resolutionComboBox.SelectedIndex = 0;
                        }
                        resolutionImageSetter.SetImageSource(((UIItemDTO)resolutionComboBox.SelectedItem).IconUrl);
                    }
                }
                catch (System.Exception e)
                {                   
                    // Failures while refilling are only traced, and the combo keeps whatever it
                    // shows.
                    RTCTrace.Msg(TraceLevel.Warning, "SummarySection::SetResolutionValues: errors " + e);
                }
            }
        }

        /// <summary>
        /// Rebuilds the state list from ACTION entries only; SetCurrentValues later puts the
        /// current state back at index 0. A missing "actionValues" key throws, while a null or
        /// empty array gives an empty list.
        /// </summary>
        private void FillStateCombo()
        {
            ObservableCollection<StateAction> collection = new ObservableCollection<StateAction>();

            UIItemDTO[] actions = propertyToValuesMap["actionValues"];
            if (actions != null && actions.Length > 0)
            {
                for (int i = 0; i < actions.Length; i++)
                {
                    UIItemDTO action = actions[i];

                    collection.Add(new StateAction(action.Id, action.Label, action.IconUrl, StateActionType.ACTION));
                }
            }

            stateComboBox.ItemsSource = collection;
        }

        private void FillResolutionCombo()
        {
            // Only a choice made while the combo was enabled is remembered, so the initial
            // resolution, shown disabled, is not carried over.
            if (resolutionComboBox.IsEnabled && resolutionComboBox.SelectedItem != null)
            {
                lastResolutionSelected = (UIItemDTO)resolutionComboBox.SelectedItem;
            }

            ObservableCollection<UIItemDTO> collection = new ObservableCollection<UIItemDTO>();


            if (propertyToValuesMap.ContainsKey("internalResolution"))
            {
                UIItemDTO[] resolutions = propertyToValuesMap["internalResolution"];
                if (resolutions != null && resolutions.Length > 0)
                {
                    for (int i = 0; i < resolutions.Length; i++)
                    {
                        // The resolution whose Id equals DUPLICATE_ID is left out of the list.
                        if (resolutions[i].Id != LightweightWorkItemEditorConstants.DUPLICATE_ID)
                        {
                            collection.Add(resolutions[i]);
                        }
                    }
                }
            }

            resolutionComboBox.ItemsSource = collection;
            // Enabled only for an entry past index 0, which holds the current state once
            // SetCurrentValues has inserted it, and only when some resolution remains; e.g.
            // SelectedIndex 2 with three resolutions enables it, while index 0 or an empty list
            // disables it.
            resolutionComboBox.IsEnabled = stateComboBox.SelectedIndex > 0 && collection.Count > 0;

        }

        /// <summary>
        /// Returns the first index whose Id or Label equals the given value, so a label match alone
        /// is enough. Returns -1 for a null value, a null or empty list, or no match.
        /// </summary>
        private int FindSelectedResolution(UIItemDTO selectedValue)
        {
            if (selectedValue != null)
            {
                ObservableCollection<UIItemDTO> collection = (ObservableCollection<UIItemDTO>)resolutionComboBox.ItemsSource;

                if (collection != null && collection.Count > 0)
                {
                    for (int i = 0; i < collection.Count; i++)
                    {
                        if (collection[i].Id == selectedValue.Id ||
                            collection[i].Label == selectedValue.Label)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        private void CreateImageSetters()
        {
            // Both setters are built from the repository of the context passed to SetContext at
            // this point.
            stateImageSetter = new ImageSetter(context.TeamRepository, stateImage);
            resolutionImageSetter = new ImageSetter(context.TeamRepository, resolutionImage);
        }
    }
}
