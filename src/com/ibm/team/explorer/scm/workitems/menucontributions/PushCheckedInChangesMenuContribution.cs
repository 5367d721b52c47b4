/*
 * Adds a deliver action for checked-in changes to the explorer menu and performs the deliver.
 * CanShowPushChanges reads the Memoizer stored by GetContributions. DoPushChanges runs a blocking,
 * cancellable operation. Its background step resolves the selection with PreOp and, for a single
 * item, reads that item's current change set comment. The completion step prompts for a comment
 * prefilled with that text, reads deliver preferences and queues DeliverWithProgress on the
 * dialog's dispatcher. PushNewFilesMenuContribution also calls the static preference helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
   internal sealed class PushCheckedInChangesMenuContribution
   {
      /// <summary>
      /// Assigned by GetContributions and read by CanShowPushChanges, so it must be set before the
      /// menu queries visibility.
      /// </summary>
      [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate"), SuppressMessage(
                                                            "Microsoft.Maintainability",
                                                            "CA1501:AvoidExcessiveInheritance"
                                                            ), SuppressMessage(
                                                                  "Microsoft.Maintainability",
                                                                  "CA1506:AvoidExcessiveClassCoupling"
                                                               ),
       SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"),
       SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"),
       SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      private Memoizer _m;
      
      public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
      {
         _m = m;
         var pushChanges = new List<ExplorerMenuItem>
                           {
                              {
                                 new ExplorerMenuItem(
                                    ScmWinExplorerWorkItemResources.DELIVER,
                                    MenuItemType.ACTION,
                                    CanShowPushChanges,
                                    DoPushChanges,
                                    ScmWinExplorerWorkItemResources.PushChangesToTeamHelp,
                                    45,
                                    (ExplorerImageCollection.GetImagePath("deliver-menu.ico")))
                                 }
                           };
         return pushChanges;
      }

      /// <summary>
      /// The rules are checked in order and the first match decides. Failed prerequisites hide the
      /// item. A selection shared under one share root but not fully connected is hidden, even if a
      /// later rule would match. An all-ignored, all-outgoing, clean selection is shown without
      /// checking deliver targets. Otherwise a shared, single-root, outgoing, clean selection is
      /// shown only when the sandbox has deliver targets.
      /// </summary>
      private bool CanShowPushChanges(IList<FileItem> items)
      {
         if (_m.PreRequisiteChecksFailed())
            return false;
         if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && (!_m.AllAreConnected()))
            return false;
         if (_m.AllResourcesIgnored() && _m.AllAreOutgoing() && _m.NoneAreDirty())
            return true;
         if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreOutgoing() && _m.NoneAreDirty() &&
             _m.SandboxHasDeliverTargets())
            return true;

         return false;
      }

      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"),
       SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter"), SuppressMessage(
                                                              "Microsoft.Maintainability",
                                                              "CA1506:AvoidExcessiveClassCoupling"
                                                              ),
       SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
      private static void DoPushChanges(nint hwnd, IList<FileItem> items)
      {
         // Captured by both delegates: the background step writes it and the completion step reads
         // it later. It stays null unless exactly one non-null item is selected.
         string oldComment = null;
         var progressMonitorDialog =
            new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(null,
                                                                         ScmWinExplorerWorkItemResources.DELIVER);
         var nativeWindowHandle = hwnd;
         // A zero handle means there is no owner window, so the dialog is parented only when a
         // real handle is given.
         if (!IntPtr.Zero.Equals(nativeWindowHandle))
         {
            WPFUtil.ParentToWin32Window(nativeWindowHandle, progressMonitorDialog);
         }
         var runner =
            new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(
               progressMonitorDialog) { IsBlocking = true, CanCancel = true };

         runner.Run(
            delegate(SCMDelegateInParms inparms, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
            {
               try
               {
                  monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                          ScmWinExplorerWorkItemResources.GETRESOURCEPROPS,
                                                          10);
                  SCMDelegateOutParms outparms = ScmWinExplorerUtils.PreOp(inparms,
                                                                           new SubProgressMonitor(monitor, 40));
                  // Only a single non-null item has its existing comment read, because the prompt
                  // can prefill just one comment; with several items the prompt starts empty. The
                  // commentFlag output is not used afterwards.
                  if (items.Count == 1 && items[0] != null)
                  {
                     bool commentFlag;
                     oldComment = FilesystemUtil.GetCommentFromChangeset(outparms.Sandbox,
                                                                         new List<string> { items[0].Path },
                                                                         out commentFlag,
                                                                         new SubProgressMonitor(monitor, 50));
                  }
                  return outparms;
               }
               finally
               {
                  monitor.Done();
               }
            },
            new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher),
            delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool canceled, Exception exception)
            {
               if (canceled)
               {
                  return;
               }
               if (exception != null)
               {
                  ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, exception);
                  return;
               }
               if (inparms == null || outparms == null)
               {
                  return;
               }
               string newComment = null;
               bool cancelDeliver = false;
               // The prompt goes through the blocking helper, and newComment and cancelDeliver are
               // read right after the call. The code relies on both having been set by the time
               // the call returns.
               ScmWinExplorerUtils.RunBlockingUiDelegate(inparms.Dispatcher, new ThreadStart(delegate
               {
                  bool skipComment = false;
                  // A null or empty old comment is passed as string.Empty. The deliver is
                  // cancelled only when the dialog was neither accepted nor skipped; after a skip,
                  // the deliver goes on with whatever newComment holds.
                  bool accepted = FilesystemUtil.GetChangeSetComment(null,
                                                                     !string.IsNullOrEmpty(oldComment) ? oldComment : string.Empty,
                                                                     out newComment,
                                                                     out skipComment);
                  if (!accepted && !skipComment)
                  {
                     cancelDeliver = true;
                  }
               }));
               if (cancelDeliver)
               {
                  return;
               }
               DeliverScmPreferences deliverScmOptions;
               DeliverWorkItemPreferences deliverWorkItemOptions;
               // Uses the checked-in variant of the preferences. Its leading DeliverScmPreferences
               // argument is true; GetDeliverScmPrefsForNewChanges passes false.
               GetDeliverScmPrefsForCheckedInChanges(out deliverScmOptions, out deliverWorkItemOptions);
               // The deliver is queued non-blocking with the selected paths, the new comment and
               // both preference objects. This is the last step of the delegate.
               ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, new ThreadStart(delegate
               {
                  DeliverAndAssociateWorkItem.DeliverWithProgress(outparms.Sandbox,
                                                                  inparms.Paths,
                                                                  newComment,
                                                                  deliverScmOptions,
                                                                  deliverWorkItemOptions);
               }));
            });
      }

      /// <summary>
      /// Both preference helpers build their objects the same way: NEW_CHECKIN as the
      /// pending-changes option, and the work item preference taken from the general PromptWorkItem
      /// setting. They differ only in the leading boolean, which is true here.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      internal static void GetDeliverScmPrefsForCheckedInChanges(
         out DeliverScmPreferences deliverScmOptions,
         out DeliverWorkItemPreferences deliverWorkItemOptions)
      {
         GeneralPreferences prefs = RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences();
         deliverScmOptions = new DeliverScmPreferences(true,
                                                       DeliverScmPreferences.PendingChangesOption.NEW_CHECKIN);
         deliverWorkItemOptions = new DeliverWorkItemPreferences(prefs.PromptWorkItem);
      }

      /// <summary>
      /// Called by PushNewFilesMenuContribution before it checks in and delivers new files.
      /// </summary>
      internal static void GetDeliverScmPrefsForNewChanges(
          out DeliverScmPreferences deliverScmOptions,
          out DeliverWorkItemPreferences deliverWorkItemOptions)
      {
         GeneralPreferences prefs = RTCShellPreferencesManager.DefaultInstance.GetGeneralPreferences();
         deliverScmOptions = new DeliverScmPreferences(false,
                                                       DeliverScmPreferences.PendingChangesOption.NEW_CHECKIN);
         deliverWorkItemOptions = new DeliverWorkItemPreferences(prefs.PromptWorkItem);
      }
   }
}
