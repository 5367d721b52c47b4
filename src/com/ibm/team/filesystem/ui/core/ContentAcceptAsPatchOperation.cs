/*
 * Accepts change sets as patches in two phases. RunWithProgress sends one accept-as-patch request
 * per gap, collects the pending patch ids every response returns, then merges all of them in a
 * single further request and stores the merged DTO in Result. RunComplete takes the run's outcome
 * and reacts on the UI side. It does nothing on cancel and shows an error dialog on an exception.
 * When the merge reports failed or unmatched hunks, it turns on the display of pending patches and
 * may prompt the user. Both methods use the parent control and the gap array given to the
 * constructor.
 */
namespace com.ibm.team.filesystem.ui.core
{
   using System.Drawing;
   using System.Diagnostics;
   using System.Collections.Generic;
   using System.Windows;
   using com.ibm.team.filesystem.client;
   using com.ibm.team.filesystem.client.rest.parameters;
   using com.ibm.team.filesystem.rest.client.changeset;
   using com.ibm.team.filesystem.rest.client.sync;
   using com.ibm.team.foundation.core.operationrunner;
   using com.ibm.team.foundation.ui.dialogs;
   using com.ibm.team.foundation.ui.dialogs.preferences;
   using com.ibm.team.foundation.ui.wpf;
   using com.ibm.team.RTC.NET.diagnostic;
   using com.ibm.team.scm.common.preferences;
   using com.ibm.team.foundation.ui;
   using com.ibm.team.filesystem.ui.resources;

   public class ContentAcceptAsPatchOperation
   {
      private readonly DependencyObject parentControl;
      private readonly GapChangeSetsDTO[] gaps;

      public MergePatchDTO Result { get; set; }

      public ContentAcceptAsPatchOperation(DependencyObject parentControl, GapChangeSetsDTO[] gaps)
      {
         this.parentControl = parentControl;
         this.gaps = gaps;
      }

      /// <summary>
      /// Per-gap calls must all finish before the merge, because the merge request needs every
      /// pending patch id; a failure in any call skips the merge and propagates after the monitor
      /// is closed.
      /// </summary>
      public MergePatchDTO RunWithProgress(AcceptAsPatchContext context, IProgressMonitor monitor)
      {
         RTCTrace.Msg(TraceLevel.Info, "Executing ContentAcceptAsPatchOperation.RunWithProgress()...");
         // The work total is 2 * gaps.Length: each gap's accept takes 1 unit and the merge takes
         // gaps.Length, so 3 gaps give 6 units, split 3 and 3.
         monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.AcceptingChangesAsPatches_Progress, 2 * gaps.Length);
         // The same copy-file area is passed to every AcceptAsPatch call and to MergePatches.
         string cpArea = SyncCache.Instance.GetCopyFileArea();
         FilesystemClient client = FilesystemClient.DefaultInstance;

         List<AcceptAsPatchDTO> acceptAsPatches = new List<AcceptAsPatchDTO>();
         try
         {
            foreach (GapChangeSetsDTO gap in gaps)
            {
               ParmsAcceptAsPatch parms = new ParmsAcceptAsPatch();
               parms.repositoryUrl = gap.RepositoryURL;
               parms.changeSetItemIds = gap.ChangeSetItemIds;
               // Each per-gap request neither reverses nor merges; combining the resulting patches
               // is left to the MergePatches call below.
               parms.reverse = false;
               parms.merge = false;
               // With a null context, parms.context stays unset and the request carries no
               // context.
               if (context != null)
               {
                  parms.context = new ParmsContext();
                  // The context's repository URL comes from each gap, so one context item id is
                  // paired with every gap's repository.
                  parms.context.repositoryUrl = gap.RepositoryURL;
                  parms.context.itemId = context.ContextItemId;
                  // A null ContextType, or a value outside the three cases below, leaves
                  // context.type unset.
                  if (context.ContextType != null)
                  {
                     switch (context.ContextType)
                     {
                        case AcceptAsPatchContextEnum.Workspace:
                           parms.context.type = "workspace";
                           break;
                        case AcceptAsPatchContextEnum.Baseline:
                           parms.context.type = "baseline";
                           break;
                        case AcceptAsPatchContextEnum.BaselineSet:
                           parms.context.type = "baselineset";
                           break;
                     }
                  }
               }

               // Cancellation is checked before each server call; patches already accepted for
               // earlier gaps are not undone here.
               ProgressMonitorUtil.CheckCancel(monitor);
               acceptAsPatches.Add(client.AcceptAsPatch(cpArea, parms, new SubProgressMonitor(monitor, 1)));
            }

            // Pending ids are flattened in gap order, and within a gap in the order the response
            // lists them.
            List<string> pendingPatchIds = new List<string>();
            foreach(AcceptAsPatchDTO acceptAsPatch in acceptAsPatches)
            {
               pendingPatchIds.AddRange(acceptAsPatch.PendingPatchIds);
            }

            ParmsMergePatch mergeParms = new ParmsMergePatch();
            mergeParms.pendingPatchIds = pendingPatchIds.ToArray();
            Result = client.MergePatches(cpArea, mergeParms, new SubProgressMonitor(monitor, gaps.Length));

            return Result;
         }
         finally
         {
            monitor.Done();
         }
      }

      /// <summary>
      /// Meant to receive the outcome of RunWithProgress: cancel wins over everything, then an
      /// exception, and only then is the result read.
      /// </summary>
      public void RunComplete(AcceptAsPatchContext context, MergePatchDTO result, bool isCanceled, System.Exception exception)
      {
         if (isCanceled)
         {
            return;
         }

         if (exception != null)
         {
            ExceptionHandler.HandleException(parentControl, FilesystemUILibraryResources.ApplyingPatch, FilesystemUILibraryResources.ProblemApplyingPatch, exception);
            return;
         }

         // The prompt path is taken when any hunk failed or no hunk matched; a clean merge shows
         // nothing further.
         if ((result.SomeHunksFailed == true)
            || (result.SomeHunksMatched == false))
         {
            // The preference is set before the sync view event is raised so listeners handling the
            // event see pending patches enabled.
            ScmPreferences.Instance.ShowPendingPatchedInPC = true;
            SyncCache.Instance.RaiseSyncViewEvent();
            // The checkbox is bound to the preference store name, letting the user turn this
            // prompt off for later runs.
            if(ScmPreferences.Instance.PromptWhenNewPatchAddedInPC)
            {
               DoNotAskAgainCheckbox checkbox = new DoNotAskAgainCheckbox(ScmPreferences.Instance.GetNewPatchAddedIntoPCPrefsStoreName, FilesystemUILibraryResources.ContentAcceptAsPatchOperation_patch_added_dont_prompt);
               BasicMessageDialog basicMsg = new BasicMessageDialog(this.parentControl, FilesystemUILibraryResources.PatchAddedToPendingChanges, FilesystemUILibraryResources.PatchAddedToPendingChangesMessage, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
               basicMsg.SetDialogContent(checkbox.CreateDialogContent());
               WPFUtil.ShowModalDialog(basicMsg);
            }
         }
      }
   }
}
