/*
 * Lets an embedded web page ask the user to pick further streams and receive their item ids.
 * invokeOperation takes the ids the page already shows, packs them with the request id and
 * callback name into an AddStreamInput, and queues GetStreams on the dispatcher. It then returns
 * success at once. GetStreams runs later: it ensures a login, shows a modal picker that leaves out
 * the given ids, and sends the chosen ids back through the mediator callback under the key
 * "streamUUIDs".
 */
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.foundation.json;
using System.Windows;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Carries everything the deferred dialog needs to answer the right page request after
    /// invokeOperation has already returned.
    /// </summary>
    class AddStreamInput
    {
        public List<string> inputStreams;
        public string requestId;
        public string jsCallBackMethod;
    }
    /// <summary>
    /// This class handles adding new streams from the embedded HTML page.
    /// The parameters passed by the HTML are the item ids that are already displayed; they are excluded
    /// from the dialog in which the user selects the Workspaces to add.
    /// The item ids of the selected Workspaces are returned to the page through the callback.
    /// </summary>
    public class AddStreamsHook : ScriptingHook
    {

        public const String ADD_STREAMS = "addStreams";
        private const String STREAMUUIDS = "streamUUIDs";

        /// <summary>
        /// Used only to deliver the picker result back to the page once the dialog closes.
        /// </summary>
        private EmbeddedScriptingMediator mediator;

        public AddStreamsHook(EmbeddedScriptingMediator mediator, ScriptingMediatorInput input)
            : base(input)
        {
            this.Name = ADD_STREAMS;
            this.mediator = mediator;
        }

        public override JSONObject invokeOperation(string requestId, object operationArgs, string callbackMethod, System.Windows.Threading.Dispatcher dispatcher)
        {

            JSONArray param = operationArgs as JSONArray;
            List<String> inputStreams = new List<String>();
            // Each array element is a JSON object whose keys, not values, are the ids already
            // displayed. For example, [{"a":1},{"b":2,"c":3}] yields a, b and c.
            foreach (JSONObject item in param)
            {
                foreach (string key in item.Keys)
                {
                    inputStreams.Add(key);
                }
            }
            AddStreamInput streamsInput = new AddStreamInput { inputStreams = inputStreams, requestId = requestId, jsCallBackMethod = callbackMethod };

            // BeginInvoke queues the dialog instead of running it inline, so this method returns
            // before the modal picker opens. The page gets the success result first and the
            // selected ids later through the callback.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                GetStreams(streamsInput);
            }));

            // Success here means only that the request was queued, not that any streams were
            // chosen.
            return GetSuccessResult();
        }

        private List<String> GetStreams(AddStreamInput streamsInput)
        {
            // If the user does not end up logged in, the method returns here before the dialog is
            // shown and before any callback is made.
            if (!EditorUtil.PromptLoginDialogIfNotLoggedIn(null, Input.Repository))
            {
                return null;
            }

            WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(Input.Repository, false, false, false, true);

            // Ids the page already shows are hidden in the picker, so they cannot be added twice.
            context.TobeExcludedItemIds = streamsInput.inputStreams;

            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(null, context);
            WPFUtil.ShowModalDialog(dialog);

            List<BasicWorkspaceDetails> selectedWorkspaces = null;
            // DialogResult is a nullable bool, so comparing with true treats both a cancel (false)
            // and a window closed with no result (null) as no selection.
            if (dialog.DialogResult == true && dialog.SelectedWorkspaces != null)
            {
                selectedWorkspaces = dialog.SelectedWorkspaces;
            }

            List<String> allStreamUUIDs = new List<String>();

            // On cancel this list stays empty, and the callback below still runs with an empty
            // array.
            if (selectedWorkspaces != null)
            {
                foreach (BasicWorkspaceDetails oneWorkspace in selectedWorkspaces)
                {
                    allStreamUUIDs.Add(oneWorkspace.ItemId);
                }
            }

            JSONArray allStreamUUIDArray = new JSONArray();

            foreach (String streamuuid in allStreamUUIDs)
            {
                allStreamUUIDArray.Add(streamuuid);
            }

            JSONObject handlerResult = new JSONObject();
            // The page receives an object shaped like {"streamUUIDs": ["id1", "id2"]}, in the
            // picker's selection order.
            handlerResult[STREAMUUIDS] = allStreamUUIDArray;

            mediator.invokeCallback(streamsInput.requestId, streamsInput.jsCallBackMethod, handlerResult);

            return allStreamUUIDs;
        }

    }
}
