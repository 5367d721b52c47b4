/*
 * Handles the AddRelatedLink command on a work item editor's links tab. CreateOperation looks at
 * the links field's ItemType and shows a modal dialog: one lets the user pick work items, the
 * other takes a URL and a comment. It then raises WorkItemEventMediator's links-tab link-added
 * event with the parent work item id, the field and the user's input. No operation is built, so
 * the dialogs and the event carry the whole effect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.workitem.ui.explorer;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.repository.service;
using com.ibm.team.workitem.ui.dialogs;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.operationhandlers
{
    public class LinksTabAddItemsMenuHandler : OperationCommandHandler
    {
        /// <summary>
        /// Nothing assigns this after its null initializer, so CreateOperation always returns null.
        /// </summary>
        private readonly AbstractOperation operation = null;
        /// <summary>
        /// Passed unchanged as the work item id in every link-added event this handler raises.
        /// </summary>
        private readonly string parentId;

        private readonly ProjectAreaWorkingCopy projectArea;
        private readonly EditorLinksDataFields editorLinksDataFields;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentControl"></param>
        /// <param name="id"></param>
        /// <param name="projectArea"></param>
        /// <param name="fields"></param>
        public LinksTabAddItemsMenuHandler( DependencyObject parentControl, string id, ProjectAreaWorkingCopy projectArea, EditorLinksDataFields fields)
            :base(parentControl, CommonWorkItemCommands.AddRelatedLink)
        {
            this.ParentControl = parentControl;
            this.parentId = id;
            this.editorLinksDataFields = fields;
            this.projectArea = projectArea;
        }

        /// <summary>
        /// Used by the OperationCommandHandler to display action title
        /// specified in the menu. 
        /// </summary>
        public override string ActionTitle
        {
            get { return WorkItemUILibraryResources.AssociateWorkItem_Menu; }
        }

        /// <summary>
        /// Used by the OperationCommandHandler to display an error message in
        /// case the operation fails.
        /// </summary>
        protected override string ErrorMessage
        {
            get { return WorkItemUILibraryResources.ErrorAssociateWorkItem; }
        }

        /// <summary>
        /// Creates the operation which represents the task that needs to be 
        /// executed when the menu item/tool bar item is invoked by the 
        /// user.
        /// </summary>
        /// <returns></returns>
        protected override AbstractOperation CreateOperation(object sender, System.Windows.Input.ExecutedRoutedEventArgs ea)
        {
            if (this.editorLinksDataFields != null)
            {
                String linkedWorkItemID = parentId;

                // Only two cases act. "WorkItem" opens the work item picker and null opens the URL
                // dialog. Any other ItemType returns with no dialog and no event.
                if (editorLinksDataFields.ItemType == "WorkItem")
                {
                    List<WorkItemSummary> resultList = null;
                    WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(ParentControl, projectArea.Parent, true);
                    WPFUtil.ShowModalDialog(dialog);

                    // DialogResult is a nullable bool, so comparing with true treats both false
                    // and null as no selection.
                    if (dialog.DialogResult == true)
                    {
                        resultList = dialog.GetResults();
                    }

                    // resultList stays null when the dialog was not accepted, and an empty
                    // selection also raises no event.
                    if (resultList != null && resultList.Count > 0)
                    {
                        // The event receives a new list, distinct from the one GetResults
                        // returned.
                        List<WorkItemSummary> selectedSummaries = new List<WorkItemSummary>();
                        foreach (WorkItemSummary workItemSummary in resultList)
                        {
                            selectedSummaries.Add(workItemSummary);
                        }
                        WorkItemEventMediator.DefaultInstance.RaiseOnEditorLinksTabLinkAddedEvent(linkedWorkItemID, 
                            editorLinksDataFields, selectedSummaries);
                    }
                }
                else if (editorLinksDataFields.ItemType == null)
                {
                    // The title joins the fixed links-tab window title with the field's
                    // DisplayName through the history item display format.
                    String title = String.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT,
                        WorkItemUILibraryResources.EditorLinksTab_calm_InitialWindow_Title, editorLinksDataFields.DisplayName);
                    AddLinkDialog dialog = new AddLinkDialog(title);
                    WPFUtil.ShowModalDialog(dialog);

                    if (dialog.DialogResult == true)
                    {
                        // The event gets the link as string keys uri, comment and type; type comes
                        // from ItemType, which is null in this branch.
                        Dictionary<string, string> linkData = new Dictionary<string, string>();
                        linkData.Add("uri", dialog.ResultURL);
                        linkData.Add("comment", dialog.ResultComment);
                        linkData.Add("type", editorLinksDataFields.ItemType);
                        WorkItemEventMediator.DefaultInstance.RaiseOnEditorLinksTabLinkAddedEvent(linkedWorkItemID, 
                                         editorLinksDataFields, linkData);                       
                    }
                }
            }
            return operation;
        }


    }
}
