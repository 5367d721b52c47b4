/*
 * Represents one entry of a repository picker, together with the user and component lists that
 * belong to it. An entry is in one of three states: blank (no repository and an empty display
 * string), new (no repository and the new-repository text), or bound to a live repository, whose
 * login state sets the icon. For a bound, logged-in repository, FillComponents first rebuilds a
 * map from user item ids to names out of the current Users list. It then replaces the component
 * list with components fetched through the SCM client, either across the whole repository or for
 * one workspace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using System.Windows;

namespace com.ibm.team.filesystem.ui.searchdata
{
	public class RepositoryInfo : ComboData
	{
		private static readonly string NEW_REPOSITORY = FilesystemUILibraryResources.NewRepository;
		private static readonly string BLANK_REPOSITORY = "";

		private ITeamRepository repository;
		private string displayString;

		private bool fetchedUserList;
		/// <summary>
		/// Keyed by user item id, with the user's name as value. It is rebuilt from Users on every
		/// FillComponents call that gets past the login check.
		/// </summary>
		private Hashtable userMap;
		private readonly IProcessClient processClient;

        public List<UserData> Users { get; private set; }
        public List<ComponentData> Components { get; private set; }

		public RepositoryInfo(ITeamRepository repository)
		{
            this.repository = repository;
			processClient = ProcessClient.GetInstance();
			// Both lists start with their placeholder entries. FillComponents later clears
			// Components, which drops the any-component and browse entries.
			Users = new List<UserData>() { UserData.AnyUser, UserData.CurrentUserNode};
            Components = new List<ComponentData> { ComponentData.AnyComponentNode, ComponentData.BrowseComponetNode };
			fetchedUserList = false;
			userMap = new Hashtable();
			SetDisplayString();
            Icon = SetIcon();
		}

		/// <summary>
		/// The blank placeholder entry: no repository and an empty display string.
		/// </summary>
		private RepositoryInfo()
		{
			// Users, Components, the user map and the process client stay null here. IsLoggedIn is
			// false for this entry, so FillComponents returns before it touches any of them.
			displayString = BLANK_REPOSITORY;
			Icon = SetIcon();
		}

		public static RepositoryInfo BlankRepo
		{
			get
			{
				return new RepositoryInfo();
			}
		}

		public bool IsBlankRepository() {
			return this.repository == null && displayString.Equals(BLANK_REPOSITORY);
		}

		private string SetIcon()
		{
			// The icon follows the login state at the moment of the call. It is computed at
			// construction and again after Login, but SetRepository does not recompute it.
			return "..\\" + (IsLoggedIn() ? FilesystemImageCollection.REPOSITORY_LOGIN : FilesystemImageCollection.REPOSITORY_LOGOUT);
		}

		public void Login(DependencyObject parent) {
			// Reassigning Icon afterwards raises PropertyChanged, so a bound view shows the new
			// login state.
			CommonLoginUtils.Login(parent, GetRepository());
			Icon = SetIcon();
		}

		private void SetDisplayString() {
			if (this.repository != null) {
				displayString = LabelUtil.PreserveAcceleratorCharacter(this.repository.ConnectionInfo.DisplayName);
			} else {
				displayString = NEW_REPOSITORY;
			}
		}

		public bool IsNewRepository() {
			return this.repository == null && displayString.Equals(NEW_REPOSITORY);
		}

		public bool IsLoggedIn()
		{
			// Both state checks come first because they cover every case with a null repository.
			// The public constructor given null sets the new-repository text, the private
			// constructor sets the blank text, and SetRepository ignores null. State is therefore
			// read only on a real repository.
			return !IsNewRepository() && !IsBlankRepository() &&
				(this.repository.State == TeamRepositoryState.LOGGED_IN ||
				this.repository.State == TeamRepositoryState.LOGGED_IN_USING_RICH_CLIENT_CACHED_CREDENTIALS);
		}

		public string DisplayName
		{
			get
			{
				return displayString;
			}
		}

		public ITeamRepository GetRepository()
		{
			return this.repository;
		}

		public void SetRepository(ITeamRepository repo) {
			// A null argument is ignored, so a bound entry never goes back to the new or blank
			// state.
			if (repo != null) {
				this.repository = repo;
				SetDisplayString();
			}
		}

		public string GetCurrentUserItemId()
		{
			// Returns null when the client reports no logged-in contributor for this repository.
			// The two methods below follow the same pattern for the user id and the user name.
			com.ibm.team.repository.Contributor user = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

			if (user != null) {
				return user.ItemId;
			}
			return null;
		}

		public string GetCurrentUserId()
		{
			com.ibm.team.repository.Contributor user = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

			if (user != null) {
				return user.UserId;
			}
			return null;
		}

		public string GetCurrentUserName()
		{
			com.ibm.team.repository.Contributor user = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(this.repository);

			if (user != null) {
				return user.Name;
			}
			return null;
		}

		public void FillComponents(IProgressMonitor monitor, string containerItemId)
		{
			// An entry that is not logged in, including a blank or new entry, leaves Components
			// unchanged.
			if (!IsLoggedIn()) {
				return;
			}

			// Progress runs to 60 units: 10 once the map is rebuilt and the list is cleared, and
			// the remaining 50 are handed to the sub-monitor for the fetch.
			monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingComponents, 60);
            CreateUserMap();
			Components.Clear();
			monitor.Worked(10);

            try
            {
                // A null or empty container id lists every component in the repository; otherwise
                // only that workspace's components are listed. A null result leaves Components
                // empty. Owners are passed as null, so each DisplayName is the bare name.
                if (string.IsNullOrEmpty(containerItemId))
                {
                    List<ScmComponent> comps = ScmClient.DefaultInstance.GetAllComponentsInRepository(
                        this.repository, new SubProgressMonitor(monitor, 50));

                    if (comps != null)
                    {
                        foreach (ScmComponent comp in comps)
                        {
                            Components.Add(new ComponentData(comp, null));
                        }
                    }
                }
                else
                {
                    com.ibm.team.scm.Component[] comps = ScmClient.DefaultInstance.GetComponentsByWorkspace(
                        this.repository, containerItemId, new SubProgressMonitor(monitor, 50));

                    if (comps != null)
                    {
                        foreach (com.ibm.team.scm.Component comp in comps)
                        {
                            Components.Add(new ComponentData(comp, null));
                        }
                    }
                }
            }
            finally
            {
                // Done runs even if the fetch throws, and in that case Components has already been
                // cleared.
                monitor.Done();
            }
		}

		private void CreateUserMap()
		{
			userMap.Clear();
			foreach (UserData user in Users)
			{
				// The indexer overwrites on a duplicate key, so the later user wins. AnyUser and
				// CurrentUserNode both have an empty ItemID, which leaves one entry under the
				// empty key holding the current-user name.
				userMap[user.ItemID] = user.Name;
			}
		}
	}
}
