/*
 * Lists the baselines of one component: all baselines in its repository, or, when the component
 * belongs to a workspace, the baselines in that workspace's history. The constructor picks the
 * mode from whether the component has a workspace, and the column flags follow that mode.
 * ComputeHistoryEntries fetches baselines through a filesystem REST client and, in workspace mode,
 * resolves who delivered each one. It then fills HistoryEntries through CreateItem in reverse of
 * the returned order. Equals also compares workspace ids, while IsEqual compares only component
 * and repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.view.inputs {
public class BaselineResultInput : IHistoryInput
{
	private readonly ObservableCollection<HistoryViewItem> historyEntries;

	public ComponentWrapper componentWrapper { get; private set; }

	public bool isBaseLinesInRepository { get; private set; }

	public BaselineResultInput(ComponentWrapper componentWrapper)
	{
		this.componentWrapper = componentWrapper;
		// A missing workspace means the input shows repository baselines, and this flag then hides
		// the added-by and date-added columns.
		isBaseLinesInRepository = componentWrapper.WorkspaceWrapper == null;
		historyEntries = new ObservableCollection<HistoryViewItem>();
	}

	public string Description { get; set; }

	public ScmItemHistory MergeHistory
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Inputs are equal when component id, repository URL and workspace id match, and two null
	/// workspace ids count as a match through AreEqual.
	/// </summary>
	public override bool Equals(object obj)
	{
		IHistoryInput historyInput = obj as IHistoryInput;
		if (historyInput == null)
		{
			return false;
		}
		if (historyInput is BaselineResultInput)
		{
			var baselineInput = historyInput as BaselineResultInput;
			var component = baselineInput.componentWrapper;
			if (component == null)
			{
				return false;
			}
			return componentWrapper.ComponentId.Equals(component.ComponentId) && componentWrapper.RepositoryURL.Equals(component.RepositoryURL)
				&& AreEqual(componentWrapper.WorkspaceId, component.WorkspaceId);
		}
		return false;
	}

	public bool ShowDescriptionColumn
	{
		get
		{
			return true;
		}
	}

	public bool ShowAddedByColumn
	{
		get
		{
			return !isBaseLinesInRepository;
		}
	}

	public bool ShowDateAddedColum
	{
		get
		{
			return !isBaseLinesInRepository;
		}
	}

	public ObservableCollection<HistoryViewItem> HistoryEntries
	{
		get
		{
			return this.historyEntries;
		}
	}

	public void ComputeHistoryEntries(IProgressMonitor monitor)
	{
		// The 8 work units go 1 to creating the client, 5 to the baseline query, 1 to the
		// disconnect or its placeholder, and 1 to the user lookup in workspace mode.
		monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.BaselineResultInput_operation_label, 8);
		try
		{
			historyEntries.Clear();
			bool temporary = false;
			string localFileAreaRoot = SyncCache.Instance.GetCopyFileArea();
			// When no copy file area exists, a temporary directory is used instead, and the client
			// bound to it is disconnected once the query returns.
			if (localFileAreaRoot == null)
			{
				temporary = true;
				localFileAreaRoot = PathUtil.GetTemporaryDirectory();
			}
			var fsClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(localFileAreaRoot, 
				new SubProgressMonitor(monitor, 1));
			var parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines();
			parms.repositoryUrl = componentWrapper.RepositoryURL;
			parms.componentItemId = componentWrapper.ComponentId;
			if (!isBaseLinesInRepository)
			{
				parms.workspaceItemId = componentWrapper.WorkspaceId;
				// Workspace queries pass a cap of 100000 entries, while repository queries leave
				// max unset.
				parms.max = 100000;
			}
			GetBaselinesDTO baseLines = fsClient.getBaselines(parms, new SubProgressMonitor(monitor, 5));
			ProgressMonitorUtil.CheckCancel(monitor);

			if (temporary)
			{
				FSServiceInterfaceManager.DefaultInstance.Disconnect(localFileAreaRoot, new SubProgressMonitor(monitor, 1));
			}
			else
			{
				monitor.Worked(1);
			}
			ProgressMonitorUtil.CheckCancel(monitor);

			if (isBaseLinesInRepository)
			{
				Description = string.Format(ScmUIHistoryViewResources.BaselineResultInput_baselines_in_repo_description, 
					componentWrapper.ComponentName, componentWrapper.RepositoryURL);
				var entries = baseLines.BaselinesInRepository;
				if (entries != null && entries.Length > 0)
				{
					// Entries are added from last to first, so returned baselines A, B, C appear
					// as C, B, A.
					for (int i = entries.Length - 1; i >= 0; i--)
					{
						var item = CreateItem(entries[i], null, 0);
						if (item != null)
						{
							historyEntries.Add(item);
						}
					}
				}
			}
			else
			{
				Description = string.Format(ScmUIHistoryViewResources.BaselineResultInput_baselines_in_workspace_description, 
					componentWrapper.ComponentName, componentWrapper.WorkspaceWrapper.Name);

				var entries = baseLines.BaselineHistoryEntriesInWorkspace;
				if (entries != null && entries.Length > 0)
				{
					// Each distinct deliverer id is collected once, so user details for all
					// entries come from a single call.
					List<string> userIds = new List<string>();
					foreach (BaselineHistoryEntryDTO entry in entries)
					{
						if (!userIds.Contains(entry.DeliveredByItemId))
						{
							userIds.Add(entry.DeliveredByItemId);
						}
					}
					ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(componentWrapper.RepositoryURL);
					ScmContributorList users = 
						ScmClient.DefaultInstance.GetUserDetails(repository, userIds, new SubProgressMonitor(monitor, 1));
					Dictionary<string, ScmContributor> userMap = new Dictionary<string, ScmContributor>();
					foreach (ScmContributor user in users.Contributors)
					{
						userMap[user.ItemId] = user;
					}
					for (int i = entries.Length - 1; i >= 0; i--)
					{
						BaselineHistoryEntryDTO entry = entries[i];

						BaselineDTO  baseline = entry.Baseline;
						if (baseline != null)
						{
							// Every deliverer id must be present among the returned contributors,
							// because the dictionary indexer throws KeyNotFoundException for a
							// missing key.
							var item = CreateItem(baseline, userMap[entry.DeliveredByItemId], entry.DeliveryDate);
							if (item != null)
							{
								historyEntries.Add(item);
							}
						}
					}
				}
			}
		}
		finally
		{
			monitor.Done();
		}
	}

	/// <summary>
	/// Builds one row from a baseline. A null addedBy and a zero dateAdded leave those cells unset,
	/// which is how repository-mode rows are created.
	/// </summary>
	HistoryViewItem CreateItem (BaselineDTO baseline, ScmContributor addedBy, long dateAdded)
	{
		if (baseline == null)
		{
			return null;
		}
		var item = new HistoryViewItem();

		item.CommentImage = GetImageUri(baseline);
		item.Comment = GetComment(baseline);

		item.Description = LabelUtil.RemoveControlCharacters(baseline.Comment);

		item.Creator = baseline.CreatorContributorName;
		item.CreationTime = DateLabelProvider.GetDateLabelFromTimeStamp(baseline.CreationDate);

		if (addedBy != null)
		{
			item.AddedBy = addedBy.Name;
		}
		if (dateAdded != 0)
		{
			item.AddedTime = DateLabelProvider.GetDateLabelFromTimeStamp(dateAdded);
		}

		item.IsCurrent = false;

		item.Wrapper = new BaselineWrapper(componentWrapper, baseline.Id, baseline.ItemId, baseline.Name, null, baseline);

		return item;
	}

	static string GetComment (BaselineDTO entry)
	{
		return GetComment(entry.Id, entry.Name);
	}

	public static string GetComment (int? baselineId, string baselineName)
	{
	    // A null baselineId is handed to string.Format, which formats a null argument as an empty
	    // string; control characters are stripped from the formatted result.
	    return LabelUtil.RemoveControlCharacters(string.Format(ScmUIHistoryViewResources.BaselineResultInput_entry_comment,
			baselineId, baselineName));
	}

	static Uri GetImageUri(BaselineDTO entry)
	{
        return ImagePool.GetImageUri("baseline_obj.gif", "Objects/");
	}

	public ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
	{
		return null;
	}

	/// <summary>
	/// Unlike Equals, this ignores the workspace id, so the repository and workspace inputs for one
	/// component compare equal here.
	/// </summary>
	public bool IsEqual(IHistoryInput input)
	{
		if (input == null)
		{
			return false;
		}
		if (input is BaselineResultInput)
		{
			var baselineInput = input as BaselineResultInput;
			var component = baselineInput.componentWrapper;
			if (component == null)
			{
				return false;
			}
			return componentWrapper.ComponentId.Equals(component.ComponentId) && componentWrapper.RepositoryURL.Equals(component.RepositoryURL);
		}
		return false;
	}

	/// <summary>
	/// Two nulls are equal, a null and a non-null string are not, and otherwise ordinary string
	/// equality applies.
	/// </summary>
	static bool AreEqual(string str1, string str2)
	{
		if (str1 == null && str2 == null)
		{
			return true;
		}
		return str1 != null && str1.Equals(str2);
	}
}
}
