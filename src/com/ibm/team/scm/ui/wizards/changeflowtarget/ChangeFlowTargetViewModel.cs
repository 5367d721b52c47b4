/*
 * Backs a dialog that picks a new flow target: the Search command finds streams and workspaces in
 * the target repository, and the Save command applies the chosen one. Search results come from
 * FlowTargetDataHandler and are cached as one combined list plus stream and workspace lists
 * filtered from it on demand. The cache is reused while the search text stays the same ignoring
 * case, and is cleared when the text changes. Saving changes either the active workspace's flow
 * target or the flow target of selected components, depending on the picker input held in
 * FlowTargetPickerData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public class ChangeFlowTargetViewModel
    {
        #region Attributes
        private String _searchText = String.Empty;
        /// <summary>
        /// List handed out by SearchResult; each search reassigns it, so a caller holding an
        /// earlier reference keeps the earlier results.
        /// </summary>
        private List<WorkspaceViewModel> _searchResult;
        /// <summary>
        /// Handler result for the stored _searchText; allStreams and allWorkspaces are filtered
        /// from it on demand and are reset together with it.
        /// </summary>
        private List<WorkspaceViewModel> allStreamsCumWorkspaces;
        private List<WorkspaceViewModel> allStreams;
        private List<WorkspaceViewModel> allWorkspaces;

        private ICommand _searchCommand;
        private ICommand _saveCommand;

        private ScmClient scmclient = com.ibm.team.scm.client.ScmClient.DefaultInstance;
        #endregion

        #region Constructor
        public ChangeFlowTargetViewModel(FlowTargetPickerData _data)
        {
            this._data = _data;
            this._searchResult = new List<WorkspaceViewModel>();

            this.handler = new FlowTargetDataHandler();

            //Initialize the commands.
            this._searchCommand = new SearchWorkspaceCommand(this);
            this._saveCommand = new SaveFlowTargetCommand(this);
        }
        #endregion

        #region Properties

        public List<WorkspaceViewModel> SearchResult
        {
            get { return _searchResult; }
        }

        public ICommand Search
        {
            get { return _searchCommand; }
        }

        public ICommand Save
        {
            get { return _saveCommand; }
        }
        #endregion

        #region Command Implementation
        private class SearchWorkspaceCommand : ICommand
        {
            private ChangeFlowTargetViewModel _cftViewModel;

            public SearchWorkspaceCommand(ChangeFlowTargetViewModel _cftViewModel)
            {
                this._cftViewModel = _cftViewModel;
            }

            #region ICommand Members
            /// <summary>
            /// Always executable, and CanExecuteChanged ignores its subscribers, so bound controls
            /// are never told to re-query.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// Executes the Search process
            /// </summary>
            /// <param name="parameter">ParmsChangeFlowTarget object</param>
            public void Execute(object parameter)
            {
                // Expects a ParmsChangeFlowTarget carrying the search text, the result type to
                // show and a progress monitor.
                ParmsChangeFlowTarget args = parameter as ParmsChangeFlowTarget;
                _cftViewModel.PerformSearch(args.SearchCriteria, args.RadioSelectionType, args.Monitor);
            }
            #endregion
        }

        private class SaveFlowTargetCommand: ICommand
        {
            private ChangeFlowTargetViewModel _cftViewModel;

            public SaveFlowTargetCommand(ChangeFlowTargetViewModel _cftViewModel)
            {
                this._cftViewModel = _cftViewModel;
            }

            #region ICommand Members
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            /// <summary>
            /// Executes the Save Flow Target process
            /// </summary>
            /// <param name="parameter">ParmsSaveFlowTarget object</param>
            public void Execute(object parameter)
            {
                // Expects a ParmsSaveFlowTarget carrying the selected target, the flow flags, the
                // default flag and a progress monitor.
                ParmsSaveFlowTarget args = parameter as ParmsSaveFlowTarget;
                _cftViewModel.DoSave(args.Selection,
                                args.IsIncoming, args.IsOutgoing,
                                args.IsSetAsDefault,
                                args.Monitor);
            }
            #endregion
        }
        #endregion

        #region Object methods

        /// <summary>
        /// The parameter _searchText shadows the field; this._searchText is the text that the
        /// cached results belong to.
        /// </summary>
        private void PerformSearch(string _searchText, SelectionType type, IProgressMonitor monitor)
        {
            //1. Get Workspace
            if (this._workspaceDto == null && _data.Input.ActiveWorkspaceItemId != null)
            {
                this._workspaceDto = scmclient.GetWorkspace(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId, null);
            }

            //2. Perform search
            if (this._searchText.ToLower().Equals(_searchText.ToLower()))
            {
                if (allStreamsCumWorkspaces == null)
                {
                    this.allStreams = this.allWorkspaces = this.allStreamsCumWorkspaces = null;
                    allStreamsCumWorkspaces = handler.PerformSearch(_searchText, _data.Input.TargetRepository, _workspaceDto, monitor);
                }
            }
            else
            {
                this._searchText = _searchText;
                this.allStreams = this.allWorkspaces = this.allStreamsCumWorkspaces = null;
                allStreamsCumWorkspaces = handler.PerformSearch(_searchText, _data.Input.TargetRepository, _workspaceDto, monitor);
            }

            //3. Select type (Streams or Workspaces) of results to display
            _searchResult = FilterItemsToDisplay(type);
        }

        private void DoSave(BasicWorkspaceDetails selection,
                            bool isIncoming, bool isOutgoing,
                            bool isSetAsDefault,
                            IProgressMonitor monitor)
        {
            FilesystemClient filesystemClient = FilesystemClient.DefaultInstance;
            // With no selection a null item id is passed to the client call.
            String selectedWsOrStreamItemId = (selection != null) ? selection.ItemId : null;

            // The workspace branch passes the flow and default flags; the component branch passes
            // only the component item ids, collected in list order.
            if (_data.Input.WorkspaceToBeChanged)
            {
                filesystemClient.AddOrChangeWorkspaceFlowTarget(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId, _data.Input.TargetRepository, selectedWsOrStreamItemId, isIncoming, isOutgoing, isSetAsDefault, true, monitor);
            }
            else
            {
                List<ComponentSyncDTO> dtos = _data.Input.ComponentToChange;
                List<String> cids = new List<String>();
                foreach (var dto in dtos)
                {
                    cids.Add(dto.ComponentItemId);
                }

                String[] collectedCids = cids.ToArray();

                filesystemClient.ChangeComponentFlowTarget(_data.Input.SourceRepository, _data.Input.ActiveWorkspaceItemId, _data.Input.TargetRepository, selectedWsOrStreamItemId, collectedCids, monitor);
            }            
        }

        /// <summary>
        /// Extract type on results to be displayed from the common searched results.
        /// </summary>
        /// <param name="type">Type of results required COMMON, STREAM or WORKSPACE</param>
        /// <returns></returns>
        private List<WorkspaceViewModel> FilterItemsToDisplay(SelectionType type)
        {
            if (type.Equals(SelectionType.COMMON))
            {
                // COMMON returns the combined cache, creating and caching an empty list if the
                // search produced none.
                return this.allStreamsCumWorkspaces ?? (this.allStreamsCumWorkspaces = new List<WorkspaceViewModel>());
            }else if (type.Equals(SelectionType.STREAM))
            {
                // The new list is stored in allStreams before the handler call, so later STREAM
                // requests return that stored list without calling the handler again until a new
                // search resets it; WORKSPACE works the same way.
                return this.allStreams ?? handler.GetStream(this.allStreamsCumWorkspaces, this.allStreams = new List<WorkspaceViewModel>());
            }
            else if (type.Equals(SelectionType.WORKSPACE))
            {
                return this.allWorkspaces ?? handler.GetWorkspace(this.allStreamsCumWorkspaces, this.allWorkspaces = new List<WorkspaceViewModel>());
            }
            else
            {
                // Any other type yields a fresh empty list that is not cached.
                return new List<WorkspaceViewModel>();
            }
        }

        private void UpdateResult(List<WorkspaceViewModel> result)
        {
            // Replaces the contents of the current _searchResult list in place rather than
            // reassigning the field.
            _searchResult.Clear();
            foreach (WorkspaceViewModel eachWorkspaceViewModel in result)
            {
                _searchResult.Add(eachWorkspaceViewModel);
            }
        }
        #endregion

        #region Data
        private FlowTargetPickerData _data; 
        private FlowTargetDataHandler handler;

        /// <summary>
        /// Cached DTO of the active workspace, fetched by the first search that has an active
        /// workspace id.
        /// </summary>
        private WorkspaceDTO _workspaceDto;
        #endregion
    }
}
