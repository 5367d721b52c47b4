/*
 * Before a deliver, warns the user when outgoing additions or deletions touch files outside the
 * projects the pending-changes control reports. SetContext stores the selected tree items, and the
 * Control setter must receive a PendingChangesControl. PreRunOperation refills the dilemma's lists
 * from the items; if there are additions or deletions, it asks GetPartialDeliverList for affected
 * local paths. That method maps repository paths under the copy file area and returns nothing when
 * the open solution file is among them. It then narrows the paths through a folder check and
 * GetUnmarkedResources. A non-empty result is shown in an OK/Cancel dialog whose answer decides
 * whether the deliver proceeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

// RTC references
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.io;
using Microsoft.VisualStudio.Shell.Interop;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui.handlers
{

    /// <summary>
    /// Called when using Deliver
    /// </summary>
    public class OperationInPartialCheckInContext : OperationContext
    {
        /// <summary>
        /// Holds the file, addition and deletion lists that PreRunOperation clears and refills on
        /// each run.
        /// </summary>
        public PartialDeliverDilemma dilemma;

        private List<PCTreeItem> treeitems = null;

        private AbstractPendingChangesControl control = null;

        public OperationInPartialCheckInContext()
        {
            dilemma = new PartialDeliverDilemma();
        }

        public PendingChangesControl PendingChanges { get; private set; }

        public AbstractPendingChangesControl Control
        {
            set
            {
                this.control = value;
                // Any other control type is rejected at once with a traced error and an exception.
                // The partial-deliver check needs FilterProjects and GetIScmFunctions, which it
                // calls on PendingChanges.
                PendingChanges = this.control as PendingChangesControl;
                if (PendingChanges == null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OperationInPartialCheckInContext: The context passed wasn't a PendingChangesControl");
                    throw new com.ibm.team.repository.TeamRepositoryException(FilesystemUIResources.InvalidOperationContext);
                }
            }
        }

        public override void SetContext(Object input)
        {
            // Input that is not a List<PCTreeItem> sets treeitems to null.
            treeitems = input as List<PCTreeItem>;
        }

        public override bool PreRunOperation(com.ibm.team.foundation.core.operations.AbstractOperation operation, OperationCommandHandler handler)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Executing OperationInPartialCheckInContext.PreRunOperation()...");

            // The same dilemma object is reused across runs, so its lists are emptied before
            // GetOutgoingChanges fills them for this deliver.
            dilemma.FileList.Clear();
            dilemma.AdditionList.Clear();
            dilemma.DeletionList.Clear();
            TreeItemsUtil.GetOutgoingChanges(dilemma, treeitems);

            // With no additions or deletions there is nothing to check, so the deliver proceeds
            // without a prompt.
            if (dilemma.AdditionList.Count == 0 && dilemma.DeletionList.Count == 0)
            {
                return true;
            }

            List<string> partialDelivers = GetPartialDeliverList();

            if (partialDelivers.Count != 0)
            {
                // The affected paths are joined one per line as the dialog's detail text.
                MessageBoxResult result = MessageDialog.DetailedOkCancel(control, handler.ActionTitle, FilesystemUIResources.PartialDeliverWarning, string.Join("\n", partialDelivers.ToArray()), MessageBoxResult.Cancel);
                // Only OK and Cancel are tested; any other result falls through to the final
                // return true.
                if (result == MessageBoxResult.OK)
                {
                    // Continue operation
                    return true;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Abort operation
                    return false;
                }
            }

            return true;
        }

        // Compares the file list from outgoing changes against the open projects or solutions. Returns those not in any projects and not on disk.
        private List<string> GetPartialDeliverList()
        {
            // Stays empty, so no warning is shown, when the control has no FilterProjects
            // function.
            List<string> returnValue = new List<string>();
            // active projects filter
            if (null != this.PendingChanges.FilterProjects)
            {
                // FilterProjects receives a copy of the full outgoing file list. Its results,
                // called common projects here, are later matched against parent folders and
                // project file names.
                IList<string> commonProjectsList = this.PendingChanges.FilterProjects(new List<string>(dilemma.FileList));
                List<string> combinedList = new List<string>();

                combinedList.AddRange(dilemma.AdditionList);
                combinedList.AddRange(dilemma.DeletionList);

                // Without a copy file area no repository path can be mapped to disk, so an empty
                // list is returned and the deliver is not questioned.
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();

                if (string.IsNullOrEmpty(copyFileArea))
                {
                    return new List<string>();
                }

                // Resolve client-side path
                List<string> addDelAbsPathList = new List<string>();
                string filePath;
                foreach (string file in combinedList)
                {
                    // Any path containing .jazzignore, or failing repository path validation, is
                    // dropped before conversion.
                    if (file.Contains(".jazzignore") || !ResilientPath.ValidateRepositoryPath(file))
                    {
                        continue;
                    }
                    
                    // GetOSPath resolves the repository path against the copy file area into a
                    // local path. The path is kept only if it passes file path validation.
                    filePath = FilesystemClient.DefaultInstance.GetOSPath(copyFileArea, file, null);

                    if (ResilientPath.ValidateFilePath(filePath))
                    {
                        addDelAbsPathList.Add(filePath);
                    }
                }          

                // If the open solution's own file is being added or deleted, no warning list is
                // produced at all.
                if (SolutionIncluded(addDelAbsPathList))
                {
                    return new List<string>();
                }

                // Paths are known-good at this point.
                if (commonProjectsList.Count > 0)
                {
                    foreach (string absPath in addDelAbsPathList)
                    {
                        bool overlaps = false;
                        // A path counts as covered when any common project string contains its
                        // parent folder as a substring. For example, parent C:\src\App is found
                        // inside C:\src\App\App.csproj.
                        string parentFolder = ResilientPath.GetDirectoryName(absPath);
                        foreach (string commonPath in commonProjectsList)
                        {
                            if (commonPath.Contains(parentFolder))
                            {
                                overlaps = true;
                                break;
                            }
                        }

                        // Only uncovered paths go on to the per-project check below.
                        if (overlaps == false)
                        {
                            returnValue.Add(absPath);
                        }
                    }

                    // early exit
                    if (returnValue.Count == 0)
                    {
                        return returnValue;
                    }
                    else
                    {
                        // GetUnmarkedResources narrows the uncovered paths further by inspecting
                        // the controlled projects that contain each one.
                        returnValue = GetUnmarkedResources(commonProjectsList, returnValue);
                    }
                }
                else
                {
                    // Return resources on disk and not associated with any scc projects.
                    returnValue = GetUnmarkedResources(commonProjectsList, addDelAbsPathList);
                }
            }

            return returnValue;
        }

        private bool SolutionIncluded(List<string> addDelList)
        {
            // Without SCM functions or a solution file name, the solution counts as not included.
            IScmFunctions scmFunctions = PendingChanges.GetIScmFunctions();

            if (scmFunctions != null)
            {
                string sln = scmFunctions.GetSolutionFileName();
                if (sln == null)
                {
                    return false;
                }
                foreach (string path in addDelList)
                {
                    // The first path equal to the solution file ends the scan with true.
                    if (ResilientPath.Equals(sln, path))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // find all the projects the resources are contained by and check each project to see if it loaded in VS or actually exists on disk.
        private List<string> GetUnmarkedResources(IList<string> projList, List<string> resourceList)
        {
            // Returned empty when no SCM functions are available, which suppresses the warning.
            List<string> unmarkedProjects = new List<string>();
            IScmFunctions scmFunctions = PendingChanges.GetIScmFunctions();

            if (scmFunctions == null)
            {
                return unmarkedProjects;
            }

            IList<IVsHierarchy> projectsContainingResource;

            foreach (string resource in resourceList)
            {
                projectsContainingResource = scmFunctions.GetControlledProjectsContainingFile(resource);
                // A resource contained by no controlled project is never reported.
                if (projectsContainingResource == null || projectsContainingResource.Count == 0)
                {
                    continue;
                }

                // Across all containing projects, these flags record whether any had no name,
                // whether any exists as a directory, and whether any matched a common project. A
                // single hit of any kind keeps the resource out of the result.
                bool nullProject = false;
                bool onDisk = false;
                bool yep = false;

                foreach (IVsHierarchy item in projectsContainingResource)
                {
                    string projName = scmFunctions.GetProjectFileName(item, true);

                    // Check name first, since more expensive paths are executed otherwise.
                    if (string.IsNullOrEmpty(projName))
                    {
                        // hierarchy not cached; may still exist on disk.
                        nullProject = true;
                    }
                    else if (ResilientPath.ValidateDirectoryPath(projName) && Directory.Exists(projName))
                    {
                        // We can skip the common projects check if project exists on disk.
                        onDisk = true;
                    }
                    else
                    {
                        // Every common project is compared even after a match, so yep only records
                        // whether at least one matched.
                        foreach (string commonProject in projList)
                        {
                            if (ResilientPath.Equals(projName, commonProject))
                            {
                                yep = true;
                            }
                        }
                    }
                }

                // File is certainly unmarked.
                if (nullProject == false && onDisk == false && yep == false)
                {
                    // Reached only when every containing project has a name, is not an existing
                    // directory and matches no common project. For example, a file in
                    // C:\x\Old.csproj that is neither a folder on disk nor among the common
                    // projects is reported.
                    unmarkedProjects.Add(resource);
                }
            }

            return unmarkedProjects;
        }
    }

}
