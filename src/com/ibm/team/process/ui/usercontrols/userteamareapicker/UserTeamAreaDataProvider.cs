/*
 * Builds and fills the tree for the user and team area picker. Refresh lists the project areas of
 * every connected repository as top-level items, each given a placeholder child instead of its
 * real children. When a node is expanded, PopulateChildrenTeamAreas fetches that area's child team
 * areas and members and returns them as new child items. The items collection is created once and
 * reused: Refresh clears and refills it, so callers holding the instance see the new content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.resources;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.usercontrols.userteamareapicker {

  public class UserTeamAreaDataProvider {
    private List<ITeamRepository> myRepositories = null;
    private IProcessClient processClient = ProcessFactory.GetProcessClient();
    private Dictionary<ProjectAreaWorkingCopy, List<TeamAreaWorkingCopy>> teamAreaMap = new Dictionary<ProjectAreaWorkingCopy, List<TeamAreaWorkingCopy>>();

    private TreeItems items;
    /// <summary>
    /// When repositories are known, the list is rebuilt with a null monitor on every call, so each
    /// call fetches project areas again before returning.
    /// </summary>
    public TreeItems GetItems() {
        if (myRepositories != null) {
            Refresh(myRepositories, null);
        }
        return items;
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so items exists before the repositories are
    /// stored; nothing is fetched until GetItems or SetRepositories.
    /// </summary>
    public UserTeamAreaDataProvider(List<ITeamRepository> repos) : this() {
      this.myRepositories = repos;
    }

    public UserTeamAreaDataProvider() {
      items = new TreeItems();
      items.Clear();
    }

    public void SetRepositories(List<ITeamRepository> repos, IProgressMonitor monitor) {
      myRepositories = repos;
      Refresh(repos, monitor);
    }

    internal void Refresh(List<ITeamRepository> repositories, IProgressMonitor monitor) {
      try {
        // The 120 ticks split as 10 here, 100 shared across the repositories and 10 in the finally
        // block, which always runs so the monitor is finished even when a fetch throws.
        monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 120);
        items.Clear();
        monitor.Worked(10);
       
          foreach (ITeamRepository repo in repositories) {
            // Each repository gets an equal share of the 100 ticks, with integer division, so
            // three repositories get 33 each. The division sits inside the loop, so an empty list
            // never reaches it.
            SubProgressMonitor sub1 = new SubProgressMonitor(monitor, 100 / repositories.Count);
            // Disconnected repositories still take their share of ticks but add no items.
            if (repo.State == TeamRepositoryState.Connected) {
              SubProgressMonitor sub2 = new SubProgressMonitor(sub1, 50);
              List<ProjectAreaWorkingCopy> accessiblePrjAreas = GetProjectAreas(repo, sub2);

              int subWorkAmount = -1;      // number of ticks for each project area
              if (accessiblePrjAreas.Count != 0) {
                subWorkAmount = 50 / accessiblePrjAreas.Count;
                if (subWorkAmount == 0)
                  subWorkAmount = 1;
              }

              foreach (ProjectAreaWorkingCopy projArea in accessiblePrjAreas) {
                UserTeamAreaTreeItem prjAreaItem = new UserTeamAreaTreeItem(projArea.DTO.Name, UserTeamAreaTreeItemType.PROJECTAREA, null, projArea);
                // The placeholder gives the node something to expand; its real children come later
                // from PopulateChildrenTeamAreas.
                prjAreaItem.Add(new UnresolvedChildrenPlaceholderItem(prjAreaItem));
                items.Add(prjAreaItem);
              }
            }
          }
        } finally {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    private List<ProjectAreaWorkingCopy> GetProjectAreas(ITeamRepository selectedRepository, IProgressMonitor monitor) {
      if (selectedRepository.State == TeamRepositoryState.Connected) {
        // A disconnected repository yields an empty list instead of null, so callers can loop over
        // the result without a check.
        return processClient.GetConnectedProjectAreas(selectedRepository, /*includememberships*/ true);
      }
      return new List<ProjectAreaWorkingCopy>();
    }

    /// <summary>
    /// Builds the child items shown when a project or team area node is expanded: its child team
    /// areas first, then its members as user items.
    /// </summary>
    internal List<TreeItem> PopulateChildrenTeamAreas(UserTeamAreaTreeItem projectOrTeamAreaItem, IProgressMonitor monitor) {
      try {
        // The 100 ticks are 10 + 80 + 10. The team-area branch splits its 80 into 40 for the
        // hierarchy and 40 for the member lookup.
        monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
        monitor.Worked(10);
        List<TreeItem> childTreeItems = new List<TreeItem>();

        List<TeamAreaWorkingCopy> accessibleTeamAreas = new List<TeamAreaWorkingCopy>();
        ContributorDTO[] contributors = null;
        if (projectOrTeamAreaItem.Handle is ProjectAreaWorkingCopy) {
          accessibleTeamAreas = GetChildrenItemsForProjectArea(projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy, new SubProgressMonitor(monitor, 80));
          // A project area already carries its members in its DTO, so only a team area needs a
          // second server call to get them.
          contributors = (projectOrTeamAreaItem.Handle as ProjectAreaWorkingCopy).DTO.Members;
        }
        else {
          accessibleTeamAreas = GetChildrenItemsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor(monitor, 40));
          contributors = GetContributorsForTeamArea(projectOrTeamAreaItem.Handle as TeamAreaWorkingCopy, new SubProgressMonitor(monitor, 40));
        }

        foreach (TeamAreaWorkingCopy teamArea in accessibleTeamAreas) {
          UserTeamAreaTreeItem teamAreaItem = new UserTeamAreaTreeItem(teamArea.Name, UserTeamAreaTreeItemType.TEAMAREA, projectOrTeamAreaItem, teamArea);
          teamAreaItem.Add(new UnresolvedChildrenPlaceholderItem(teamAreaItem));
          // Team areas are inserted in name order into the shared result list.
          TreeItem.InsertByName(childTreeItems, teamAreaItem);
        }

        if (contributors != null && contributors.Length > 0) {
          foreach (ContributorDTO con in contributors) {
            UserTeamAreaTreeItem userItem = new UserTeamAreaTreeItem(con.Name, UserTeamAreaTreeItemType.USER, projectOrTeamAreaItem, con);
            // The third argument is the number of team-area entries already in the list.
            TreeItem.InsertByName(childTreeItems, userItem, accessibleTeamAreas.Count);
          }
        }

        return childTreeItems;
      } finally {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    private ContributorDTO[] GetContributorsForTeamArea(TeamAreaWorkingCopy teamAreaWorkingCopy, IProgressMonitor monitor) {
      try {
        monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.FETCHING_TEAM_AREAS_MESSAGE, 100);
        monitor.Worked(10);
        // Loads the full team area DTO by item id from its repository to read its member list.
        TeamAreaDTO teamArea = ProcessClient.DefaultInstance.GetTeamAreaByUUID(teamAreaWorkingCopy.Repository, teamAreaWorkingCopy.ItemId, new SubProgressMonitor(monitor, 80));
        return teamArea.Members;
      } finally {
        monitor.Worked(10);
        monitor.Done();
      }
    }

    private List<TeamAreaWorkingCopy> GetChildrenItemsForTeamArea(TeamAreaWorkingCopy teamArea, IProgressMonitor monitor) {
      try {
        return processClient.GetTeamAreaHierarchyForTeamArea(teamArea, monitor);
      }
      catch (TeamRepositoryException tre) {
        // A TeamRepositoryException is logged as a warning and yields an empty list, so the
        // expanded node shows no team areas instead of failing. Other exception types still
        // propagate.
        RTCTrace.Msg(TraceLevel.Warning, tre.ToString());
      }
      return new List<TeamAreaWorkingCopy>();      
    }

    internal List<TeamAreaWorkingCopy> GetChildrenItemsForProjectArea(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor) {
      try {
        return processClient.GetTeamAreaHierarchyForProjectArea(projectArea, monitor);
      }
      catch (TeamRepositoryException tre) {
        RTCTrace.Msg(TraceLevel.Warning, tre.ToString());
      }
      return new List<TeamAreaWorkingCopy>();
    }

  }

}
