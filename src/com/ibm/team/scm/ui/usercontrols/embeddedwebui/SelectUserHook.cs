/*
 * Lets the embedded web page ask the user to pick one contributor. invokeOperation queues a
 * selection dialog on the given dispatcher and returns null at once. When the dialog closes, the
 * queued delegate sends either a JSON object with the contributor's name, itemId and userId, or
 * null when nothing was chosen. It sends this result to the mediator's invokeCallback together
 * with the original requestId and callback name.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.embeddedwebui
{
    class SelectUserHook : ScriptingHook
    {
        public const string SELECT_USER = "selectUser";
        private EmbeddedScriptingMediator mediator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mediator"></param>
        /// <param name="input"></param>
        public SelectUserHook(EmbeddedScriptingMediator mediator, ScriptingMediatorInput input)
            : base(input)
        {
            Name = SELECT_USER;
            this.mediator = mediator;
        }

        /// <inheritDoc/> 
        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher)
        {
            // The dialog runs later on the dispatcher's thread, so the page learns the result only
            // through the callback, never from the return value.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate()
            {
                JSONObject result = null;
                ContributorWorkingCopy contributor = getContributor();
                if (contributor != null)
                {
                    result = new JSONObject();
                    result["name"] = contributor.Name;
                    result["itemId"] = contributor.ItemId;
                    result["userId"] = contributor.UserId;
                }
                mediator.invokeCallback(requestId, callbackMethod, result);
            }));
            // Null signals that the answer will arrive asynchronously through invokeCallback.
            return null;
        }

        private ContributorWorkingCopy getContributor()
        {
            ContributorSelectionDialog dialog = new ContributorSelectionDialog(null, Input.Repository, false, SCMUILibraryResources.SelectUsers, SCMUILibraryResources.SelectUsersForSearch, "");
            WPFUtil.ShowModalDialog(dialog);
            // Only an explicit true DialogResult counts as a choice; false, or no result from
            // closing the window, yields null.
            if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult.HasValue)
                return dialog.GetSingleSelectedContributor();
            else
                return null;

        }
    }
}
