/*
 * Adds an "assign comment" action to team advisor advises about incoming, outgoing or conflicting
 * changes whose XML asks for a change set comment, and then carries out that action.
 * StartListening subscribes NewActionAdvises to the mediator, and NewActionAdvises offers
 * AddComment for each matching advise. AddComment reads the change set and repository UUIDs from
 * the advise XML, asks the user for a comment in a modal dialog, and hands the work to an
 * OperationRunner that reports progress on the status bar. ExecuteAddComment sets the comment
 * through the filesystem client only when the repository is already logged in, and
 * FinishAddComment shows any exception in a dialog.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.teamadvisor.data;
using com.ibm.team.process.ui.teamadvisor.events;
using com.ibm.team.process.ui.teamadvisor.util;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
namespace com.ibm.team.filesystem.ui.handlers
{
    public class AdviseActionsEventHandler
    {
        /// <summary>
        /// Holds the three values that AddComment passes through the runner to ExecuteAddComment
        /// and FinishAddComment; they are set once in the constructor.
        /// </summary>
        private class AddCommentArgs
        {
            public AddCommentArgs(string csId, string repoUUID, string csComment)
            {
                ChangesetID = csId;
                RepositoryUUID = repoUUID;
                ChangesetComment = csComment;
            }
            public String ChangesetID { get; private set; }
            public String RepositoryUUID {get; private set;}
            public String ChangesetComment {get; private set;}
        }

        /// <summary>
        /// These are tag names read from the advise XML. The WANTS_CS_COMMENT tag must hold TRUE,
        /// compared ignoring case, before the action is offered.
        /// </summary>
        private const string WANTS_CS_COMMENT = "fWantsComment";
        private const string REPOSITORY_UUID_KEY = "fRepositoryUuid";
        private const string CHANGEST_UUID_KEY = "fChangeSet";
        private const string TRUE = "true";        

        /// <summary>
        /// The action appears only after this has been called. Each call adds another subscription
        /// of the same handler, so repeated calls make it run more than once per advise.
        /// </summary>
        public static void StartListening()
        {
            TeamAdvisorEventMediator.DefaultInstance.NewActionAdvises +=
                new System.EventHandler<AdviseActionEventArgs>(NewActionAdvises);
        }

        /// <summary>
        /// Runs for each advise that is being offered actions. Only advises that pass
        /// InterestedAdvise get the AssignComment entry, with AddComment as its callback.
        /// </summary>
        private static void NewActionAdvises(object sender, AdviseActionEventArgs e)
        {                        
            if (InterestedAdvise(e.Data))
            {
                e.ActionInfo.Add(new AdviseActionEventArgs.ActionData(FilesystemUIResourceUtil.AssignComment,
                    new AdviseAction(AddComment)));
            }
        }

        /// <summary>
        /// Both the type and the flag must match. For example, an OUTGOING_CHANGE whose
        /// fWantsComment is "True" qualifies, but the same type with "false", or with the tag
        /// missing (the instance Equals returns false for null), does not.
        /// </summary>
        private static bool InterestedAdvise(string xmlData)
        {
            AdviseType type = RSFParser.GetAdviseType(xmlData);            
            return (type == AdviseType.INCOMING_CHANGE || type == AdviseType.OUTGOING_CHANGE || type == AdviseType.CONFLICTING_CHANGE)
                && TRUE.Equals(RSFParser.GetValueByTag(xmlData, WANTS_CS_COMMENT), StringComparison.InvariantCultureIgnoreCase);
        }

        private static void AddComment(string repoURI, string xmlData)
        {
            // TryGetValue leaves a variable null when its tag is absent from the map.
            IDictionary<string, string> valueMap = GetActionData(xmlData);
            string repoUUID;
            valueMap.TryGetValue(REPOSITORY_UUID_KEY, out repoUUID);
            string csId;
            valueMap.TryGetValue(CHANGEST_UUID_KEY, out csId);
            // get uuid if it is item handle
            csId = RSFParser.GetUUIDFromHandle(csId);
            
            // When either ID is missing or empty, nothing is shown and nothing is sent.
            if(string.IsNullOrEmpty(repoUUID) || string.IsNullOrEmpty(csId))
            {
                return;
            }

            InputDialog inputDialog = new InputDialog(null, FilesystemUIResources.EditCommentTitle, FilesystemUIResources.EditCommentMessage, FilesystemUIResources.EnterComment);            
            // This blocks until the dialog closes. An absent or empty Result leaves csComment null
            // or empty and ends the action without contacting the server.
            WPFUtil.ShowModalDialog(inputDialog);
            string csComment = null;
            if (inputDialog.Result != null)
            {
                csComment = inputDialog.Result;
            }
            if (string.IsNullOrEmpty(csComment))
            {
                return;
            }

            AddCommentArgs args = new AddCommentArgs(csId, repoUUID, csComment);
            // The viewer is bound to the calling thread's dispatcher. Run is given the work step,
            // its argument and the completion step.
            IProgressViewer viewer = new VsStatusbarProgressViewer(Dispatcher.CurrentDispatcher, FilesystemUIResourceUtil.AssignComment);
            OperationRunner<AddCommentArgs,object> runner = new OperationRunner<AddCommentArgs,object>(viewer);
            runner.Run(ExecuteAddComment, args, FinishAddComment);  
        }

        /// <summary>
        /// This returns null in every case, and the finally block calls monitor.Done even on the
        /// early return for an unknown or logged-out repository.
        /// </summary>
        private static object ExecuteAddComment(AddCommentArgs args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUIResourceUtil.AssignComment, 75);
            try
            {
                TeamRepositoryDTO repoDTO = FilesystemRepositoryUtils.GetRepositoryByUUID(args.RepositoryUUID, new SubProgressMonitor(monitor, 20));

                // we do not log in while adding comment if the repository is not active yet.
                if(repoDTO == null || !repoDTO.StateLoggedIn)
                {
                    return null;
                }                

                monitor.Worked(20);

                // The request names the repository by the URI found for the UUID, because the
                // advise XML carries only the UUID.
                ParmsSetChangeSetComment parms = new ParmsSetChangeSetComment();
                parms.changeSet = new ParmsChangeSet();
                parms.changeSet.repositoryUrl = repoDTO.RepositoryURI;
                parms.changeSet.changeSetItemId = args.ChangesetID;
                parms.comment = args.ChangesetComment;
                FilesystemClient.DefaultInstance.SetChangeSetComment(parms, new SubProgressMonitor(monitor, 50));
            }
            finally
            {
                monitor.Done();
            }

            return null;
        }

        /// <summary>
        /// Only an exception is reported. A cancelled run or the null result shows nothing.
        /// </summary>
        private static void FinishAddComment(AddCommentArgs args, object result, bool iscanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.DisplayExceptionInDialog(null, FilesystemUIResources.EditCommentTitle, FilesystemUIResources.EditCommentFailed, exception);
            }
        }

        /// <summary>
        /// Extracts only the change set and repository tags into a map keyed by tag name;
        /// AddComment reads that map with the same constants.
        /// </summary>
        private static IDictionary<string, string> GetActionData(string xmlData)
        {
            string[] tags = {CHANGEST_UUID_KEY, REPOSITORY_UUID_KEY};
            return RSFParser.GetValuesByTags(xmlData, tags);
        }
    }
}
