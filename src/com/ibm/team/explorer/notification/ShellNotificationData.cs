/*
 * Keeps what a shell notification shows: the current sandbox's display name, a text summary of its
 * changes, and the repositories whose credentials are accepted. SetSandbox stores the name and
 * recomputes the change text at once, so the two stay in step. InitializeRepositoryInformation
 * seeds the repository list from the connected repositories. AddRepository and RemoveRepository
 * then keep it current, matching entries with RepositoryComparer rather than by reference.
 */
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using com.ibm.team.explorer.notification.resources;

namespace com.ibm.team.explorer.notification
{
    public class ShellNotificationData
    {
        internal string Sandbox;

        internal List<ITeamRepository> LoggedInRepositories = new List<ITeamRepository>();

        internal string Changes = RTCShellNotificationResources.NO_CHANGES;

        internal void SetSandbox(SandboxWorkingCopy sandbox)
        {
            // A null sandbox leaves Sandbox null, so the refresh below resets Changes to the
            // no-changes text.
            Sandbox = sandbox == null ? null : sandbox.DisplayName;
        	RefreshChanges();
        }
        
        internal void RefreshChanges()
        {
        	if (!String.IsNullOrEmpty(Sandbox))
			{
				// The status comes from the shared SyncCache singleton, not from the stored
				// sandbox name.
				Changes = SyncCache.Instance.GetSandboxSyncStatus();
        	}
        	else
        	{
        		Changes = RTCShellNotificationResources.NO_CHANGES;
        	}
        }

        internal void InitializeRepositoryInformation()
        {
        	RTCTrace.Msg(TraceLevel.Error,"RTCShellNotificationHandler: Initializing Repository Information");
            ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
            ITeamRepository[] repositories = client.GetConnectedTeamRepositories();
            foreach(ITeamRepository repo in repositories)
        	{
        		// Only repositories with accepted credentials are listed.
        		if (repo.State == TeamRepositoryState.CREDENTIALS_OK)
        		{
        			LoggedInRepositories.Add(repo);
        		}
            }
        	RTCTrace.Msg(TraceLevel.Error,"RTCShellNotificationHandler: Done initializing Repository Information");
        }

        internal void AddRepository(ITeamRepository repository)
        {
        	bool present = false;
        	foreach (ITeamRepository repo in LoggedInRepositories)
        	{
        		if ((new RepositoryComparer()).Equals(repo, repository))
        		{
        			present = true;
        		}
        	}
        	if (!present)
        	{
        		LoggedInRepositories.Add(repository);
        	}
        }

        internal void RemoveRepository(ITeamRepository repository)
        {
        	ITeamRepository removableRepo = null;
        	foreach (ITeamRepository repo in LoggedInRepositories)
        	{
        		if ((new RepositoryComparer()).Equals(repo, repository))
        		{
        			removableRepo = repo;
        		}
        	}
        	if (removableRepo != null)
        	{
        		// Removal happens after the loop because changing the list inside foreach would
        		// throw; if several entries match, only the last one found is removed.
        		LoggedInRepositories.Remove(removableRepo);
        	}
        }
    }
}
