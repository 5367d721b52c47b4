/*
 * Contributes one explorer menu entry that accepts incoming baselines for a selected shared
 * top-level folder. GetContributions stores the Memoizer it receives, and CanShowAcceptBaselines
 * queries it, so GetContributions must run first. DoAcceptBaselines runs a blocking, cancelable
 * operation in a progress dialog that collects component ids and asks SyncCache for incoming
 * baseline information. When baselines come back, the completion callback hands them to a generic
 * accept handler on the dialog's dispatcher, with accept preferences built from the shell's source
 * control preferences.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.explorer.scm.workitems.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.filesystem.ui;
using System.Windows.Threading;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.foundation.core.explorer.preferences;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
	/// <summary>
	/// Retrieve information on what is selected and return contributions
	/// </summary>
    internal sealed class AcceptBaselinesMenuProvider
    {
		/// <summary>
		/// Replaced on every GetContributions call; while null, CanShowAcceptBaselines throws
		/// NullReferenceException.
		/// </summary>
		private Memoizer _m;
        public ICollection<ExplorerMenuItem> GetContributions( Memoizer m )  
        {
            _m = m;
            // The entry's enable and action callbacks are the two methods below.
            List<ExplorerMenuItem> contributions = new List<ExplorerMenuItem>
	            { 
                    new ExplorerMenuItem( ScmWinExplorerWorkItemResources.ACCEPT_BASELINES, 
					   MenuItemType.HandlesOwn, 
					   new ExplorerMenuItem.ShouldEnableHandler( CanShowAcceptBaselines ), 
					   new ExplorerMenuItem.DoActionHandler( DoAcceptBaselines ),
					   ScmWinExplorerWorkItemResources.ACCEPT_BASELINES_HELP,
					   45,
					   String.Empty )
                };
            return contributions;
        }

	    /// <summary>Determines whether or not to show accept baselines menu item</summary>
		/// <param name="items">a list of items (folders)</param>
		/// <returns>true if its to be shown, otherwise false</returns>
        internal bool CanShowAcceptBaselines(IList<FileItem> items)
        {
            // Checks run in order: prerequisites, exactly one selected item, a top-level item
            // present, then folder, shared, symlink and .jazz conditions. Selecting two folders
            // returns false at the count check.
            if (_m.PreRequisiteChecksFailed())
                    return false;

			// Check for a single selection
            if (items.Count != 1)
                return false;

			// If is the the dummy item, user must have been decorated
			if ( !_m.HasTopLevelItem() )
				return false;
				
			// Item must be a top level and shared folder.
			return _m.AllAreTopLevelFolders() && _m.AllAreShared() && _m.NoneAreSymlinks() && ! _m.HasDotJazzFolders();
        }
		/// <summary>Executes the accept Baseline action</summary>
		/// <param name="hwnd">parent window handle</param>
		/// <param name="items">a list of items (folders)</param>
        internal static void DoAcceptBaselines(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog( null, ScmWinExplorerWorkItemResources.ACCEPTING_CHANGES );
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>( monitorDialog );
            runner.IsBlocking = true; // UI should be disabled during accept operation
            runner.CanCancel = true;
			// Filled by the worker through an out parameter and read by the completion callback,
			// both capturing this local.
			BaselineSyncInformation[] incomingBaselineInfos = null;
			runner.Run( delegate( SCMDelegateInParms inparms, IProgressMonitor monitor ) 
			{ 
				try
				{
					// The 100 work units are split 20 to PreOp and 80 to the baseline lookup.
					monitor = ProgressMonitorUtil.BeginWork( monitor, ScmWinExplorerWorkItemResources.GETRESOURCEPROPS, 100 );
                    SCMDelegateOutParms outparms = ScmWinExplorerUtils.PreOp( inparms, new SubProgressMonitor( monitor, 20 ) );
                    List<string> componentItemIds = new List<string>( );
                    // Every item passed in contributes its component id, in selection order.
                    foreach ( FileItem item in items )
                    {
                        componentItemIds.Add( item.ComponentItemId );
                    }

                    SyncCache.Instance.GetIncomingBaselinesInformation( componentItemIds, out incomingBaselineInfos, new SubProgressMonitor( monitor, 80 ) );
                    return outparms;
				}
	            finally
	            {
					// Runs even when PreOp or the lookup throws, so the progress always ends.
					monitor.Done();
	            }
            }, 
			new SCMDelegateInParms( items, monitorDialog.Dispatcher ), 
			delegate( SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception ex)
            {
                // A cancelled run shows nothing.
                if ( isCancelled )
                    return;
                if ( ex != null )
                {
                    // The exception thrown in the worker is shown in an error dialog on the
                    // dialog's dispatcher.
                    ScmWinExplorerUtils.CreateAndShowErrorDialog( inparms.Dispatcher, ex );
                }
                else
                {
                    if ( ( inparms == null ) || ( outparms == null ) )
                        return;

					// A null or empty result ends silently, so nothing is accepted and no message
					// appears.
					if (incomingBaselineInfos == null)
						return;

					if (incomingBaselineInfos.Length == 0)
						return;

		             // The accept handler is created and run on the dispatcher carried in the in
		             // parms, which is the progress dialog's.
		             ScmWinExplorerUtils.RunNonBlockingUiDelegate( inparms.Dispatcher, new ThreadStart( delegate
		             {
						 AcceptScmPreferences acceptScmPrefs = GetAcceptScmPrefs();
						 GenericAcceptHandler gaccepthandler = new GenericAcceptHandler(null, outparms.Sandbox, null, null, incomingBaselineInfos, null, null, acceptScmPrefs);

						 gaccepthandler.ExecuteCommandExplicitly(null);
		             } ) );
                }
            });
        }
        private static AcceptScmPreferences GetAcceptScmPrefs()
        {
            RTCShellPreferencesManager pref = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences scmPrefs = pref.GetSourceControlPreferences();
            // CheckInBeforeAccept true maps to CheckInPendingChanges, false to PreserveChanges;
            // WarnForMoreDeliverOrAccept is passed through unchanged.
            return new AcceptScmPreferences(scmPrefs.WarnForMoreDeliverOrAccept, scmPrefs.CheckInBeforeAccept ? AcceptScmPreferences.PendingChangesOption.CheckInPendingChanges : AcceptScmPreferences.PendingChangesOption.PreserveChanges);
        }

	}
}
