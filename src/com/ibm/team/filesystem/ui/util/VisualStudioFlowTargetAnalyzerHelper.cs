/*
 * Works out which Visual Studio projects are touched by the outgoing changes of a set of change
 * sets. Each changed file is mapped to an OS path under the copy file area. The controlled
 * projects containing that file are collected without duplicates, and the newest file write time
 * is kept for each project. Those project files are then resolved to ProjectInfo objects, excluded
 * names are dropped, and the kept write times are copied onto the projects that remain.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.process.common;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.ibm.team.filesystem.ui.util
{
    internal class VisualStudioFlowTargetAnalyzerHelper
    {
        /// <summary>
        /// excludedProjects is matched against ProjectName and may be null, which excludes nothing;
        /// the result is null whenever GetProjectInfo returns null.
        /// </summary>
        public static ProjectInfo[] GetAffectedProjects(IScmFunctions scmProvider, IEnumerable<PCTreeItem> changeSets, ICollection<string> excludedProjects)
        {
            List<string> projectFiles = new List<string>(1);
            IDictionary<string, long> timeStampCache = new Dictionary<string, long>(1);
            long tempLastModified;
            foreach (PCTreeItem item in changeSets)
            {
                PartialDeliverDilemma dilemma = new PartialDeliverDilemma();
                TreeItemsUtil.GetOutgoingChanges(dilemma, item);
                String wsRoot = SyncCache.Instance.GetCopyFileArea();
                if (dilemma.FileList != null)
                {
                    foreach (string changedFile in dilemma.FileList)
                    {
                        string osPath = FilesystemClient.DefaultInstance.GetOSPath(wsRoot, changedFile, null);
                        IList<Microsoft.VisualStudio.Shell.Interop.IVsHierarchy> projects = scmProvider.GetControlledProjectsContainingFile(osPath);
                        if (projects != null)
                        {
                            // -1 marks a file that is missing on disk; because a missing cache
                            // entry reads as 0, such a file never sets a project's time.
                            long myTimestamp = -1;
                            if (File.Exists(osPath))
                            {
                                myTimestamp = File.GetLastWriteTimeUtc(osPath).Ticks;
                            }

                            foreach (IVsHierarchy vHier in projects)
                            {
                                string proj = scmProvider.GetProjectFileName(vHier);
                                if (!projectFiles.Contains(proj))
                                {
                                    projectFiles.Add(proj);
                                }

                                bool found = timeStampCache.TryGetValue(proj, out tempLastModified);
                                // Keeps the maximum for each project: files with ticks 100 then
                                // 200 in one project leave 200, and 200 then 100 also leaves 200.
                                if (myTimestamp > tempLastModified)
                                {
                                    if (found)
                                    {
                                        timeStampCache.Remove(proj);
                                    }
                                    timeStampCache[proj] = myTimestamp;
                                }
                            }
                        }
                    }
                }
            }

            ProjectInfo[] projectList = SolutionUtils.GetProjectInfo(projectFiles);
            if (projectList != null)
            {
                List<ProjectInfo> filteredProjectList = new List<ProjectInfo>(projectList.Length);
                foreach (ProjectInfo info in projectList)
                {
                    if ((excludedProjects == null) || !excludedProjects.Contains(info.ProjectName))
                    {
                        // The lookup uses FullName while the keys came from GetProjectFileName, so
                        // a time is applied only where those strings match; otherwise LastModified
                        // stays as GetProjectInfo returned it.
                        if (timeStampCache.TryGetValue(info.FullName, out tempLastModified))
                        {
                            info.LastModified = tempLastModified;
                        }
                        filteredProjectList.Add(info);
                    }
                }
                projectList = filteredProjectList.ToArray();
            }
            return projectList;
        }
    }
}
