using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Reads the projects of the solution open in Visual Studio.
    /// </summary>
    public static class SolutionUtils
    {
        private const String SOLUTION_FOLDER_KIND = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";

        /// <summary>
        /// The build output of each project of the open solution whose project file is one of
        /// projectFiles (compared without case), with solution folders searched too. Null when no
        /// solution is open; a project whose output can't be read is left out.
        /// </summary>
        public static ProjectInfo[] GetProjectInfo(IList<String> projectFiles)
        {
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte == null || dte.Solution == null || !dte.Solution.IsOpen)
            {
                return null;
            }
            List<ProjectInfo> result = new List<ProjectInfo>();
            foreach (Project project in dte.Solution.Projects)
            {
                AddProjectInfo(project, projectFiles, result);
            }
            return result.ToArray();
        }

        private static void AddProjectInfo(Project project, IList<String> projectFiles, List<ProjectInfo> result)
        {
            if (project == null)
            {
                return;
            }
            if (SOLUTION_FOLDER_KIND.Equals(project.Kind, StringComparison.OrdinalIgnoreCase))
            {
                foreach (ProjectItem item in project.ProjectItems)
                {
                    AddProjectInfo(item.SubProject, projectFiles, result);
                }
                return;
            }
            try
            {
                String fullName = project.FullName;
                if (String.IsNullOrEmpty(fullName) || !projectFiles.Any(file => String.Equals(file, fullName, StringComparison.OrdinalIgnoreCase)))
                {
                    return;
                }
                Configuration configuration = project.ConfigurationManager.ActiveConfiguration;
                String outputPath = Convert.ToString(configuration.Properties.Item("OutputPath").Value);
                String outputFileName = Convert.ToString(project.Properties.Item("OutputFileName").Value);
                result.Add(new ProjectInfo(project.UniqueName, project.Name, fullName, outputPath, outputFileName, Path.GetDirectoryName(fullName)));
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
            }
        }
    }
}
