/*
 * Adds the action that checks new files into a new change set and delivers them. The visibility
 * check reads the Memoizer stored by GetContributions and is virtual, so
 * PushNewFolderMenuContribution can supply its own rules while reusing DoAddNewChangesToTeam. That
 * method runs a blocking, cancellable operation. Its background step resolves the selection and,
 * when both a sandbox and a share directory are known, fetches resource properties. The completion
 * step prompts for a comment, optionally offers work items from the share's repository, and then
 * queues CheckInToNewChangesetAndDeliver.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
   internal class PushNewFilesMenuContribution
   {
      /// <summary>
      /// Assigned in GetContributions and read only by this class's CanShowAddNewChangesToTeam.
      /// </summary>
      private Memoizer _m;      

      public virtual ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
      {
         _m = m;
         // CHECK-IN TO NEW
         var createWorkItemMenuItems =
            new List<ExplorerMenuItem>
            {
               {
                  new ExplorerMenuItem(
                     ScmWinExplorerWorkItemResources.AddChangesToTeam, 
                     MenuItemType.ACTION,
                     CanShowAddNewChangesToTeam,
                     DoAddNewChangesToTeam,
                     ScmWinExplorerWorkItemResources.AddChangesToTeamHelp,
                     43,
                     ExplorerImageCollection.GetImagePath("deliver-menu.ico"))
               }
            };

         return createWorkItemMenuItems;
      }

      /// <summary>
      /// The items argument is ignored. The not-connected rule is checked first and hides the item.
      /// Otherwise the item shows only when the selection is all files, shared under one share
      /// root, new, with no new ancestor and nothing outgoing, and the sandbox has deliver targets.
      /// </summary>
      protected virtual bool CanShowAddNewChangesToTeam(IList<FileItem> items)
      {
         if (_m.PreRequisiteChecksFailed())
            return false;

         if(_m.AllAreShared() && _m.AllHaveSameShareRoot() && (!_m.AllAreConnected()))
            return false;
         if (_m.AllAreFiles() && _m.AllAreShared() &&
             _m.AllHaveSameShareRoot() && _m.AllAreNew() && _m.NoneHaveNewAncestor() &&
             _m.NoneAreOutgoing() && _m.SandboxHasDeliverTargets())
            return true;

         return false;
      }

      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      protected void DoAddNewChangesToTeam(nint hwnd, IList<FileItem> items)
      {
         // Written by the background delegate and read by the completion delegate. It stays null
         // when the sandbox or share directory is empty, and a null value skips the work item
         // step.
         ResourcePropertiesDTO resourceProps = null;

         var progressMonitorDialog =
            new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.AddChangesToTeam);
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
                                                                           new SubProgressMonitor(monitor, 80));
                  // PreOp takes 80 units and the properties lookup the remaining 20. The lookup
                  // runs only when both Sandbox and Sharedir are non-empty.
                  if (!string.IsNullOrEmpty(outparms.Sandbox) && !string.IsNullOrEmpty(outparms.Sharedir))
                  {
                     resourceProps = FilesystemUtil.DoGetResourceProperties(
                        new FilesystemUtil.GetResourcePropertiesArgs(outparms.Sandbox, outparms.Sharedir),
                        new SubProgressMonitor(monitor, 20));
                  }
                  return outparms;
               }
               finally
               {
                  monitor.Done();
               }
            },
            new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher),
            delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool cancelled, Exception exception)
            {
               if (cancelled)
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
               DeliverScmPreferences deliverScmOptions;
               DeliverWorkItemPreferences deliverWorkItemOptions;
               // Uses the new-changes variant, whose leading DeliverScmPreferences argument is
               // false.
               PushCheckedInChangesMenuContribution.GetDeliverScmPrefsForNewChanges(out deliverScmOptions,
                                                                                    out deliverWorkItemOptions);
               bool cancelDeliver = false;
               string newComment = null;
               WorkItemSummary[] workItemSummaryArray = null;
               ScmWinExplorerUtils.RunBlockingUiDelegate(inparms.Dispatcher, new ThreadStart(delegate
               {
                  bool skipComment = false;
                  // The prompt starts empty. Unlike the checked-in deliver, no existing change set
                  // comment is looked up here.
                  bool accepted = FilesystemUtil.GetChangeSetComment(null, string.Empty, out newComment,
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
               // Work items are offered only when the share carries a non-empty repository ID.
               // Otherwise workItemSummaryArray stays null and is passed on as null.
               if (resourceProps != null && resourceProps.Share != null &&
                   !string.IsNullOrEmpty(resourceProps.Share.RepositoryId))
               {
                  ScmWinExplorerUtils.RunBlockingUiDelegate(inparms.Dispatcher, new ThreadStart(delegate
                  {
                     var teamRepository = TeamPlatform.GetTeamRepositoryClient()
                        .GetTeamRepositoryById(resourceProps.Share.RepositoryId);
                     // The chooser writes its cancel result into cancelDeliver, so cancelling it
                     // stops the deliver in the same way as cancelling the comment prompt.
                     workItemSummaryArray = ScmWorkItemUtil.GetNewWorkItemsForAssociation(null,
                                                                                          teamRepository,
                                                                                          deliverWorkItemOptions,
                                                                                          out cancelDeliver);
                  }));
               }
               if (cancelDeliver)
               {
                  return;
               }
               // Check-in and deliver are queued together, using the sandbox and share directory
               // from the pre-op result.
               ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, new ThreadStart(delegate
               {
                  CheckInDeliverUtility.CheckInToNewChangesetAndDeliver(outparms.Sandbox,
                                                                        outparms.Sharedir,
                                                                        inparms.Paths,
                                                                        newComment,
                                                                        workItemSummaryArray,
                                                                        deliverScmOptions,
                                                                        deliverWorkItemOptions);
               }));
            });
      }
   }
}
