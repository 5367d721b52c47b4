/*
 * Holds the state behind the workspace/stream picker: the candidate targets (kept in a
 * SearchInputData), display options, the selection properties and the observable list of items to
 * show. Constructors build the candidate lists either from the registry's cached working copies or
 * from lists the caller supplies. In both cases they append any locally loaded workspace of the
 * same repository that is not already among the workspace targets. Callers fill ItemsToDisplay
 * through PopulateItems, and SelectedWorkspace and SelectedWorkspaces are plain settable
 * properties for the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    public class WorkspaceStreamPickerDataContext
    {
        #region Fields

        /// <summary>
        /// Created once and never replaced. PopulateItems clears and refills this same instance, so
        /// anything bound to ItemsToDisplay keeps following it.
        /// </summary>
        private WorkerThreadObservableCollection<WorkspaceStreamItem> _ItemsToDisplay =
            new WorkerThreadObservableCollection<WorkspaceStreamItem>();

        #endregion

        #region Constructor

        /// <summary>
        /// Shows no repository picker and restricts the search to neither streams only nor
        /// workspaces only.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository)
            : this(repository, false, false, false)
        { }

        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool showRepositoryPicker)
            : this(repository, showRepositoryPicker, false, false)   
        { }

        /// <summary>
        /// All list building is left to the four-argument constructor, which runs first; this body
        /// only sets the multiple-selection flag.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool showRepositoryPicker, bool streamsOnly, bool workspacesOnly, bool allowMultipleWorkspaces)
            : this(repository, showRepositoryPicker, streamsOnly, workspacesOnly)        
        {
            this.AllowMultipleSelection = allowMultipleWorkspaces;
        }

        public WorkspaceStreamPickerDataContext(ITeamRepository repository, bool showRepositoryPicker, bool streamsOnly, bool workspacesOnly)
        {
            // A null repository gives empty workspace and stream lists, so the picker starts with
            // nothing to offer.
            if(repository != null)
            {
                List<WorkspaceWorkingCopy> workspaceWorkingCopies = WorkspaceRegistry.DefaultInstance.GetCachedWorkspacesForCurrentContributor(repository);
                List<StreamWorkingCopy> streamWorkingCopies = WorkspaceRegistry.DefaultInstance.GetCachedStreamsInRepository(repository);
                // The repository URI of each target comes from the repository connection, not from
                // the working copy.
                List<BasicWorkspaceDetails> cachedWorkspaceTargets = GetTargetList(workspaceWorkingCopies, repository);

                List<WorkspaceWrapper> loadedWorkspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
                // Adds loaded workspaces of this repository that the cache lacks, matched by
                // ItemId. For example, cached {A, B} plus loaded {B, C} gives {A, B, C}. The
                // search of the target list is linear and runs once per loaded workspace.
                foreach (WorkspaceWrapper workspace in loadedWorkspaces)
                {
                    if (workspace.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI))
                    {
                        bool foundWorkspace = false;
                        foreach (BasicWorkspaceDetails existingWorkspace in cachedWorkspaceTargets)
                        {
                            if (existingWorkspace.ItemId.Equals(workspace.ItemId))
                            {
                                foundWorkspace = true;
                                break;
                            }
                        }
                        if (!foundWorkspace)
                        {
                            // Loaded-only entries get false and null where cached entries carry
                            // the DTO's Stream and Owner values.
                            BasicWorkspaceDetails unCachedWorkspace = new BasicWorkspaceDetails(workspace.ItemId, workspace.RepositoryURL, workspace.Name, false, null);
                            cachedWorkspaceTargets.Add(unCachedWorkspace);
                        }
                    }
                }

                this.SearchInput = new SearchInputData(repository, streamsOnly, workspacesOnly, 
                                                       cachedWorkspaceTargets, GetTargetList(streamWorkingCopies, repository));
            }
            else
            {
                this.SearchInput = new SearchInputData(null, streamsOnly, workspacesOnly, new List<BasicWorkspaceDetails>(0), new List<BasicWorkspaceDetails>(0));
            }

            this.showRepositoryPicker = showRepositoryPicker;
        }

        /// <summary>
        /// Passes no flow targets and hides the flow direction.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository, List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets, bool showRepositoryPicker)
            : this(repository, cachedWorkspaceTargets, cachedStreamTargets, showRepositoryPicker, null, false) { }

        /// <summary>
        /// Uses the caller's lists instead of the registry cache and adds missing loaded workspaces
        /// straight into cachedWorkspaceTargets, so the caller's list gains those entries too.
        /// repository is read for every loaded workspace, so it must be non-null whenever any
        /// workspace is loaded. streamsOnly and workspacesOnly are not passed on here.
        /// </summary>
        public WorkspaceStreamPickerDataContext(ITeamRepository repository, List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets, bool showRepositoryPicker, List<WorkspaceFlowEntryDTO> flowTargets, bool showFlowDirection)
        {
                List<WorkspaceWrapper> loadedWorkspaces = WorkspaceRegistry.DefaultInstance.GetLoadedWorkspaces();
                foreach (WorkspaceWrapper workspace in loadedWorkspaces)
                {
                    if (workspace.RepositoryURL.Equals(repository.ConnectionInfo.RepositoryURI))
                    {
                        bool foundWorkspace = false;
                        foreach (BasicWorkspaceDetails existingWorkspace in cachedWorkspaceTargets)
                        {
                            if (existingWorkspace.ItemId.Equals(workspace.ItemId))
                            {
                                foundWorkspace = true;
                                break;
                            }
                        }
                        if (!foundWorkspace)
                        {
                            BasicWorkspaceDetails unCachedWorkspace = new BasicWorkspaceDetails(workspace.ItemId, workspace.RepositoryURL, workspace.Name, false, null);
                            cachedWorkspaceTargets.Add(unCachedWorkspace);
                        }
                    }
                }

                this.showRepositoryPicker = showRepositoryPicker;
                this.flowTargets = flowTargets;
                this.showFlowDirection = showFlowDirection;
                // SearchInput is set last, after the merge, so it receives the completed workspace
                // list.
                this.SearchInput = new SearchInputData(repository, cachedWorkspaceTargets, cachedStreamTargets);
        }
        #endregion

        #region Public Properties

        public ParmsSearchCriteria SearchCriteria { get; set; }

        /// <summary>
        /// This forwards to SearchInput, which every constructor sets, so reading or writing it is
        /// valid right after construction.
        /// </summary>
        public SelectionType InitialSelectionType
        {
            get
            {
                return this.SearchInput.SelectionType;
            }
            set
            {
                this.SearchInput.SelectionType = value;
            }
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        internal bool showRepositoryPicker { get; private set; }

        public bool IsReplaceContext { get; set; }

        public bool AllowMultipleSelection { get; set; }

        public WorkspaceStreamItem SelectedWorkspace { get; set; }

        public List<WorkspaceStreamItem> SelectedWorkspaces { get; set; }

        public WorkerThreadObservableCollection<WorkspaceStreamItem> ItemsToDisplay
        {
            get
            {
                return _ItemsToDisplay;
            }
        }

        public List<string> TobeExcludedItemIds { get; set; }

        internal SearchInputData SearchInput { get; set; }
        internal List<WorkspaceFlowEntryDTO> flowTargets { get; private set; }

        internal bool showFlowDirection { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Replaces the displayed items with the given list, keeping its order. An empty list
        /// leaves the display empty. A null list throws only after the clear has already run.
        /// </summary>
        internal void PopulateItems(List<WorkspaceStreamItem> workspaces)
        {
            this._ItemsToDisplay.Clear();

            foreach (var workspaceStreamItem in workspaces)
            {
                this._ItemsToDisplay.Add(workspaceStreamItem);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps each cached workspace working copy to a BasicWorkspaceDetails, in the same order,
        /// into a list presized to the input count.
        /// </summary>
        private List<BasicWorkspaceDetails> GetTargetList(List<WorkspaceWorkingCopy> workspaceWorkingCopies, ITeamRepository repository)
        {
            List<BasicWorkspaceDetails> targetList = new List<BasicWorkspaceDetails>(workspaceWorkingCopies.Count);
            foreach (WorkspaceWorkingCopy workspaceWorkingCopy in workspaceWorkingCopies)
            {
                targetList.Add(new BasicWorkspaceDetails(workspaceWorkingCopy.DTO.ItemId, repository.ConnectionInfo.RepositoryURI, workspaceWorkingCopy.DTO.Name,
                                                         workspaceWorkingCopy.DTO.Stream, workspaceWorkingCopy.DTO.Owner));
            }

            return targetList;
        }

        /// <summary>
        /// Performs the same mapping for stream working copies, reading the same DTO members; only
        /// the working-copy type differs.
        /// </summary>
        private List<BasicWorkspaceDetails> GetTargetList(List<StreamWorkingCopy> streamWorkingCopies, ITeamRepository repository)
        {
            List<BasicWorkspaceDetails> targetList = new List<BasicWorkspaceDetails>(streamWorkingCopies.Count);
            foreach (StreamWorkingCopy streamWorkingCopy in streamWorkingCopies)
            {
                targetList.Add(new BasicWorkspaceDetails(streamWorkingCopy.DTO.ItemId, repository.ConnectionInfo.RepositoryURI, streamWorkingCopy.DTO.Name, 
                                                         streamWorkingCopy.DTO.Stream, streamWorkingCopy.DTO.Owner));
            }

            return targetList;
        }

        #endregion
    }
}
