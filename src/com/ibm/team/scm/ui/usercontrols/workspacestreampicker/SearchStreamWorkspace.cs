/*
 * Backs the workspace and stream picker's search. A command exposed through Search receives the
 * search criteria, points the shared SearchInputData at the chosen repository and runs the search
 * through one SearchHandler, whose owner-name cache therefore persists across searches. Results
 * are cached per selection type for the current text and repository, and after each run
 * SearchResult is replaced with a filtered copy of the cached results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
	class SearchStreamWorkspace
	{

		/// <summary>
		/// Each search replaces this list rather than refilling it, so a list read earlier keeps
		/// the old results.
		/// </summary>
		private List<WorkspaceStreamItem> _searchResult;
		private ICommand _searchCommand;
		private string _searchText = string.Empty;
		private string _repository = string.Empty;
		com.ibm.team.scm.client.ScmClient scmclient = com.ibm.team.scm.client.ScmClient.DefaultInstance;
		private SearchInputData searchData;
		private List<WorkspaceStreamItem> allStreamsAndWorkspaces;
		private List<WorkspaceStreamItem> allStreams;
		private List<WorkspaceStreamItem> allWorkspaces;
		private SearchHandler handler;

		public SearchStreamWorkspace(SearchInputData searchData)
		{
			_searchResult = new List<WorkspaceStreamItem>();
			handler = new SearchHandler();
			_searchCommand = new SearchWorkspaceCommand(this);
			this.searchData = searchData;
		}

		public List<WorkspaceStreamItem> SearchResult
		{
			get { return _searchResult; }
		}

		public ICommand Search
		{
			get { return _searchCommand; }
		}

		private class SearchWorkspaceCommand : ICommand
		{
			private SearchStreamWorkspace searchStreamWorkspace;

			public SearchWorkspaceCommand(SearchStreamWorkspace searchStreamWorkspace)
			{
				this.searchStreamWorkspace = searchStreamWorkspace;
			}

			#region ICommand Members
			/// <summary>
			/// The command is always enabled, so no change notification is ever raised and the
			/// event ignores its subscribers.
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

			public void Execute(object parameter)
			{
				// The parameter must be a ParmsSearchCriteria; the repository is set on searchData
				// before the search so that the cached-target getters filter by it.
				ParmsSearchCriteria parmrsSearchCriteria = parameter as ParmsSearchCriteria;

				searchStreamWorkspace.searchData.SearchRepository = parmrsSearchCriteria.Repository;
				searchStreamWorkspace.PerformSearch(parmrsSearchCriteria.SearchString,
					parmrsSearchCriteria.Repository, parmrsSearchCriteria.RadioSelectionType,
					parmrsSearchCriteria.ignoreWorkspaces,
					parmrsSearchCriteria.Monitor);

			}
			#endregion
		}

		private void PerformSearch(String _searchText, ITeamRepository _repository, SelectionType type,
			List<string> ignoreWorkspaces, IProgressMonitor monitor)
		{

			// When the text matches ignoring case and the repository URI is the same, only the
			// selected kind's cache is filled, and only if it is still empty; otherwise it is
			// reused. For example, "Dev" then "dev" on one repository with STREAM searches once,
			// and switching to WORKSPACE then runs one more search.
			if (this._searchText.ToLower().Equals(_searchText.ToLower()) && this._repository.ToLower().Equals(_repository.ConnectionInfo.RepositoryURI.ToLower()))
			{
				if (type == SelectionType.STREAM && allStreams == null)
				{
					searchData.SelectionType = type;
					allStreams = handler.PerformSearch(_searchText, _repository, searchData, monitor);
				}
				else if (type == SelectionType.WORKSPACE && allWorkspaces == null)
				{
					searchData.SelectionType = type;
					allWorkspaces = handler.PerformSearch(_searchText, _repository, searchData, monitor);
				}
				else if (type == SelectionType.COMMON && allStreamsAndWorkspaces == null)
				{
					searchData.SelectionType = type;
					allStreamsAndWorkspaces = handler.PerformSearch(_searchText, _repository, searchData, monitor);
				}
			}
			else
			{
				this._searchText = _searchText;
				this._repository = _repository.ConnectionInfo.RepositoryURI;
				searchData.SelectionType = type;
				// A new text or repository clears all three caches, so results for the old
				// criteria are never shown.
				allStreamsAndWorkspaces = allStreams = allWorkspaces = null;
				var searchResult = handler.PerformSearch(_searchText, _repository, searchData, monitor);
				switch (type)
				{
					case SelectionType.STREAM:
						allStreams = searchResult;
						break;
					case SelectionType.WORKSPACE:
						allWorkspaces = searchResult;
						break;
					case SelectionType.COMMON:
						allStreamsAndWorkspaces = searchResult;
						break;
				}
			}
			_searchResult = GetItemsToDisplay(type, ignoreWorkspaces);
		}

		/// <summary>
		/// Copies the cached list for the type into a new list, so removing ignored entries leaves
		/// the cache intact; a null cache is replaced with an empty list.
		/// </summary>
		private List<WorkspaceStreamItem> GetItemsToDisplay(SelectionType type, List<string> ignoreWorkspaces)
		{
			List<WorkspaceStreamItem> itemsToDisplay = new List<WorkspaceStreamItem>();
			if (type.Equals(SelectionType.COMMON))
			{
				itemsToDisplay.AddRange((allStreamsAndWorkspaces ?? (allStreamsAndWorkspaces = new List<WorkspaceStreamItem>())));
			}
			if (type.Equals(SelectionType.STREAM))
			{
				itemsToDisplay.AddRange((allStreams ?? (allStreams = new List<WorkspaceStreamItem>())));
			}
			if (type.Equals(SelectionType.WORKSPACE))
			{
				itemsToDisplay.AddRange((allWorkspaces ?? (allWorkspaces = new List<WorkspaceStreamItem>())));
			}

			if (ignoreWorkspaces != null && ignoreWorkspaces.Count > 0)
			{
				// Walks backwards so that RemoveAt does not shift entries still to be visited;
				// entries whose item id is in ignoreWorkspaces are dropped.
				for (int i = itemsToDisplay.Count - 1; i >= 0; --i)
				{
					WorkspaceStreamItem current = itemsToDisplay[i];
					if (ignoreWorkspaces.Contains(current.Workspace.ItemId))
					{
						itemsToDisplay.RemoveAt(i);
					}
				}
			}
			return itemsToDisplay;
		}

		private void UpdateResult(List<WorkspaceStreamItem> result)
		{
			_searchResult.Clear();
			foreach (WorkspaceStreamItem item in result)
			{
				_searchResult.Add(item);
			}
		}
	}
}
