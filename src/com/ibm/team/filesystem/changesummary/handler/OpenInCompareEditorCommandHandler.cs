/*
 * Opens the compare editor for one change summary entry, either a ChangeSummaryItemEntry or a
 * ChangeSummaryReviewEntry, with the constructor used setting inputType. ValidateInput gates the
 * menu item, CanExecute and CreateOperation alike. An item entry marked incomplete never gets an
 * operation and may only show an informational dialog. Otherwise OpenInCompareEditorOperation
 * runs: it delegates item entries to ChangeSummaryUtil.OpenInCompareEditor, or for review entries
 * it picks before and after state ids, looks up the file's name in each state for path hints, and
 * opens the editor on the raw change.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.handler
{
    class OpenInCompareEditorCommandHandler : OperationCommandHandler
    {
        private readonly DependencyObject parent;
        private readonly RoutedUICommand command;
        private readonly ChangeSummaryItemEntry changeSummaryItemEntry;
        private readonly ChangeSummaryReviewEntry reviewItemEntry;
        private readonly string repositoryUri;
        /// <summary>
        /// Records which of the two entry fields is in use; every switch and check in the handler
        /// branches on it.
        /// </summary>
        private readonly CompareEditorInputType inputType;
        private readonly ChangeSummaryViewModel model;

        /// <summary>
        /// This constructor chains to the review-entry constructor with a null review entry, which
        /// stores the shared fields and sets inputType to ChangeSummaryReviewEntry. The body here
        /// then stores the item entry and overwrites inputType, so the final value is
        /// ChangeSummaryItemEntry.
        /// </summary>
        public OpenInCompareEditorCommandHandler(DependencyObject parentControl, RoutedUICommand command, 
            ChangeSummaryViewModel model, ChangeSummaryItemEntry ceItemEntry, string repositoryUri) :
            this(parentControl, command, model, (ChangeSummaryReviewEntry)null, repositoryUri)
        {
            changeSummaryItemEntry = ceItemEntry;
            inputType = CompareEditorInputType.ChangeSummaryItemEntry;
        }

        
        public OpenInCompareEditorCommandHandler(DependencyObject parentControl, RoutedUICommand command, ChangeSummaryViewModel model,
            ChangeSummaryReviewEntry reviewEntry, string repositoryUri)
            : base(parentControl, command)
        {
            parent = parentControl;
            this.command = command;
            this.model = model;
            reviewItemEntry = reviewEntry;
            this.repositoryUri = repositoryUri;
            inputType = CompareEditorInputType.ChangeSummaryReviewEntry;
        }
        public override string ActionTitle
        {
            get
            {
                return ChangeSummaryViewResources.OpenInCompareEditor_Title;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return ChangeSummaryViewResources.OpenInCompareEditor_Failed;
            }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            switch (inputType)
            {
                case CompareEditorInputType.ChangeSummaryItemEntry:
                    if(!ValidateInput())
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on item entry - invalid input");
                        return null;
                    }

                    // Incomplete item entries never produce an operation. With the
                    // DetailsPanePromptOnIncompleteChanges preference on, a modal explanation is
                    // shown first; with it off, the request is dropped silently.
                    if (changeSummaryItemEntry.IsIncomplete)
                    {
                        bool showMessage = ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges;
                        if (showMessage)
                        {
                            // The checkbox is built from the changesummary.prefs name, the default
                            // repository preferences file name and the
                            // no_details_pane_prompt_on_incomplete_changes key. Its content is
                            // placed inside the dialog below.
                            DoNotAskAgainCheckbox data = new DoNotAskAgainCheckbox("changesummary.prefs",
                                ChangeSummaryViewResources.DoNotAskAgain,
                                ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                "changesummary.no_details_pane_prompt_on_incomplete_changes", string.Empty);
                            MessageDetails details = new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog, MessageId.CRRTC8542W,
                                ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction,
                                ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                            BasicMessageDialogWithDetails dialog = new BasicMessageDialogWithDetails(this.parent, 
                                ChangeSummaryViewResources.IncompleteAggregateDialog_Title,
                                details, SystemIcons.Information, BasicMessageDialog.OK,
                                MessageBoxResult.OK);
                            dialog.SetDialogContent(data.CreateDialogContent());
                            // Blocks until the single-button dialog is closed. Null is then
                            // returned, just as when no prompt is shown.
                            WPFUtil.ShowModalDialog(dialog);
                        }
                        return null;
                    }
                    else
                    {
                        return new OpenInCompareEditorOperation(parent.Dispatcher, changeSummaryItemEntry, model, repositoryUri);
                    }
                case CompareEditorInputType.ChangeSummaryReviewEntry:
                    if (!ValidateInput())
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "OpenInCompareEditorCommandHandler.CreateOperation(): Action ignored on review entry - invalid input");
                        return null;
                    }
                    return new OpenInCompareEditorOperation(parent.Dispatcher, reviewItemEntry, model, repositoryUri);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The item goes in the first menu group with relevance 0. When the input is invalid the
        /// item is still shown, but disabled, and it gets neither the binding nor the command.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = ActionTitle;
            menuItem.Icon = null;
            menuItem.CommandParameter = null;
            menuItem.MenuGroup = MenuGroup.FIRST;
            menuItem.Relevance = 0;
            if(ValidateInput())
            {
                menuItem.CommandBindings.Add(Binding);
                menuItem.Command = command;
                menuItem.IsEnabled = true;
            }
            else
            {
                menuItem.IsEnabled = false;
            }
            return menuItem;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateInput();
        }

        /// <summary>
        /// Both branches require a non-null entry and handle, a non-empty repository URI, and a
        /// handle ItemType that is present and not ChangeSummaryUtil.ITEM_TYPE_FOLDER, so folders
        /// are never opened here. A failing check writes a warning trace each time it runs,
        /// including on every CanExecute query.
        /// </summary>
        private bool ValidateInput()
        {
            if (inputType == CompareEditorInputType.ChangeSummaryItemEntry)
            {
                if (changeSummaryItemEntry == null || changeSummaryItemEntry.ItemHandle == null ||
                    string.IsNullOrEmpty(repositoryUri) || changeSummaryItemEntry.ItemHandle.ItemType == null ||
                    changeSummaryItemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "OpenInCompareEditorCommandHandler.ValidateInput(): Action disabled - possibly invalid type");
                    return false;
                }
            }
            else if (inputType == CompareEditorInputType.ChangeSummaryReviewEntry)
            {
                if (reviewItemEntry == null || reviewItemEntry.VersionableHandle == null ||
                    string.IsNullOrEmpty(repositoryUri) || reviewItemEntry.VersionableHandle.ItemType == null ||
                    reviewItemEntry.VersionableHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "OpenInCompareEditorCommandHandler.ValidateInput(): Action disabled - possibly invalid type");
                    return false;
                }
            }
            return true;
        }
    }

    class OpenInCompareEditorOperation : AbstractOperation
    {
        /// <summary>
        /// Either a ChangeSummaryReviewEntry or a ChangeSummaryItemEntry; for any other object Run
        /// does no work and still returns true.
        /// </summary>
        private readonly object input;
        private readonly string repositoryUri;
        private readonly ChangeSummaryViewModel model;
        /// <summary>
        /// Used only when resolving file names for review entries, as the first argument to
        /// ChangeSummaryUtil.ValidateRepositoryConnection.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher dispatcher;

        public OpenInCompareEditorOperation(System.Windows.Threading.Dispatcher dispatcher, object input, ChangeSummaryViewModel model, string repositoryUri)
        {
            this.dispatcher = dispatcher;
            this.input = input;
            this.model = model;
            this.repositoryUri = repositoryUri;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            string fileItemId = null;
            string beforeStateId = null;
            string afterStateId = null;
            string beforePathHint = string.Empty;
            string afterPathHint = string.Empty;
            // Of the 20 units, a review entry spends 10 on GetCFA and 10 on the compare editor. An
            // item entry passes all 20 to ChangeSummaryUtil.OpenInCompareEditor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OperationInProgressMessage, 20);
            try
            {
                if (input is ChangeSummaryReviewEntry)
                {
                    ChangeSummaryReviewEntry reviewEntry = input as ChangeSummaryReviewEntry;
                    string cfi = ChangeSummaryUtil.GetCFA(new SubProgressMonitor(monitor, 10), true);
                    // Without merge states, the entry's own before and after states are compared.
                    // With merge states, the last one replaces BeforeStateId as the before side;
                    // for example, MergeStates [m1, m2] compares m2's StateId against
                    // AfterStateId.
                    if (reviewEntry.MergeStates == null || reviewEntry.MergeStates.Length <= 0)
                    {
                        beforeStateId = reviewEntry.BeforeStateId;
                        afterStateId = reviewEntry.AfterStateId;
                        fileItemId = reviewEntry.VersionableHandle.ItemId;
                        // Each hint is the file's name in that state, or null when
                        // GetFileVersionableName cannot resolve it.
                        beforePathHint = GetFileVersionableName(reviewEntry, fileItemId, beforeStateId, monitor);
                        afterPathHint = GetFileVersionableName(reviewEntry, fileItemId, afterStateId, monitor);
                    }
                    else
                    {
                       
                        beforeStateId = reviewEntry.MergeStates[reviewEntry.MergeStates.Length -1].StateId;
                        afterStateId = reviewEntry.AfterStateId;
                        fileItemId = reviewEntry.VersionableHandle.ItemId;
                        beforePathHint = GetFileVersionableName(reviewEntry, fileItemId, beforeStateId, monitor);
                        afterPathHint = GetFileVersionableName(reviewEntry, fileItemId, afterStateId, monitor);
                    }
                    OpenCompareEditor.OpenOnRawChange(
                        repositoryUri,
                        cfi,
                        fileItemId,
                        beforeStateId,
                        beforePathHint,
                        afterStateId,
                        afterPathHint,
                        new SubProgressMonitor(monitor, 10)
                    );
                }
                else if (input is ChangeSummaryItemEntry)
                {
                    ChangeSummaryItemEntry ceItemEntry = input as ChangeSummaryItemEntry;
                    ChangeSummaryUtil.OpenInCompareEditor(ceItemEntry, repositoryUri, new SubProgressMonitor(monitor, 20));
                }
            }
            finally
            {
                monitor.Done();
            }
            // True is returned whenever no exception escapes; exceptions from the editor calls
            // propagate after Done has run.
            return true;
        }

        /// <summary>
        /// Returns the name the file item had in the given state. It returns null when the model
        /// has no context type or id, itemId or stateId is empty, the repository connection does
        /// not validate, no component id is found, or the versionable lookup yields nothing. The
        /// component id is needed because the lookup is keyed by model context, component, item and
        /// state.
        /// </summary>
        private string GetFileVersionableName(object input, string itemId, string stateId, IProgressMonitor monitor)
        {
            string name = null;
            ITeamRepository repository = null;
            if (model.ContextTypeId == null || model.ContextId == null)
            {
                return null;
            }

            // The context check above returns before this work begins, and every later return
            // passes through the finally block, which calls Done. The 10 units are split as 5 for
            // the component lookup and 5 for the versionable fetch.
            monitor.BeginWork(ChangeSummaryViewResources.FetchingChangeSetDetails, 10);
            try
            {
                if (string.IsNullOrEmpty(itemId) || string.IsNullOrEmpty(stateId))
                    return null;

                if (!ChangeSummaryUtil.ValidateRepositoryConnection(dispatcher, model.RepositoryURI, out repository))
                {
                    return null;
                }
                
                string componentItemId = null;

                if (input is ChangeSummaryReviewEntry)
                {
                    // The entry's ItemId holds the change set id given to its constructor and is
                    // the key into the model's CsId2CsWrapperMap. A cached ComponentId is used
                    // when present; otherwise the server is asked.
                    ChangeSetWrapper cswrapper = model.CsId2CsWrapperMap[((ChangeSummaryReviewEntry)input).ItemId];

                    componentItemId = cswrapper.ComponentId ?? MakeServerCallToGetComponentId(
                            cswrapper, new SubProgressMonitor(monitor, 5));
                }
                else if (input is ChangeSummaryItemEntry)
                {
                    componentItemId = ((ChangeSummaryItemEntry)input).ParentComponent.ItemId;
                }

                if (componentItemId == null)
                    return null;

                ScmVersionable fileVersionable = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetFileVersionableForId(repository,
                                            model.ContextTypeId, model.ContextId,
                                            componentItemId,
                                            itemId, stateId, false,
                                            new SubProgressMonitor(monitor, 5));
                // A missing result, or a result without a Versionable, gives null rather than an
                // exception.
                if (fileVersionable == null || fileVersionable.Versionable == null)
                {
                    return null;
                }
                name = fileVersionable.Versionable.Name;
                return name;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Asks the server for just this change set, from the repository at the wrapper's
        /// RepositoryURL. It returns the ComponentItemId only when exactly one change set comes
        /// back. Any other outcome returns null, which makes GetFileVersionableName return null.
        /// </summary>
        private string MakeServerCallToGetComponentId(ChangeSetWrapper csWrapper, IProgressMonitor monitor)
        {
            string[] changeSetIds = { csWrapper.ChangeSetId };
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(csWrapper.RepositoryURL);
            ScmChangeSetList csList = com.ibm.team.scm.client.ScmClient.DefaultInstance.GetChangeSets(repository, changeSetIds, monitor);
            if (csList != null && csList.ChangeSets != null && csList.ChangeSets.Length == 1)
            {
                return csList.ChangeSets[0].ComponentItemId;
            }
            return null;
        }
    }
}
