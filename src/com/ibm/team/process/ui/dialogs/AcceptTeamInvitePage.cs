namespace com.ibm.team.process.ui.dialogs
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.process.client;
	using com.ibm.team.process.common;
	using com.ibm.team.process.ui.authentication;
	using com.ibm.team.process.ui.events;
	using com.ibm.team.process.ui.resources;
	using com.ibm.team.RTC.NET.diagnostic;
	using com.ibm.team.repository.common;

	/// <summary>
	/// The page of the accept-invite dialog: the data of a team invitation (the repository, the
	/// invited user and the project area) and the work of accepting it, which is logging in to the
	/// repository as the user and connecting the project area.
	/// </summary>
	public class AcceptTeamInvitePage : UserControl
	{
		private readonly TextBox repositoryBox = new TextBox();
		private readonly TextBox userIdBox = new TextBox();
		private readonly TextBox userNameBox = new TextBox();
		private readonly TextBox projectAreaBox = new TextBox();
		private DependencyObject parent;

		/// <summary>
		/// Raised whenever the invitation data changes and when accepting it ends.
		/// </summary>
		public event EventHandler<AcceptTeamInvitePageEventArgs> AcceptTeamInviteStatusChangeEvent;

		/// <summary>
		/// True once the user has joined: the repository is logged in and the project area connected.
		/// </summary>
		public bool JoinSuccessful { get; private set; }

		public AcceptTeamInvitePage()
		{
			Grid grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 300 });
			AddRow(grid, 0, ProcessUIResources.TEAM_INVITE_REPOSITORY, repositoryBox);
			AddRow(grid, 1, ProcessUIResources.TEAM_INVITE_USER_ID, userIdBox);
			AddRow(grid, 2, ProcessUIResources.TEAM_INVITE_USER_NAME, userNameBox);
			AddRow(grid, 3, ProcessUIResources.TEAM_INVITE_PROJECT_AREA, projectAreaBox);
			this.Content = grid;
		}

		/// <summary>
		/// Sets the owner of the login dialogs and starts tracking the invitation data.
		/// </summary>
		/// <param name="parent">owner of the dialogs shown while accepting</param>
		/// <param name="validate">true to report the status of the data at once</param>
		public void InitializePage(DependencyObject parent, bool validate)
		{
			this.parent = parent;
			foreach (TextBox box in new TextBox[] { repositoryBox, userIdBox, userNameBox, projectAreaBox })
			{
				box.TextChanged += delegate { Validate(); };
			}
			if (validate)
			{
				Validate();
			}
		}

		/// <summary>
		/// Checks the invitation data and reports the first problem, or ERROR_NONE.
		/// </summary>
		public AcceptTeamInvitePageEventArgs Validate()
		{
			AcceptTeamInvitePageEventArgs status = CheckInvitation(repositoryBox.Text, userIdBox.Text, userNameBox.Text, projectAreaBox.Text);
			RaiseStatus(status);
			return status;
		}

		/// <summary>
		/// The first problem of the invitation data, or ERROR_NONE: the repository must be an
		/// absolute http or https URI with a host, the user id and name and the project area name
		/// must be given.
		/// </summary>
		public static AcceptTeamInvitePageEventArgs CheckInvitation(string repositoryUri, string userId, string userName, string projectAreaName)
		{
			if (String.IsNullOrEmpty(repositoryUri) || repositoryUri.Trim().Length == 0)
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_URI, ProcessUIResources.TEAM_INVITE_NO_URI_ERROR);
			}
			Uri uri;
			if (!Uri.TryCreate(repositoryUri.Trim(), UriKind.Absolute, out uri)
				|| (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_URI, ProcessUIResources.INVALID_URL_FORMAT);
			}
			if (String.IsNullOrEmpty(uri.Host))
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_HOST_PART, ProcessUIResources.INVALID_HOST_PART);
			}
			if (String.IsNullOrEmpty(userId) || userId.Trim().Length == 0)
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_USER, ProcessUIResources.TEAM_INVITE_NO_USER_ID_ERROR);
			}
			if (String.IsNullOrEmpty(userName) || userName.Trim().Length == 0)
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_USER, ProcessUIResources.TEAM_INVITE_NO_USER_NAME_ERROR);
			}
			if (String.IsNullOrEmpty(projectAreaName) || projectAreaName.Trim().Length == 0)
			{
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_PROJECTAREA, ProcessUIResources.TEAM_INVITE_NO_PROJECT_AREA_NAME_ERROR);
			}
			return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.ERROR_NONE, String.Empty);
		}

		/// <summary>
		/// Accepts the invitation: logs in to the repository (opening the connection dialog when
		/// there is no connection for it yet), then, with progress in the viewer, looks the project
		/// area up by name and connects it. The outcome is reported by the status event.
		/// </summary>
		public void AcceptTeamInvite(IProgressViewer viewer)
		{
			string repositoryUri = repositoryBox.Text.Trim();
			string projectAreaName = projectAreaBox.Text.Trim();

			ITeamRepository repository = RepositoryConnectionUtils.ValidateRepositoryConnection(parent ?? this, repositoryUri, viewer);
			if (!RepositoryConnectionUtils.IsRepoLoggedIn(repository))
			{
				RaiseStatus(new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_USER, ProcessUIResources.INVALID_CREDENTIALS));
				return;
			}

			OperationRunner<ITeamRepository, AcceptTeamInvitePageEventArgs> runner = new OperationRunner<ITeamRepository, AcceptTeamInvitePageEventArgs>(viewer);
			runner.Run(delegate(ITeamRepository repo, IProgressMonitor monitor)
			{
				return JoinProjectArea(repo, projectAreaName, monitor);
			},
			repository,
			delegate(ITeamRepository repo, AcceptTeamInvitePageEventArgs result, bool isCancelled, Exception error)
			{
				if (error != null)
				{
					RTCTrace.Exception(error);
					result = new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_PROJECTAREA, error.Message);
				}
				else if (isCancelled || result == null)
				{
					return;
				}
				JoinSuccessful = result.id == AcceptTeamInvitePageErrorID.ACCEPT_COMPLETED
					|| result.id == AcceptTeamInvitePageErrorID.CONNECT_PROJECT_AREA_COMPLETED;
				RaiseStatus(result);
			});
		}

		/// <summary>
		/// Finds the project area of the repository with the given name and connects it when it is
		/// not connected yet.
		/// </summary>
		private static AcceptTeamInvitePageEventArgs JoinProjectArea(ITeamRepository repository, string projectAreaName, IProgressMonitor monitor)
		{
			monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_PROJECT_AREAS_MESSAGE, 100);
			try
			{
				IProcessClient processClient = ProcessFactory.GetProcessClient();
				List<ProjectAreaWorkingCopy> projectAreas = processClient.GetAllProjectAreas(repository, true, new SubProgressMonitor(monitor, 60));
				ProjectAreaWorkingCopy projectArea = null;
				if (projectAreas != null)
				{
					projectArea = projectAreas.Find(delegate(ProjectAreaWorkingCopy pa) { return pa.DTO != null && projectAreaName.Equals(pa.DTO.Name); });
				}
				if (projectArea == null)
				{
					return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_PROJECTAREA,
						String.Format(ProcessUIResources.TEAM_INVITE_PROJECT_AREA_NOT_FOUND_ERROR, projectAreaName));
				}
				if (processClient.IsProjectAreaConnected(projectArea))
				{
					return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.ACCEPT_COMPLETED, String.Empty);
				}
				monitor.Subtask = ProcessUIResources.TEAM_INVITE_CONNECT_TO_PROJECT_AREA_MESSAGE;
				processClient.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { projectArea });
				return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.CONNECT_PROJECT_AREA_COMPLETED, String.Empty);
			}
			finally
			{
				monitor.Done();
			}
		}

		private void RaiseStatus(AcceptTeamInvitePageEventArgs status)
		{
			EventHandler<AcceptTeamInvitePageEventArgs> handler = AcceptTeamInviteStatusChangeEvent;
			if (handler != null)
			{
				handler(this, status);
			}
		}

		private static void AddRow(Grid grid, int row, string label, TextBox box)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			Label text = new Label();
			text.Content = label;
			text.Target = box;
			Grid.SetRow(text, row);
			Grid.SetColumn(text, 0);
			box.Margin = new Thickness(2);
			Grid.SetRow(box, row);
			Grid.SetColumn(box, 1);
			grid.Children.Add(text);
			grid.Children.Add(box);
		}
	}
}
