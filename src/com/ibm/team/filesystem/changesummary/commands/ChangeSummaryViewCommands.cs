/*
 * Declares four static WPF routed UI commands that other classes bind to: showing the change
 * summary, expanding or collapsing children, opening an item in a compare editor, and comparing
 * items with each other. Each command gets its display text and name from its constructor
 * arguments and names this class as its owner type.
 */
using System.Windows.Input;

using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.commands
{
	public class ChangeSummaryViewCommands
	{
		#region Commands
		public static RoutedUICommand Cmd_ShowChangeSummary = new RoutedUICommand("Show Change Summary", "ChangeSummary", typeof(ChangeSummaryViewCommands));
		public static RoutedUICommand Cmd_ExpandCollapseChildren = new RoutedUICommand("ChangeSets", "Expand Collapse Children", typeof(ChangeSummaryViewCommands));
		public static RoutedUICommand OpenInCompareEditorCommand = new RoutedUICommand(ChangeSummaryViewResources.OpenInCompareEditor_Title, "OpenInCompareEditor", typeof(ChangeSummaryViewCommands));
		public static RoutedUICommand CompareWithEachOtherCommand = new RoutedUICommand(ChangeSummaryViewResources.CompareWithEachOther_Title, "CompareWithEachOther", typeof(ChangeSummaryViewCommands));
		#endregion
	}
}
