/*
 * Builds a Show submenu for a single selected component wrapper and fills it from other
 * contributions: baseline history, component history, operation history, the component file
 * browser and the graphical baseline view. Each child is added only when its contribution produces
 * an item, in that order, and the submenu itself is added to the result even if no child was
 * produced.
 */
using com.ibm.team.scm.ui.menucontributions;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.menucontributions
{
	public class ShowOnComponentMenuContribution : MenuContribution
	{
		/// <summary>
		/// Shared with every child contribution built below.
		/// </summary>
		private readonly JazzSccProvider sccProvider;
		public ShowOnComponentMenuContribution(JazzSccProvider showViewProvider)
		{
			sccProvider = showViewProvider;		
		}
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			// Nothing is shown for a null selection or any count other than one element.
			if ((selection == null) || (selection.SelectedElements.Length != 1))
			{
				return;
			}
			// Any element that is not a ComponentWrapper yields null from the as cast and ends the
			// method.
			ComponentWrapper wrapper = selection.SelectedElements[0] as ComponentWrapper;
			if (wrapper == null)
			{
				return;
			}
			ContributedMenuItem showMenuItem = new ContributedMenuItem
			{
				Header = ScmUIResources.ShowRepositoryWorkspaceMenu,
				MenuGroup = MenuGroup.VIEWS,
				Relevance = GroupRelevance.VIEWS,
				IsEnabled = true
			};
			
			//Baseline
			com.ibm.team.scm.ui.historyview.menucontributions.BaselineHistoryMenuContribution baselineItem = new com.ibm.team.scm.ui.historyview.menucontributions.BaselineHistoryMenuContribution(this.sccProvider);
			// These contributions receive the selected element itself rather than the whole
			// selection.
			ContributedMenuItem baselineMenuItem = baselineItem.CreateMenuItem(selection.SelectedElements[0]);
			if (baselineMenuItem != null)
			{
				showMenuItem.Items.Add(baselineMenuItem);
			}

			//Component history menu
			com.ibm.team.scm.ui.historyview.menucontributions.ComponentHistoryMenuContribution componenthistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.ComponentHistoryMenuContribution(this.sccProvider);
			ContributedMenuItem componenthistoryMenuItem = componenthistoryItem.CreateMenuItem(selection.SelectedElements[0]);
			if (componenthistoryMenuItem != null)
			{
				showMenuItem.Items.Add(componenthistoryMenuItem);
			}

			//Operation History
			com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution opersationHistoryItem = new com.ibm.team.scm.ui.historyview.menucontributions.OperationHistoryMenuContribution(this.sccProvider);
			ContributedMenuItem operationHistoryMenuItem = opersationHistoryItem.CreateMenuItem(selection.SelectedElements[0]);
			if (operationHistoryMenuItem != null)
			{
				showMenuItem.Items.Add(operationHistoryMenuItem);
			}

			// FileSystem tethered FileBrowser
			com.ibm.team.scm.ui.filebrowser.menucontributions.ComponentShowFilesMenuContribution workspaceShowFilesMenuContribution = new com.ibm.team.scm.ui.filebrowser.menucontributions.ComponentShowFilesMenuContribution(this.sccProvider);
			ContributedMenuItem componentFileSystemBrowserScmMenuItem = workspaceShowFilesMenuContribution.CreateMenuItem(selection.SelectedElements[0]);
		
			if (componentFileSystemBrowserScmMenuItem != null)
			{
				showMenuItem.Items.Add(componentFileSystemBrowserScmMenuItem);
			}
			//Graphical Baseline.
			GraphicalBaselineMenuContribution baselineContribution = new GraphicalBaselineMenuContribution();
			List<ContributedMenuItem> contributedMenuItemList = new List<ContributedMenuItem>();
			// GraphicalBaselineMenuContribution fills a list like a top-level contributor, so a
			// scratch list collects its output and only its first item is nested here; any further
			// items are dropped.
			baselineContribution.CreateMenuItems(selection, contributedMenuItemList);
			if (contributedMenuItemList.Count > 0)
			{
				showMenuItem.Items.Add(contributedMenuItemList[0]);
			}		
			// Added even when none of the five children was produced.
			result.Add(showMenuItem);
		}
	}
}
