/*
 * Adds an open-in-change-summary menu item when the selection consists entirely of change-set
 * wrappers or entirely of port wrappers. Change-set wrappers are used as they are. Port wrappers
 * are turned into new change-set wrappers built from their source change set, workspace and
 * component. The collected wrappers go to a new OpenChangeSummaryItemHandler, and its menu item is
 * added to the result. A mixed selection, or one of any other type, adds nothing.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changesummary.ui.menucontribution
{
	public class OpenChangeSummaryMenuContribution : MenuContribution
	{
		private readonly IChangeSummaryViewProvider m_csViewProvider;
		
		public OpenChangeSummaryMenuContribution(IChangeSummaryViewProvider csViewProvider)
		{
			m_csViewProvider = csViewProvider;
		}

		/// <summary>
		/// Adds at most one item to result. It checks for change-set wrappers first, so a selection
		/// that matched both type tests would be handled as change sets.
		/// </summary>
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			// A. We only support the ChangeSetWrapper(s)
			bool allChangesetWrappers = false;
			bool allPortWrappers = false;
			if (selection.AreAllOfType(typeof(ChangeSetWrapper)))
			{
				allChangesetWrappers = true;
			}
			else if (selection.AreAllOfType(typeof(PortWrapper)))
			{
				allPortWrappers = true;
			}
			if (false == allChangesetWrappers && false == allPortWrappers)
			{
				return;
			}

			List<ChangeSetWrapper> changeSetWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
			if (allChangesetWrappers)
			{
				foreach (object selectedElement in selection.SelectedElements)
				{
					if (selectedElement is ChangeSetWrapper)
					{
						ChangeSetWrapper csWrapper = selectedElement as ChangeSetWrapper;
						// B. Exclude the changeset wrappers that are from the comparing context
						if (csWrapper.ViewHint == com.ibm.team.foundation.core.wrappers.WrapperViewContext.COMPARISON)
						{
							// This returns instead of skipping, so a single comparison-context
							// change set hides the menu for the whole selection.
							return; // Do not show the menu
						}
						changeSetWrappers.Add(csWrapper);
					}
				}
			}
			else
			{
				foreach (object selectedElement in selection.SelectedElements)
				{
					if (selectedElement is PortWrapper)
					{
						PortWrapper portWrapper = selectedElement as PortWrapper;
						ChangeSetSyncDTO dto = portWrapper.SourceChangeSet;
						// The workspace id and the component come from the port wrapper, and the
						// repository, change set id, comment, author and date come from its source
						// change set. The remaining arguments are filled with null and
						// WrapperContext.NONE.
						ChangeSetWrapper csWrapper = new ChangeSetWrapper(
							dto.RepositoryUrl,
							portWrapper.Workspace.ItemId,
							portWrapper.ComponentWrapper.ComponentId,
							portWrapper.ComponentWrapper.ComponentName,
							dto.ChangeSetItemId,
							dto.ChangeSetComment,
							dto.AuthorContributorItemId,
							dto.AuthorContributorName,
							dto.LastChangeFormattedDate,
							null,
							com.ibm.team.foundation.core.wrappers.WrapperContext.NONE,
							null);
						changeSetWrappers.Add(csWrapper);
					}
				}
			}

			// The handler keeps the wrapper array and checks it again each time the menu item is
			// built or the command is evaluated.
			OpenChangeSummaryItemHandler handler = new OpenChangeSummaryItemHandler(selection.ParentView, m_csViewProvider, changeSetWrappers.ToArray());
			result.Add(handler.ContributedMenuItem);
		}
	}
}
