/*
 * Base for history inputs that list change sets. ComputeHistoryEntries resolves the wrapper,
 * calling ComputeWrapper when none was given, and picks the repository. It then asks the
 * subclass's ComputeResult for history entries, the component and a description, fetches details
 * for those entries and turns each into a row through UpdateItem. When a subclass sets
 * MergeHistory, its entries are paired with the detail rows by index. Static helpers build the row
 * comment and icon from the change set's work item reasons and OSLC links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using System.Web;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.ui.historyview.view.inputs {
public abstract class ChangeSetResultInput : IHistoryInput
{
	private readonly ObservableCollection<HistoryViewItem> historyEntries;

	/// <summary>
	/// Subclasses decide whether the added-by and date-added columns are shown.
	/// </summary>
	public abstract bool ShowAddedByColumn { get; }
	public abstract bool ShowDateAddedColum { get; }

    /// <summary>
    /// Subclasses return the history entries for the wrapper, together with the component the rows
    /// belong to and the text stored in Description.
    /// </summary>
    protected abstract ScmHistoryEntry[] ComputeResult(Wrapper wrapper, ITeamRepository repository, out ComponentWrapper componentWrapper, 
		out string description, IProgressMonitor monitor);

	protected ChangeSetResultInput(Wrapper wrapper)
	{
		this.Wrapper = wrapper;
		historyEntries = new ObservableCollection<HistoryViewItem>();
	}

	public string Description { get; set; }

	public Wrapper Wrapper {get; set; }

	public ScmItemHistory MergeHistory { get; protected set; }

	public bool ShowDescriptionColumn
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
			return this.historyEntries;
		}
	}

	/// <summary>
	/// This is called only when Wrapper is null, so a subclass that may be built without a wrapper
	/// must override it, or the computation throws.
	/// </summary>
	protected virtual Wrapper ComputeWrapper(IProgressMonitor monitor)
	{
		throw new InvalidOperationException("Either wrapper must be not null, or subclasses must override");
	}

    public void ComputeHistoryEntries(IProgressMonitor monitor)
    {
        // Sub-monitors take 5, 5, 15, 5 and 10 units and 2 more are marked at the end, so 42 of
        // the 50 units are assigned before Done.
        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ChangeSetResultInput_operation_description, 50);
        try
        {
            historyEntries.Clear();

            /*
             * step 1: need to compute the wrapper
             */

            if (Wrapper == null)
            {
                Wrapper = ComputeWrapper(new SubProgressMonitor(monitor, 5));
            }
            else
            {
                monitor.Worked(5);
            }
            ProgressMonitorUtil.CheckCancel(new SubProgressMonitor(monitor, 5));

            // ComputeWrapper may return null, and the list then stays empty.
            if (Wrapper == null)
            {
                return;
            }

			string serverURL = Wrapper.RepositoryURL;

			// When a component's sync data marks it as added on the target, history is read from
			// the target's incoming repository instead of the wrapper's own URL.
			if (Wrapper is ComponentWrapper && (Wrapper as ComponentWrapper).DescribingDTO != null)
			{
				var describingDTO = (Wrapper as ComponentWrapper).DescribingDTO as ComponentSyncDTO;
				if (describingDTO != null && describingDTO.TargetAddedType)
				{
					serverURL = describingDTO.TargetIncomingRepositoryUrl;
				}
			}

            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(serverURL);
            // A repository URL unknown to the client raises an exception instead of giving an
            // empty list.
            if (repository == null)
            {
                throw new UnknownRepositoryException(Wrapper.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

			ComponentWrapper componentWrapper;
			string description;

            ScmHistoryEntry[] entries = ComputeResult(Wrapper, repository, out componentWrapper, out description, 
				new SubProgressMonitor(monitor, 15));

			Description = description;
            ProgressMonitorUtil.CheckCancel(new SubProgressMonitor(monitor, 5));

			ScmClient client = ScmClient.DefaultInstance;

			if (entries != null && entries.Length > 0)
			{
				List<ScmChangeSetWithDetails> csWithDetails = client.GetHistoryDetails(repository, entries, new SubProgressMonitor(monitor, 10));

				// Rows follow the order of the detail list. With MergeHistory set, row i takes
				// MergeHistory.HistoryEntries[i], so both lists must line up by index and the
				// merge list must be at least as long.
				for (int i=0; i<csWithDetails.Count; i++)
				{
					var item = new HistoryViewItem();
					UpdateItem(item, csWithDetails[i], componentWrapper);
					if (MergeHistory != null)
					{
						var entry = MergeHistory.HistoryEntries[i];
						item.MergeEntry = entry;
						var entry2 = entry as ScmHistoryEntry2;
						// Only ScmHistoryEntry2 entries carry a version identifier.
						if (entry2 != null)
						{
							item.VersionDto = entry2.VersionIdentifier;
						}
					}
					historyEntries.Add(item);
				}
			}
			monitor.Worked(2);
        }
        finally
        {
            monitor.Done();
        }
    }

	public static void UpdateItem(HistoryViewItem item, ScmChangeSetWithDetails cs, ComponentWrapper componentWrapper)
	{
		UpdateItem(item, cs.ScmChangeSet, cs.Creator, cs.AddedBy, cs.DateAdded, componentWrapper);
	}

	/// <summary>
	/// Fills the display fields and the ChangeSetWrapper of a row. Creator must be non-null because
	/// its name is read, while a null addedBy or dateAdded leaves those cells unset.
	/// </summary>
	public static void UpdateItem(HistoryViewItem item, ScmChangeSet entry, ScmContributor creator, ScmContributor addedBy, string dateAdded, 
		ComponentWrapper componentWrapper)
	{
        item.CommentImage = GetImageUri(entry.Reasons);
        item.Comment = GetComment(entry.Reasons, entry.Comment, entry.OslcLinks);

        item.Creator = creator.Name;
        item.CreationTime = DateLabelProvider.GetDateLabel(entry.DateModified);

        if (addedBy != null)
        {
			item.AddedBy = addedBy.Name;
        }
        if (dateAdded != null)
        {
            item.AddedTime = DateLabelProvider.GetDateLabel(dateAdded);
        }

		item.IsCurrent = false;

		var workItems = new List<WorkItemDataInChangeset>();

		// Each reason becomes a work item record with its label and location, and the list is
		// passed to the wrapper.
		if (entry.Reasons != null && entry.Reasons.Length > 0)
		{
			foreach (ScmReason reason in entry.Reasons)
			{
				var item2 = new WorkItemDataInChangeset ();
				item2.Summary = reason.Label;
				item2.Location = reason.Location;
				workItems.Add(item2);
			}
		}
		item.Wrapper = new ChangeSetWrapper(componentWrapper, entry.ItemId, entry.Comment, entry.AuthorId,
			creator.Name, item.CreationTime, null, WrapperContext.COMPONENT_OUTGOING_CHANGES, workItems);
		item.Wrapper.ViewHint = WrapperViewContext.COMPONENT_CHANGES_SETS;

		item.ToolTipChanged = true;
	}

	/// <summary>
	/// Returns null both when the map is missing and when the id is not in it.
	/// </summary>
	public static ScmContributor GetUser(string authorId, IDictionary<string, ScmContributor> userMap)
	{
		if (userMap != null && userMap.ContainsKey(authorId))
		{
			return userMap[authorId];
		}
		return null;
	}

    /// <summary>
    /// With no usable first reason label and no first OSLC comment, only the change-set comment is
    /// used, or a no-comment text when it is empty. Otherwise the first reason label, or the first
    /// OSLC comment when there are no reasons, is converted from HTML, decoded and stripped of
    /// control characters. It is then joined with the change-set comment through the resource
    /// format. Example: label "Fix crash" and comment "tweak" fill that format with both strings.
    /// </summary>
    static string GetComment(IList<ScmReason> reasons, String changeSetComment, ScmOslcLink[] oslcLinks)
    {
        if ((reasons == null || reasons.Count == 0 || String.IsNullOrEmpty(GetLabel(reasons[0]))) &&
            (oslcLinks == null || oslcLinks.Length == 0 || String.IsNullOrEmpty(oslcLinks[0].TargetComment)))
        {
            if (String.IsNullOrEmpty(changeSetComment))
            {
                return ScmUIHistoryViewResources.ChangeSetResultInput_item_no_comment;
            }
            return LabelUtil.RemoveControlCharacters(changeSetComment);
        }
        string firstWorkItemComment = String.Empty;
		if (reasons!= null && reasons.Count > 0)
		{
			firstWorkItemComment = LabelUtil.RemoveControlCharacters(HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(GetLabel(reasons[0]))));
		}
		else if (oslcLinks != null && oslcLinks.Length > 0)
		{
			firstWorkItemComment = LabelUtil.RemoveControlCharacters(HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(oslcLinks[0].TargetComment)));
		}
        if (!String.IsNullOrEmpty(changeSetComment))
        {
            return string.Format(ScmUIHistoryViewResources.ChangeSetResultInput_entry_comment, firstWorkItemComment, LabelUtil.RemoveControlCharacters(changeSetComment));            
        }
        else
        {
            return firstWorkItemComment;
        }
    }

    static String GetLabel(ScmReason association)
    {
        if (association != null && association.Label != null)
        {
            return association.Label;
        }
        return string.Empty;
    }

	/// <summary>
	/// The icon reflects how many reasons are attached: none, one, or more; for example, three
	/// reasons give chng-plus-many_obj.gif.
	/// </summary>
	static Uri GetImageUri(IList<object> associations)
	{
		string image;
		if (associations == null || associations.Count == 0)
		{
			image = "change_obj.gif";
		}
		else if (associations.Count == 1)
		{
			image = "chng-plus_obj.gif";
		}
		else
		{
			image = "chng-plus-many_obj.gif";
		}
		return ImagePool.GetImageUri(image, "Objects/");
	}

	public virtual ContributedMenuItem[] GetContextMenuItems(HistoryView historyView, Selection selection)
	{
		return null;
	}

	/// <summary>
	/// This returns false here, so a subclass that does not override it never matches another
	/// input.
	/// </summary>
	public virtual bool IsEqual(IHistoryInput input)
	{
		return false;
	}
}
}
