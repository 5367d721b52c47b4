/*
 * Serves as a history-view input for either a whole workspace or stream, or for one component
 * inside it, built from wrapper objects. Each constructor picks a stream or workspace label
 * format, looks up the team repository by the workspace's repository URL, and fills the base
 * WorkspaceId if it is still empty. For browser integration, the class builds a
 * ShowWorkspaceHistory URL that carries the workspace id and an optional component id in the
 * fragment. It caches that URL in Uri and replaces it when the browser moves to any location under
 * it. Equality depends on scope, ids and repository URL, and the entry, merge-history and menu
 * members return null.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;

using com.ibm.team.scm.rich.rest.dto;

using HOST = com.ibm.team.repository.client;

namespace com.ibm.team.scm.ui.historyview.view.inputs
{
    public class OperationHistoryInput : ScriptingMediatorInput, IHistoryInput
    {
        public const string HASH = "#";
        public const string AMP = "&";
        public const string WORKSPACE_ID = "workspaceId=";
        public const string COMPONENTID = "componentId=";

        /// <summary>
        /// Stays null when the workspace constructor is used, and Equals relies on that null to
        /// tell workspace-scoped inputs from component-scoped ones.
        /// </summary>
        private ComponentWrapper componentWrapper;
        private WorkspaceWrapper workspaceWrapper;
        /// <summary>
        /// Holds null until getURL or LocationChanged sets it, and after that it holds the last
        /// accepted browser location.
        /// </summary>
        public string Uri;

        public OperationHistoryInput(ComponentWrapper componentWrapper)
        {
            this.componentWrapper = componentWrapper;
            // The workspace comes from the component, so WorkspaceId, RepositoryURL and equality
            // all describe the workspace that owns the component.
            this.workspaceWrapper = componentWrapper.WorkspaceWrapper;

            if (workspaceWrapper.IsStream)
                Label = String.Format(ScmUIHistoryViewResources.OperationHistoryInput_stream_component, componentWrapper.ComponentName, workspaceWrapper.Name);
            else
                Label = String.Format(ScmUIHistoryViewResources.OperationHistoryInput_workspace_component, componentWrapper.ComponentName, workspaceWrapper.Name);

            Repository = HOST.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);

            // The unqualified WorkspaceId is this class's property, which reads
            // workspaceWrapper.ItemId, and it is copied only when the base value is still null.
            if (base.WorkspaceId == null && WorkspaceId != null)
                base.WorkspaceId = WorkspaceId;
        }

        public OperationHistoryInput(WorkspaceWrapper workspaceWrapper)
        {
            this.workspaceWrapper = workspaceWrapper;

            if (workspaceWrapper.IsStream)
                Label = String.Format(ScmUIHistoryViewResources.OperationHistoryInput_stream, workspaceWrapper.Name);
            else
                Label = String.Format(ScmUIHistoryViewResources.OperationHistoryInput_workspace, workspaceWrapper.Name);

            Repository = HOST.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);

            if (base.WorkspaceId == null && workspaceWrapper.ItemId != null)
                base.WorkspaceId = workspaceWrapper.ItemId;
        }

        public string Description
        {
            get
            {
                return Label;
            }
        }

        public String WorkspaceId
        {
            get
            {
                if (workspaceWrapper == null)
                    return null;

                return workspaceWrapper.ItemId;
            }
        }

        public String ComponentId
        {
            get
            {
                if (componentWrapper == null)
                    return null;

                return componentWrapper.ComponentId;
            }
        }
        public String RepositoryURL
        {
            get
            {
                return this.workspaceWrapper.RepositoryURL;
            }
        }
        
        // Browser integration
        public void LocationChanged(string location)
        {
            // Any location that extends the base URL is accepted, for example one with extra
            // fragment parameters, so navigation inside this history is remembered while other
            // pages are ignored.
            if (location.StartsWith(getBaseUrl()))
                Uri = location;
        }
        public string getURL()
        {
            // The base URL is built once, and later calls return either that cached value or a
            // location the browser has moved to.
            if (Uri != null)
                return Uri;
            Uri = getBaseUrl();
            return Uri;
        }
        private String getBaseUrl()
        {
            // No separator is added before the path, so a well-formed result depends on
            // RepositoryURL ending with one.
            var sb = new StringBuilder(RepositoryURL);
            sb.Append("scm/ShowWorkspaceHistory");
            sb.Append(HASH);
            sb.Append(WORKSPACE_ID);
            sb.Append(WorkspaceId);
            // For repository URL R, workspace W and component C, the result is R +
            // "scm/ShowWorkspaceHistory#workspaceId=W&componentId=C", and a workspace-scoped input
            // stops after W.
            if (ComponentId != null)
            {
                sb.Append(AMP);
                sb.Append(COMPONENTID);
                sb.Append(ComponentId);
            }
            return sb.ToString();
        }
        public override bool Equals(object obj)
        {
            var baseInput = obj as IHistoryInput;
            if (baseInput == null)
                return false;

            if (baseInput is OperationHistoryInput)
            {
                var input = baseInput as OperationHistoryInput;
                var otherComponentWrapper = input.componentWrapper;
                // The other input's workspace is resolved the same way the constructors set it,
                // preferring the component's owning workspace.
                var otherWorkspaceWrapper = otherComponentWrapper != null ? otherComponentWrapper.WorkspaceWrapper : input.workspaceWrapper;

                // Component-scoped inputs match only other component-scoped ones with the same
                // component id, workspace id and repository URL, so a component input never equals
                // a workspace input for the same workspace.
                if (otherComponentWrapper != null)
                {
                    if (componentWrapper == null)
                        return false;
                    if (otherWorkspaceWrapper == null)
                        return false;

                    return componentWrapper.ComponentId.Equals(otherComponentWrapper.ComponentId) &&
                            workspaceWrapper.ItemId.Equals(otherWorkspaceWrapper.ItemId) &&
                            workspaceWrapper.RepositoryURL.Equals(otherWorkspaceWrapper.RepositoryURL);
                }
                else
                {
                    if (componentWrapper != null)
                        return false;
                    if (otherWorkspaceWrapper == null)
                        return false;
                    return workspaceWrapper.ItemId.Equals(otherWorkspaceWrapper.ItemId) &&
                        workspaceWrapper.RepositoryURL.Equals(otherWorkspaceWrapper.RepositoryURL);
                }
            }
            // Other IHistoryInput implementations are never equal, even when they describe the
            // same workspace.
            return false;
        }

        public bool IsEqual(IHistoryInput input)
        {
            return this.Equals(input);
        }
        public ScmItemHistory MergeHistory
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// All three optional column flags report false for this input.
        /// </summary>
        public bool ShowDescriptionColumn
        {
            get
            {
                return false;
            }
        }
        public bool ShowAddedByColumn
        {
            get
            {
                return false;
            }
        }
        public bool ShowDateAddedColum
        {
            get
            {
                return false;
            }
        }
        public ObservableCollection<HistoryViewItem> HistoryEntries
        {
            get
            {
                return null;
            }
        }
        public void ComputeHistoryEntries(IProgressMonitor monitor)
        {
        }
        public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
        {
            return null;
        }
    }
}
