using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using System.Windows;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.scm.ui.resources;
namespace com.ibm.team.scm.ui.editors
{
    public class EditorUtil
    {
        /// <summary>
        /// The method check if a user is logged in or not to a repository.
        /// </summary>
        /// <param name="parent">Parent DependencyObject of returned UI element.</param>
        /// <param name="Repository">Collaboration client context for querying repository.</param>
        /// <returns></returns>
        public static bool DisplayMessageIfNotLoggedIn(DependencyObject parent, ITeamRepository Repository)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Entering DisplayMessageIfNotLoggedIn");
            // True when there is no repository or it is not logged in; a null repository shows the
            // message with an empty repository name.
            if (Repository != null && Repository.State != TeamRepositoryState.LOGGED_IN || Repository == null)
            {
                string RepositoryName = string.Empty;
                if (Repository != null)
                {
                    RepositoryName = Repository.ConnectionInfo.Name;
                }
                MessageDetails messageDetails = new MessageDetails(string.Format(ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR, RepositoryName),
                        ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_MessageId,  // id
                        ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_UserAction, // Action
                        ScmUILibrary_VSResources.REPOSITORY_NOT_LOGGED_IN_ERROR_UserExplanation, // Explanation
                                    ProductHelpUtil.HelpPage.Troubleshooting_ScriptingRTC_MessageCodes_MessageCodes); // help

                MessageDialog.Error(parent, CommonMessages.ERROR_TITLE, messageDetails);
                // Returns true when the message was shown, so callers proceed only on false.
                return true;
            }

            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Exiting DisplayMessageIfNotLoggedIn");
            return false;
        }

        /// <summary>
        /// The method check if a user is logged in or not to a repository, and prompts a login dialog if not.
        /// </summary>
        /// <param name="parent">Parent DependencyObject of returned UI element.</param>
        /// <param name="repository">Collaboration client context for querying repository.</param>
        /// <returns></returns>
        public static bool PromptLoginDialogIfNotLoggedIn(DependencyObject parent, ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Entering PromptLoginDialogIfNotLoggedIn");
            // Nothing is attempted for a null repository, which then yields false.
            if (repository != null && repository.State != TeamRepositoryState.LOGGED_IN)
            {
                CommonLoginUtils.Login(parent, repository);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "EditorUtil: Exiting PromptLoginDialogIfNotLoggedIn");

            // The state is read again after the login dialog, so a cancelled or failed login
            // returns false.
            return repository != null && repository.State == TeamRepositoryState.LOGGED_IN;
        }
    }
}
