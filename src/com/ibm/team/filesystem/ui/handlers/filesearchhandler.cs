/*
 * Searches the file nodes of the control's current view for the text the user typed and passes the
 * matches to the control to display. Running it stops silently when the search text or the view is
 * empty. When nothing matches, it shows an info message but still calls ShowSearchResult, passing
 * the empty or null list.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using System.Collections.Generic;



namespace com.ibm.team.filesystem.ui.handlers
{
	/// <summary>
	/// FilesSearchHandler search files in the table with input keyword, and show search result in a new tab
	/// </summary>
	public class FileSearchHandler : CommandHandler
	{
		private readonly AbstractPendingChangesControl control;

		public FileSearchHandler (AbstractPendingChangesControl parentControl)
		: base (parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SearchFilesCommand)
		{
			control = parentControl;
		}

		public override string ActionTitle
		{
			get { return FilesystemUILibraryResources.SearchFiles_Title; }
		}

		protected override string ErrorMessage
		{
			get { return FilesystemUILibraryResources.SearchFiles_FailedMessage; }
		}

		protected override void PerformExecute (object sender, ExecutedRoutedEventArgs ea)
		{
			string searchText = control.GetSearchText ();
			if (string.IsNullOrEmpty(searchText)) {
				return;
			}
			
			PCTreeItem matchedViewData = control.ViewDataContext;
			if (matchedViewData == null || matchedViewData.Count == 0) {
				return;
			}
			List<PCTreeItem> searchResultNodes = TreeItemsUtil.GetMatchingFileNodes(control, searchText, matchedViewData);
			if (searchResultNodes == null || searchResultNodes.Count == 0) {
				MessageDialog.Info (control, ActionTitle, string.Format (FilesystemUILibraryResources.SearchFiles_NoResultFoundOf, searchText));
			}
			control.ShowSearchResult (searchText, searchResultNodes);
		}

		/// <see cref="CommandHandler.EvaluateCanExecute"/>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			// Enabling depends only on the view having nodes and not on the search text, so the
			// command can run and then return without doing anything.
			PCTreeItem matchedViewData = control.ViewDataContext;
			if (matchedViewData == null || matchedViewData.Count == 0) {
				return false;
			}
			return true; 
		}
	}	
}
