using System;

namespace com.ibm.team.filesystem.client.registry
{

	using com.ibm.team.foundation.core.operationrunner;
	using com.ibm.team.process.common;
	using com.ibm.team.repository.common;
	using com.ibm.team.scm.client;
	using com.ibm.team.scm.common;

	using System.Collections.Generic;

/// <summary>
/// The components of one owner in one repository, the contents of the owner's component folder:
/// either a contributor (the components the contributor owns) or a project area (the components
/// of the project area and of its team areas). They are fetched from the server on first use and
/// on refresh, and kept in step with the components added and removed in between. Components are
/// matched by item id.
/// </summary>
internal class ComponentFolderData
{
	private readonly ITeamRepository repository;
	private readonly com.ibm.team.repository.Contributor contributor;
	private readonly ProjectAreaWorkingCopy projectArea;

	/// <summary>
	/// Null until the components are first fetched.
	/// </summary>
	private List<ComponentWorkingCopy> components = null;

	private object instanceLock = new object();

	internal ComponentFolderData(ITeamRepository repository, com.ibm.team.repository.Contributor contributor)
	{
		this.repository = repository;
		this.contributor = contributor;
	}

	internal ComponentFolderData(ITeamRepository repository, ProjectAreaWorkingCopy projectArea)
	{
		this.repository = repository;
		this.projectArea = projectArea;
	}

	/// <summary>
	/// The components, fetched when they are not known yet. The list returned is a copy.
	/// </summary>
	public List<ComponentWorkingCopy> GetComponents(IProgressMonitor monitor)
	{
		return GetComponents(false, monitor);
	}

	/// <summary>
	/// The components, fetched again from the server when refresh is true or when they are not
	/// known yet. The list returned is a copy.
	/// </summary>
	public List<ComponentWorkingCopy> GetComponents(bool refresh, IProgressMonitor monitor)
	{
		monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.filesystem.client.resources.FilesystemClientResources.FilesystemClient_operation_fetching_components, 10);
		try
		{
			lock (instanceLock)
			{
				if (refresh || components == null)
				{
					if (projectArea != null)
					{
						components = ScmClient.DefaultInstance.GetComponentsForProjectArea(repository, projectArea, new SubProgressMonitor(monitor, 10));
					}
					else
					{
						components = ScmClient.DefaultInstance.GetComponentsForContributor(repository, contributor, new SubProgressMonitor(monitor, 10));
					}
				}
				return new List<ComponentWorkingCopy>(components);
			}
		}
		finally
		{
			monitor.Done();
		}
	}

	public bool Contains(ComponentWorkingCopy component)
	{
		lock (instanceLock)
		{
			return components != null && IndexOf(component) >= 0;
		}
	}

	/// <summary>
	/// Before the components are first fetched nothing is kept: the fetch will bring the
	/// component.
	/// </summary>
	public void AddComponent(ComponentWorkingCopy component)
	{
		lock (instanceLock)
		{
			if (components != null)
			{
				components.Add(component);
			}
		}
	}

	public void RemoveComponent(ComponentWorkingCopy component)
	{
		lock (instanceLock)
		{
			if (components != null)
			{
				int index = IndexOf(component);
				if (index >= 0)
				{
					components.RemoveAt(index);
				}
			}
		}
	}

	private int IndexOf(ComponentWorkingCopy component)
	{
		return components.FindIndex(c => String.Equals(c.ItemId, component.ItemId));
	}
}

}
