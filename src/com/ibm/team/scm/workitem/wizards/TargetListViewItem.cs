/*
 * Turns the change-set matches found in one target (stream, workspace, baseline, snapshot or build
 * snapshot) into a row of the results list. TargetInputDetails first reduces each kind of source
 * to a label, item id, icon, result type and repository URL. TargetListViewItem then takes one of
 * those with the match list and a total, sorts matches into direct and indirect, and derives a
 * fill-level icon, a count text and a tooltip document. A negative total switches the row to a
 * disconnected state with no tooltip.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.workitems.hierarchy;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.workitem.locatechangeset;

namespace com.ibm.team.scm.workitem.wizards
{
	// Contains the information that goes in the items in the list of results (the upper list)
	// on the locate changeset editor page
	class TargetListViewItem
	{
		#region Elements

		// Data passed to the editor
		public String Label { get; private set; }
		/// <summary>
		/// Icon is publicly settable, unlike Label, so the target's icon can be replaced after
		/// construction.
		/// </summary>
		public Uri Icon { get; set; }

		/// <summary>
		/// Fill-level icon chosen from how many matches were found against the total; replaced by
		/// an error icon when the target has errors and by a delete icon when disconnected.
		/// </summary>
		public Uri ResultIcon { get; private set; }

		/// <summary>
		/// The input information from which to create this entry
		/// </summary>
		public TargetInputDetails WorkspaceObject { get; private set; }

		#region Information used to build this object

		/// <summary>
		/// All of the matches as found from the target
		/// </summary>
		public List<ChangeSetDisplayItem> ChangesetList { get; private set; }

		/// <summary>
		/// The matching change sets in this list
		/// </summary>
		public List<ChangeSetDisplayItem> DirectMatches { get; private set; }

		/// <summary>
		/// The indirect changes (indirect means that the set that matches is not directly in the target
		/// but is a port of a changeset in the target)
		/// </summary>
		public List<ChangeSetDisplayItem> IndirectMatches { get; private set; }

		/// <summary>
		/// The changesets that match only indirectly
		/// </summary>
		public List<string> OnlyIndirectMatchesFound { get; private set; }

		/// <summary>
		/// Results as display
		/// </summary>
		public String ResultText { get; private set; }

		/// <summary>
		/// Visual display of the change sets used in the tooltop
		/// </summary>
		public FlowDocument ResultTooltip { get; private set; }

		/// <summary>
		/// True only when the constructor got a non-negative total; in the disconnected case
		/// ResultTooltip stays null.
		/// </summary>
		public bool IsRepositoryConnected { get; private set; }

		#endregion

		/// <summary>
		/// Counts direct matches, treating a null list as empty.
		/// </summary>
		public int DirectMatchCount
		{
			get
			{
				if (DirectMatches == null)
				{
					return 0;
				}
				return DirectMatches.Count;
			}
		}

		/// <summary>
		/// Same null-as-empty rule as DirectMatchCount, for the indirect list.
		/// </summary>
		public int IndirectMatchCount
		{
			get
			{
				if (IndirectMatches == null)
				{
					return 0;
				}
				return IndirectMatches.Count;
			}
		}
		#endregion

		/// <summary>
		/// Construct the input for the results table in the locate changeset editor
		/// </summary>
		/// <param name="workspaceDetails"></param>
		/// <param name="matchedChangeSets"></param>
		public TargetListViewItem(TargetInputDetails workspaceDetails, List<LocateChangeSetControl.ChangeSetMatch> matchedChangeSets, int total)
		{

			// Label, object and icon come straight from the target details; total is compared
			// below against the number of usable matches.
			Label = workspaceDetails.Label;
			WorkspaceObject = workspaceDetails;
			Icon = workspaceDetails.Icon;

			// Capacity is preset to the match count, though matches with no ChangeSetDetail are
			// skipped below, so ChangesetList can end up shorter than matchedChangeSets.
			ChangesetList = new List<ChangeSetDisplayItem>(matchedChangeSets.Count);
			DirectMatches = new List<ChangeSetDisplayItem>();
			IndirectMatches = new List<ChangeSetDisplayItem>();

			// Keep a map from a port id to the source change set that the port was made from (Encore-Epic-32)
			Dictionary<string, ChangeSetDisplayItem> portIdToSourceChangeSetMap = new Dictionary<string, ChangeSetDisplayItem>();

			OnlyIndirectMatchesFound = new List<string>();

			foreach (LocateChangeSetControl.ChangeSetMatch changeSetMatch in matchedChangeSets)
			{
				// A match whose ChangeSetDetail is null is dropped from every list and does not
				// count toward the result ratio.
				ChangeSetDisplayItem changeSetDisplayItem = changeSetMatch.ChangeSetDetail;
				if (changeSetDisplayItem != null)
				{

					ChangesetList.Add(changeSetDisplayItem);

					// Every kept item goes into ChangesetList and into exactly one of
					// DirectMatches or IndirectMatches, so ChangesetList.Count equals
					// DirectMatchCount plus IndirectMatchCount.
					if (changeSetMatch.IsDirect)
					{
						DirectMatches.Add(changeSetDisplayItem);
					}
					else
					{
						IndirectMatches.Add(changeSetDisplayItem);
						// Records on the indirect item the source change set its port was made
						// from.
						changeSetDisplayItem.LinkedChangeSetItem = changeSetMatch.SourceChangeSetForPort;
					}
				}
			}

			if (total   >= 0) // total   is negative if RTC seriously broken
			{
				// Set the other text to inform of the result
				if (ChangesetList.Count == 0)
				{
					// The empty case is checked first, so zero matches against a zero total shows
					// the empty icon rather than the full one.
					ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_EMPTY);
				}
				else if (ChangesetList.Count == total)
				{
					ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_FULL);
				}
				else
				{
					// Otherwise the ratio decides: 3 of 10 gives 30 and LCS_MATCH_QUARTER_FULL, 5
					// of 10 gives exactly 50 and LCS_MATCH_HALF_FULL, 7 of 10 gives 70 and
					// LCS_MATCH_THREE_FULL; a count above the total, such as 12 of 10, also lands
					// on LCS_MATCH_THREE_FULL.
					float percentMatch = (float)ChangesetList.Count / (float)total * 100;
					if (percentMatch < 50)
					{
						ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_QUARTER_FULL);
					}
					else if (percentMatch > 50)
					{
						ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_THREE_FULL);
					}
					else
					{
						ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_HALF_FULL);
					}
				}

				ResultText = String.Format(
					FilesystemClientResourceUtil.LocateChangesetResultTextFormat,
					ChangesetList.Count,
					total);

				// An error on the target overrides the ratio icon chosen above and reduces the
				// tooltip to an error heading; the count text is still shown.
				if (WorkspaceObject.ItemHasErrors)
				{
					ResultTooltip = GetFlowDocument(ChangesetList, DirectMatches, IndirectMatches, portIdToSourceChangeSetMap, displayError: true);
					ResultIcon = FilesystemImageCollection.GetImageUri("images\\error.gif");
				}
				else
				{
					ResultTooltip = GetFlowDocument(ChangesetList, DirectMatches, IndirectMatches, portIdToSourceChangeSetMap);
				}

				IsRepositoryConnected = true;
			}
			else // repository offline
			{
				ResultIcon = SCMImageCollection.GetImageUri("delete_edit.gif");
				// The text names the repository URL; the match lists are still filled but no
				// tooltip is built.
				ResultText = String.Format(FilesystemClientResourceUtil.LocateChangesetEditorDisconnectedRepository, workspaceDetails.RepositoryUrl);

				IsRepositoryConnected = false;
			}
		}


		/// <summary>
		/// Builds the tooltip: a semibold heading and a list for direct matches, then the same for
		/// indirect matches. With displayError only the error heading is added. Each list that ends
		/// up empty gets one placeholder item, so both sections always appear.
		/// </summary>
		private FlowDocument GetFlowDocument(List<ChangeSetDisplayItem> chaneSetList, List<ChangeSetDisplayItem> directMatches, List<ChangeSetDisplayItem> indirectMatches, Dictionary<string, ChangeSetDisplayItem> portIdToSourceChangeSetMap, bool displayError = false)
		{
			FlowDocument returnDoc = new FlowDocument();
			returnDoc.Background = Brushes.Cornsilk;
			returnDoc.FontSize = 12;

			Paragraph para = new Paragraph();
			para.FontWeight = FontWeights.SemiBold;
			if (displayError)
			{
				{
					para.Inlines.Add(FilesystemUIResourceUtil.ERROR);
					returnDoc.Blocks.Add(para);
				}
			}
			else
			{
				para.Inlines.Add(FilesystemUIResourceUtil.ChangeSetsIncludedDirectly);
				returnDoc.Blocks.Add(para);

				List list = new List();
				// Each item is formatted inside its own try, so a failure while labelling one
				// change set is traced as a warning and skips only that item while the rest still
				// appear.
				foreach (ChangeSetDisplayItem match in directMatches)
				{
					try
					{
						// The date label is built from LastChangeDate and passed as the fourth
						// format argument, after component, contributor and comment.
						String lastChangeStr = DateLabelProvider.GetDateLabelFromTimeStamp(match.LastChangeDate);

						Paragraph contentPara = new Paragraph(new Run(String.Format(FilesystemUIResourceUtil.ChangesetsFormat,
							match.ComponentName, match.ContributorName, match.Comment, lastChangeStr)));

						ListItem listItem = new ListItem(contentPara);

						list.ListItems.Add(listItem);

						// (Encore-Epic-32)
						if (indirectMatches.Contains(match) && portIdToSourceChangeSetMap.ContainsKey(match.ItemId))
						{
							ChangeSetDisplayItem sourceChangeSet = portIdToSourceChangeSetMap[match.ItemId];
							if (sourceChangeSet != null)
							{
								string indirectlyIncludedChangeLabel = String.Format(FilesystemUIResourceUtil.ChangeSetViaPortingFormat, sourceChangeSet.ComponentName, sourceChangeSet.ContributorName, sourceChangeSet.Comment, lastChangeStr);
								list.ListItems.Add(new ListItem(new Paragraph(new Run(indirectlyIncludedChangeLabel))) { Padding = new Thickness(16, 0, 0, 0) });
							}
						}
					}
					catch(Exception e)
					{
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error adding change list label to flow document" + e.Message);
					}
				}
				// Empty when there were no direct matches or every one failed to format; the
				// placeholder then stands in.
				if (list.ListItems.Count > 0)
				{
					returnDoc.Blocks.Add(list);
				}
				else
				{
					list.ListItems.Add(new ListItem(new Paragraph(new Run(FilesystemClientResourceUtil.NoChangesetIncluded))));
					returnDoc.Blocks.Add(list);
				}


				{
					// The indirect section follows the same heading, per-item try and placeholder
					// pattern as the direct one.
					Paragraph indParaHeader = new Paragraph();
					indParaHeader.FontWeight = FontWeights.SemiBold;
					indParaHeader.Inlines.Add(FilesystemUIResourceUtil.ChangeSetsIncludedIndirectly);
					returnDoc.Blocks.Add(indParaHeader);

					list = new List();
					foreach (ChangeSetDisplayItem match in indirectMatches)
					{
						try
						{
							String lastChangeStr = DateLabelProvider.GetDateLabelFromTimeStamp(match.LastChangeDate);

							Paragraph contentPara = new Paragraph(new Run(String.Format(FilesystemUIResourceUtil.ChangesetsFormat,
								match.ComponentName, match.ContributorName, match.Comment, lastChangeStr)));

							ListItem listItem = new ListItem(contentPara);

							list.ListItems.Add(listItem);
						}
						catch (Exception e)
						{
							RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error adding change list label to flow document" + e.Message);
						}
					}

					if (list.ListItems.Count > 0)
					{
						returnDoc.Blocks.Add(list);
					}
					else
					{
						list.ListItems.Add(new ListItem(new Paragraph(new Run(FilesystemClientResourceUtil.NoChangesetIncluded))));
						returnDoc.Blocks.Add(list);
					}
				}
			}

			return returnDoc;
		}
	}

	/// <summary>
	/// Represents a analyzed change set list.  This will be put into the change sets to process list on the 
	/// locate change set page.
	/// </summary>
	public class TargetInputDetails
	{
		/// <summary>
		/// RepositoryUrl, ItemId, Icon and TargetInputType are fixed by the constructor; Label and
		/// ItemHasErrors stay settable, and TargetListViewItem reads ItemHasErrors to switch its
		/// row to the error display.
		/// </summary>
		public String RepositoryUrl { get; private set; }
		public String Label { get; set; }
		public String ItemId { get; private set; }
		public Uri Icon { get; private set; }
		public ResultTreeItemType TargetInputType { get; private set; }
		public bool ItemHasErrors { get; set; }

		public TargetInputDetails(BasicWorkspaceDetails workspaceDetails)
		{
			// Streams and workspaces share this constructor; the Stream flag picks both the icon
			// and the result type.
			Label = workspaceDetails.Name;
			ItemId = workspaceDetails.ItemId;
			Icon = FilesystemImageCollection.GetImageUri(workspaceDetails.Stream ? "images\\stream_obj.gif" : "images\\workspace_obj.gif");
			TargetInputType = workspaceDetails.Stream ? ResultTreeItemType.STREAM : ResultTreeItemType.WORKSPACE;
			RepositoryUrl = workspaceDetails.repositoryUrl;
			ItemHasErrors = false;
		}


		public TargetInputDetails(BaselineWrapper baselineDetail)
		{
			// Label joins id and name, e.g. id 12 and name Beta give "12:Beta".
			Label = String.Format("{0}:{1}", baselineDetail.BaselineId, baselineDetail.Name);
			ItemId = baselineDetail.BaselineItemId;
			Icon = FilesystemImageCollection.GetImageUri("images\\baseline_obj.gif");
			TargetInputType = ResultTreeItemType.BASELINE;
			RepositoryUrl = baselineDetail.RepositoryURL;
			ItemHasErrors = false;
		}

		/// <summary>
		/// This and the next two constructors all yield BASELINE_SET with the snapshot icon and
		/// differ only in where label, id and URL are read.
		/// </summary>
		public TargetInputDetails(SnapshotWrapper snapshotDetail)
		{
			Label = snapshotDetail.Name;
			ItemId = snapshotDetail.ItemId;
			Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
			TargetInputType = ResultTreeItemType.BASELINE_SET;
			RepositoryUrl = snapshotDetail.RepositoryURL;
			ItemHasErrors = false;
		}

		public TargetInputDetails(SnapshotListDialogData workspaceDetails)
		{
			Label = workspaceDetails.DisplayName;
			ItemId = workspaceDetails.BaselineSet.ItemId;
			Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
			TargetInputType = ResultTreeItemType.BASELINE_SET;
			RepositoryUrl = workspaceDetails.RepositoryURL;
			ItemHasErrors = false;
		}

		public TargetInputDetails(SnapshotDragObject snapshotData)
		{
			Label = snapshotData.Description;
			ItemId = snapshotData.ItemId;
			Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
			TargetInputType = ResultTreeItemType.BASELINE_SET;
			RepositoryUrl = snapshotData.RepositoryURL;
			ItemHasErrors = false;
		}
		
		// (Encore-Epic-194)1. Add support for searching for change sets for build result snapshots
		public TargetInputDetails(BuildSnapshotWrapper buildSnapshotWrapper, String buildLabel)
		{
			// The snapshot label goes in brackets after the build label, e.g. build label nightly
			// and snapshot S1 give "nightly[S1]"; the icon is the builds icon, not the snapshot
			// one.
			Label = string.Format("{0}[{1}]", buildLabel, buildSnapshotWrapper.Label);
			ItemId = buildSnapshotWrapper.ItemId;
			Icon = BuildImageCollection.GetImageUri(BuildImageCollection.BUILDS_ICON);
			this.RepositoryUrl = buildSnapshotWrapper.RepositoryURL;
			// "Build Results" are lists of Baseline Sets
			TargetInputType = ResultTreeItemType.BASELINE_SET;
			ItemHasErrors = false;
		}
	}

	public class WorkItemHierarchyNodeData : WorkItemHierarchyNodeDTO
	{
		public String RepositoryUrl { get; set; }
	}
}

namespace com.ibm.team.scm.workitem.locatechangeset
{
    /// <summary>
    /// Node kinds for result trees; the TargetInputDetails constructors here set only STREAM,
    /// WORKSPACE, BASELINE and BASELINE_SET.
    /// </summary>
    public enum ResultTreeItemType
    {
        STREAM,
        WORKSPACE,
        COMPONENT,
        BASELINE_SET,
        BASELINE,
        CHANGESET,
        INCLUDED_FOLDER,
        EXCLUDED_FOLDER,
        FOLDER,
        WORKITEM
    }
}
