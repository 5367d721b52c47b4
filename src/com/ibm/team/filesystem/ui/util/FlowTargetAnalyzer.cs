/*
 * Works out which deliver targets the selected outgoing change sets go to and gathers process data
 * for each. Change sets are grouped by target repository and workspace, skipping targets whose
 * repository is not logged in. A blocking OperationRunner then inspects each group. It loads
 * workspace details, and for streams it resolves the owning project area, directly or through a
 * team area, and fetches the deliver precondition report XML. The results are written into the
 * same FlowTargetData objects the caller receives. Targets whose process read failed get a
 * connection check once the run finishes.
 */
namespace com.ibm.team.filesystem.ui.util
{
   using System.Diagnostics;
   using System.Collections.Generic;
   using com.ibm.team.filesystem.client;
   using com.ibm.team.filesystem.rest.client.sync;
   using com.ibm.team.filesystem.rest.client.core;
   using com.ibm.team.filesystem.ui.resources;
   using com.ibm.team.foundation.core.operationrunner;
   using com.ibm.team.foundation.ui.client;
   using com.ibm.team.process.ui.authentication;
   using com.ibm.team.process.client;
   using com.ibm.team.process.client.internalimpl;
   using com.ibm.team.process.common;
   using com.ibm.team.RTC.NET.diagnostic;
   using com.ibm.team.repository.common;
   using com.ibm.team.repository.client;
   using com.ibm.team.repository.client.internalimpl;
   using System;
   using System.Windows.Threading;

   public class FlowTargetAnalyzer
   {
      /// <summary>
      /// Sent as the operationId query parameter of every precondition report URL.
      /// </summary>
      private const string OPERATION_ID = "com.ibm.team.scm.client.deliver";

      /// <summary>
      /// Returns null when there are no outgoing change sets or no logged-in targets. Otherwise it
      /// returns the grouped targets, whose fields the runner's execute step fills in.
      /// </summary>
      public static List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems)
      {
         List<PCTreeItem> changesets = TreeItemsUtil.GetOutgoingChangeSets(treeitems);
         if (changesets == null || changesets.Count == 0)
         {
            return null;
         }
         List<FlowTargetData> targets = FlowTargetAnalyzer.GetFlowTargets(changesets);
         if (targets == null || targets.Count == 0)
         {
            return null;
         }

         OperationRunner<List<FlowTargetData>, object> analyzeFlowTargets = new OperationRunner<List<FlowTargetData>, object>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, FilesystemUILibraryResources.AnalysingFlowTargets))
                  {
                     IsBlocking = true
                  };
         analyzeFlowTargets.Run(ExecuteAnalyseFlowTargets, targets, FinishAnalyseFlowTargets);
         return targets;
      }

      /// <summary>
      /// Targets with no known repository or no workspace details are left as they were. Non-stream
      /// workspaces get IsStream false and no process lookup.
      /// </summary>
      private static object ExecuteAnalyseFlowTargets(List<FlowTargetData> argument, IProgressMonitor monitor)
      {
         // The budget is 25 units per target, and each target's sub-monitors and Worked call
         // report against it.
         monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.AnalysingFlowTargets, 25 * argument.Count);
         try
         {
            foreach (FlowTargetData flowTarget in argument)
            {
               ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(flowTarget.RepositoryID);
               if (repository == null)
               {
                  continue;
               }

               WorkspaceDetailsDTO workspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, flowTarget.TargetWorkspaceID, false, false, new SubProgressMonitor(monitor, 25));
               if (workspace == null)
               {
                  continue;
               }
               if (!workspace.Stream)
               {
                  flowTarget.IsStream = false;
                  continue;
               }

               string paUUID, paName, teamAreaId;
               GetOwningProjectArea(repository, workspace, out paUUID, out paName, out teamAreaId, new SubProgressMonitor(monitor, 25));
               flowTarget.ProjectAreaId = paUUID;
               flowTarget.ProjectAreaName = paName;
               // ProcessError is cleared before the read, so only a failed read in this run leaves
               // it set.
               flowTarget.ProcessError = false;
               flowTarget.IsStream = true;
               try
               {
                  // Any exception here is caught per target, so one failing process read does not
                  // stop the remaining targets.
                  flowTarget.PreCondtionXML = GetPreconditionsXML(repository, paUUID, paName, teamAreaId, new SubProgressMonitor(monitor, 25));
               }
               catch (System.Exception e)
               {
                  // Record any error so that analysis continues
                  flowTarget.ProcessError = true;
                  RTCTrace.Msg(TraceLevel.Error, "FlowTargetAnalyzer: failed reading process spec " + e);
               }
               monitor.Worked(100);
            }
         }
         finally
         {
            monitor.Done();
         }
         // The runner's result is unused; all output lives in the FlowTargetData objects.
         return null;
      }

      /// <summary>
      /// The repository is looked up by URL here, whereas the execute step uses the id. Connection
      /// validation runs with no parent control and only for flagged targets whose repository
      /// exists but is not logged in.
      /// </summary>
      private static void FinishAnalyseFlowTargets(List<FlowTargetData> argument, object result, bool iscanceled, System.Exception exception)
      {
         if (exception != null)
         {
            RTCTrace.Msg(TraceLevel.Error, "FlowTargetAnalyzer: exception in reading process spec " + exception);
         }
         if (argument != null)
         {
            foreach (FlowTargetData flowTarget in argument)
            {
               if (flowTarget.ProcessError)
               {
                  ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(flowTarget.RepositoryURL);
                  if (repository != null && repository.State != TeamRepositoryState.LOGGED_IN)
                  {
                     RepositoryConnectionUtils.ValidateRepositoryConnection((System.Windows.DependencyObject)null, repository.ConnectionInfo.RepositoryURI);
                  }
               }
            }
         }
      }

      /// <summary>
      /// The owner's type name selects the path. A project-area owner is looked up directly, and a
      /// team-area owner through its team area. Any other owner, a null owner or a failed lookup
      /// leaves the project-area outputs null and logs an error.
      /// </summary>
      private static void GetOwningProjectArea(ITeamRepository repository, WorkspaceDetailsDTO workspace, out string paUUID, out string paName, out string teamAreaId, IProgressMonitor monitor)
      {
         paUUID = null;
         paName = null;
         teamAreaId = null;
         if (workspace != null && workspace.Owner != null)
         {
            if (workspace.Owner.TypeName.Equals("com.ibm.team.process.ProjectArea"))
            {
               ProjectAreaWorkingCopy procArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, workspace.Owner.ItemId, monitor);
               if (procArea != null)
               {
                  paUUID = procArea.DTO.ItemId;
                  paName = procArea.DTO.Name;
               }
            }
            else if (workspace.Owner.TypeName.Equals("com.ibm.team.process.TeamArea"))
            {
               // The team area id is returned even when the project area lookup below gives null.
               teamAreaId = workspace.Owner.ItemId;
               ProjectAreaWorkingCopy procArea = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, workspace.Owner.ItemId, monitor);

               if (procArea != null)
               {
                  paUUID = procArea.DTO.ItemId;
                  paName = procArea.DTO.Name;
               }
            }
         }
         if (string.IsNullOrEmpty(paUUID))
         {
            RTCTrace.Msg(TraceLevel.Error, "FlowTargetAnalyzer: Error getting Project Area Info for workspace");
         }
      }

      /// <summary>
      /// Groups by FlowTargetData.Key. The first change set seen for a key creates the entry, and
      /// later ones with the same key are added to that instance. The list comes back in dictionary
      /// value order.
      /// </summary>
      private static List<FlowTargetData> GetFlowTargets(IEnumerable<PCTreeItem> changeSets)
      {
         IDictionary<string, FlowTargetData> pairs = new Dictionary<string, FlowTargetData>();
         foreach (PCTreeItem tItem in changeSets)
         {
            ComponentSyncDTO component = tItem.FindHandleOfType<ComponentSyncDTO>();

            // The new instance is discarded when a matching key already exists or the target is
            // not logged in.
            FlowTargetData flowTarget = new FlowTargetData(component.TargetOutgoingRepositoryId, component.TargetOutgoingWorkspaceItemId);
            if (!component.TargetOutgoingRepositoryLoggedIn)
            {
               // Connection to the target repository has been dropped – don’t include it
               continue;
            }

            FlowTargetData existingFlowTarget;
            if (pairs.TryGetValue(flowTarget.Key, out existingFlowTarget))
            {
               existingFlowTarget.AddChangeSet(tItem);
            }
            else
            {
               flowTarget.AddChangeSet(tItem);
               pairs.Add(flowTarget.Key, flowTarget);
            }
         }
         return new List<FlowTargetData>(pairs.Values);
      }

      /// <summary>
      /// Builds the precondition report URL from the JFS operation-report and project-area service
      /// URLs. For report URL P, service URL S and project area A, the URL is
      /// P?operationId=com.ibm.team.scm.client.deliver&amp;context=S/A. With team area T, it
      /// becomes the team-areas form of that URL, ending in S/A/team-areas/T.
      /// </summary>
      private static string GetPreconditionsXML(ITeamRepository repository, string projectAreaId, string projectAreaName, string teamAreaId, IProgressMonitor monitor)
      {
         // 100 units: 25 each for the two service URLs and 25 for the report, or 10 for the
         // team-area attempt plus 25 for the fallback.
         monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.FetchingProcessInformation, 100);
         try
         {
            IJFSClient jfsClient = JFSClient.GetInstance(repository);

            string jfsProcessUri = jfsClient.GetOperationReportServiceURL(new SubProgressMonitor(monitor, 25));
            string projectAreaServiceUri = jfsClient.GetProjectAreaServiceURL(new SubProgressMonitor(monitor, 25));

            string url = null;

            if (String.IsNullOrEmpty(teamAreaId))
            {
               url = String.Format("{0}?operationId={1}&context={2}/{3}", jfsProcessUri, OPERATION_ID, projectAreaServiceUri, projectAreaId);
               return jfsClient.GetOperationReport(url, new SubProgressMonitor(monitor, 25));
            }

            // Check if team area specific process specification is defined
            url = String.Format("{0}?operationId={1}&context={2}/{3}/team-areas/{4}", jfsProcessUri, OPERATION_ID, projectAreaServiceUri, projectAreaId, teamAreaId);

            try
            {
               return jfsClient.GetOperationReport(url, new SubProgressMonitor(monitor, 10));
            }
            catch (Exception e)
            {
               // Could be that precondition validate is not installed, or no permission allowed to this team area
               RTCTrace.Msg(TraceLevel.Error, "FlowTargetAnalyzer: failed reading team area process spec " + e);

               // The project-area retry is made only while the repository is still logged in with
               // no error state; otherwise the team-area error goes to the caller.
               if (repository.State == TeamRepositoryState.LOGGED_IN && repository.ErrorState == TeamRepositoryErrorState.NONE)
               {
                  // Retry at project area level
                  url = String.Format("{0}?operationId={1}&context={2}/{3}", jfsProcessUri, OPERATION_ID, projectAreaServiceUri, projectAreaId);
                  return jfsClient.GetOperationReport(url, new SubProgressMonitor(monitor, 25));
               }
               else
               {
                  throw e;
               }
            }
         }
         finally
         {
            monitor.Done();
         }
      }
   }
}
