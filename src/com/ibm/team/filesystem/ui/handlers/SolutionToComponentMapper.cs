/*
 * Reports whether a workspace, and optionally some of its components, back the open solution or
 * any of its loaded controllable projects. ArePartOfOpenSolution runs
 * SelectionContainsOpenProjects through a blocking operation runner. The completion callback
 * IsPartOfSolutionResult stores the shares found in the sharesInSolution field, which the caller
 * then scans. Because the worker and the caller share that field, it is reset before every run.
 */
namespace com.ibm.team.filesystem.ui.handlers
{
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

  public class SolutionToComponentMapper
  {
    private readonly IScmFunctions scmFunctions;

    /// <summary>
    /// Null after a run means the run was canceled; an empty list means nothing open is shared or
    /// the lookup failed.
    /// </summary>
    private List<ShareDTO> sharesInSolution;

    public SolutionToComponentMapper(IScmFunctions scmFunctions)
    {
      this.scmFunctions = scmFunctions;
    }

    public bool? ArePartOfOpenSolution(string cfa, string workspaceItemId, List<string> componentItemIds, IProgressViewer viewer)
    {
      // Reset so that a canceled run, whose callback leaves the field untouched, yields null
      // rather than the result of an earlier run.
      sharesInSolution = null;
      OperationRunner<string, List<ShareDTO>> runner = new OperationRunner<string,List<ShareDTO>>(viewer);
      runner.IsBlocking = true;
      runner.Run(new OperationRunner<string, List<ShareDTO>>.RunWithProgress(SelectionContainsOpenProjects),
        cfa,
        new OperationRunner<string, List<ShareDTO>>.RunCompleted(IsPartOfSolutionResult));
      

      // The field is read right after Run returns, which depends on the runner being set to
      // blocking above.
      if (sharesInSolution == null)
      {
        return null;
      }

      foreach (ShareDTO share in sharesInSolution)
      {
        // A null componentItemIds matches any share in the workspace; otherwise the share's
        // component must be listed, e.g. ids [C1] matches a share of C1 but not one of C2.
        if (share.ContextItemId.Equals(workspaceItemId) &&
            (componentItemIds == null || //workspace/root/(root)?
             componentItemIds.Contains(share.ComponentItemId)))
        {
          return true;
        }
      }
      return false;
    }

    private List<ShareDTO> SelectionContainsOpenProjects(string cfa, IProgressMonitor monitor)
    {
      List<string> fileNames = new List<string>();
      List<ShareDTO> onOpenFileSystem = new List<ShareDTO>();
      // With no solution open, no files are looked up, and the empty list makes the caller return
      // false.
      string solution = scmFunctions.GetSolutionFileName();
      if (solution != null)
      {
        fileNames.Add(solution);
        IList<IVsSccProject2> loadedProjects = scmFunctions.GetLoadedControllableProjects();
        foreach (IVsSccProject2 prj in loadedProjects)
        {
          string project = scmFunctions.GetProjectFileName(prj);
          if (project != null)
          {
            fileNames.Add(project);
          }
        }

        var resources = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPaths(cfa,
                                                                              fileNames.ToArray(),
                                                                              false,
                                                                              monitor);
        if (resources != null && resources.Length != 0)
        {
          foreach (var resourcePropertiesDTO in resources)
          {
            ShareDTO share = resourcePropertiesDTO.Share;
            // Files that are not shared have no share and add nothing to the result.
            if (share != null)
            {
              onOpenFileSystem.Add(share);
            }
          }
        }
      }
      return onOpenFileSystem;
    }

    private void IsPartOfSolutionResult(string argument, List<ShareDTO> result, bool isCanceled, Exception exception)
    {
      if (isCanceled)
      {
        return;
      }

      if (exception != null)
      {
        // A failure is logged and treated as an empty result, so the caller answers false instead
        // of null.
        RTCTrace.Msg(TraceLevel.Warning, "Problem while evaluating files open in solution: " + exception);
        result = new List<ShareDTO>();
      }
      sharesInSolution = result;
    }
  }
}
