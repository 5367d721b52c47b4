/*
 * Adds a delete action for top-level shared folders to the explorer context menu and carries it
 * out. GetContributions stores the Memoizer that CanShowDeleteInRepositoryHandler queries, so it
 * has to be called before the menu asks whether to show the item. Choosing the action calls
 * DoDeleteInRepositoryHandler, which starts a blocking, cancellable OperationRunner. _runPreOp
 * resolves the selection in the background through ScmWinExplorerUtils.PreOp. _runDeleteAndDeliver
 * then turns each selected path into a sandbox-relative path and hands both path lists to
 * DeleteAndDeliverTopLevelShares on the dialog's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
   internal class DeleteInRepositoryMenuContribution
   {

      /// <summary>
      /// Set only by GetContributions and replaced on each call. CanShowDeleteInRepositoryHandler
      /// dereferences it, so calling that check before GetContributions throws a
      /// NullReferenceException.
      /// </summary>
      private Memoizer _m; 
      /// <summary>
      /// Background step of the runner. It opens a progress task of 10 units, passes a sub-monitor
      /// to PreOp and returns PreOp's result unchanged; that result is the out-parameters object
      /// that _runDeleteAndDeliver later receives.
      /// </summary>
      private static OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunWithProgress _runPreOp = delegate(SCMDelegateInParms inparms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
                                                                                                      {
                                                                                                         try
                                                                                                         {
                                                                                                            monitor = ProgressMonitorUtil.BeginWork(
                                                                                                               monitor,
                                                                                                               ScmWinExplorerWorkItemResources.GETRESOURCEPROPS,
                                                                                                               10);
                                                                                                            return
                                                                                                               ScmWinExplorerUtils
                                                                                                                  .PreOp(
                                                                                                                     inparms,
                                                                                                                     new SubProgressMonitor
                                                                                                                        (
                                                                                                                        monitor,
                                                                                                                        100));
                                                                                                         }
                                                                                                         finally
                                                                                                         {
                                                                                                            // Sits in finally so the progress task is closed
                                                                                                            // even when PreOp throws. The exception itself is
                                                                                                            // not caught here and still leaves the delegate.
                                                                                                            monitor.Done();
                                                                                                         }
                                                                                                      };
                  /// <summary>
                  /// Completion step that receives the in-parameters, the pre-op result, the cancel
                  /// flag and any exception. The early returns are checked in order: cancellation
                  /// wins over an error, an error is shown in a dialog on the in-parameters'
                  /// dispatcher, and a null result ends silently. Only when none of these apply is
                  /// the delete queued.
                  /// </summary>
                  private static OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted _runDeleteAndDeliver = delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                                                        {
                                                           if (isCancelled)
                                                           {
                                                              return;
                                                           }
                                                           if (e != null)
                                                           {
                                                              ScmWinExplorerUtils.
                                                                 CreateAndShowErrorDialog(
                                                                    inparms.
                                                                       Dispatcher,
                                                                    e);
                                                              return;
                                                           }
                                                           if (outparms == null)
                                                           {
                                                              return;
                                                           }
                                                           // Goes through the non-blocking helper, not the
                                                           // blocking one used for prompts elsewhere. Nothing
                                                           // after this call depends on the delete having
                                                           // finished.
                                                           ScmWinExplorerUtils.
                                                              RunNonBlockingUiDelegate(
                                                                 inparms.Dispatcher,
                                                                 new ThreadStart(delegate
                                                                 {
                                                                    // Filled in the same order as inparms.Paths, so
                                                                    // entry i here is the relative form of path i.
                                                                    // DeleteAndDeliverTopLevelShares receives both lists
                                                                    // side by side; an empty selection gives two empty
                                                                    // lists.
                                                                    var topLevelFolderList =
                                                                       new List
                                                                          <string>();
                                                                    // convert FileItem path to root relative
                                                                    foreach (
                                                                       String absolutePath
                                                                          in
                                                                          inparms.
                                                                             Paths)
                                                                    {
                                                                       var resolvedAbsoluteFilePath
                                                                          =
                                                                          ResilientPath.
                                                                             GetResilientPath
                                                                             (absolutePath);
                                                                       // Every path is made relative to the single sandbox
                                                                       // from the pre-op result, not to any per-item root,
                                                                       // so all entries share one base.
                                                                       String
                                                                          topLevelFolderPath
                                                                             =
                                                                             ResilientPath
                                                                                .
                                                                                GetRelativePath
                                                                                (
                                                                                   resolvedAbsoluteFilePath,
                                                                                   outparms
                                                                                      .
                                                                                      Sandbox);
                                                                       topLevelFolderList
                                                                          .
                                                                          Add(
                                                                             topLevelFolderPath);
                                                                    }
                                                                    // Receives the sandbox, the original absolute paths
                                                                    // and the relative list built above.
                                                                    com.ibm.team.scm.workitem.util.DeleteAndDeliverUtility.
                                                                             DeleteAndDeliverTopLevelShares
                                                                       (
                                                                       outparms.
                                                                          Sandbox,
                                                                       inparms.
                                                                          Paths,
                                                                       topLevelFolderList);
                                                                 }));
                                                        };

      /// <summary>
      /// Static entry point registered as the menu action. It does not use hwnd, unlike
      /// PushCheckedInChangesMenuContribution.DoPushChanges, which parents its progress dialog to
      /// that handle.
      /// </summary>
      internal static void DoDeleteInRepositoryHandler(nint hwnd, IList<FileItem> items)
      {
         var progressMonitorDialog =
            new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(null,
                                                                         ScmWinExplorerWorkItemResources.DELETE);
         // When the runner reports cancellation, _runDeleteAndDeliver returns before any delete is
         // attempted.
         var runner =
            new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(
               progressMonitorDialog) { IsBlocking = true, CanCancel = true };

         // The selected items and the dialog's dispatcher travel together in SCMDelegateInParms.
         // The completion step takes the dispatcher from there, for both the error dialog and the
         // queued delete.
         runner.Run(_runPreOp, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), _runDeleteAndDeliver);
      }

      /// <summary>
      /// Builds a new one-item list on every call, wired to CanShowDeleteInRepositoryHandler and
      /// DoDeleteInRepositoryHandler. It also stores m for the visibility check.
      /// </summary>
      public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
      {
         _m = m;
         var menuItemCollection = new List<ExplorerMenuItem>
                                  {
                                      {
                                          new ExplorerMenuItem(
                                          ScmWinExplorerWorkItemResources.DELETE,
                                          MenuItemType.ACTION,
                                          CanShowDeleteInRepositoryHandler,
                                          DoDeleteInRepositoryHandler,
                                          ScmWinExplorerWorkItemResources.DELETE_HELP, 
                                          65,
                                          string.Empty)
                                       }
                                    };
         return menuItemCollection;
      }

      /// <summary>
      /// The items argument is ignored; every answer comes from the Memoizer captured by
      /// GetContributions. The item shows only when prerequisite checks pass, a top-level item
      /// exists, AllAreShared and AllAreTopLevelFoldersAndNotLoadedAs both hold, and
      /// HasDotJazzFolders is false.
      /// </summary>
      internal bool CanShowDeleteInRepositoryHandler(IList<FileItem> items)
      {
         if (_m.PreRequisiteChecksFailed())
            return false;        
         if (!_m.HasTopLevelItem())
            return false;
         if (_m.AllAreShared() && _m.AllAreTopLevelFoldersAndNotLoadedAs() && !_m.HasDotJazzFolders())
            return true;

         return false;
      }
   }
}
