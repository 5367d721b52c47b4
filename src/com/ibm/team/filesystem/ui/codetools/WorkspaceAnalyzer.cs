using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.codetools
{
   /// <summary>
   /// Checks the build results of the open solution before a deliver: a project touched by the
   /// outgoing change sets of a flow target must have no build errors in the Error List.
   /// </summary>
   class WorkspaceAnalyzer
   {
        private readonly IScmFunctions scmProvider;
        private readonly IEnumerable<FlowTargetData> flowTargets;

        public List<SubOperationData> Advises { get; private set; }
        public bool Success { get; private set; }

        internal WorkspaceAnalyzer(IScmFunctions provider, IEnumerable<FlowTargetData> flowTargetData)
        {
            Advises = null;
            scmProvider = provider;
            flowTargets = flowTargetData;
        }

        /// <summary>
        /// Build errors only warn: the user may deliver anyway.
        /// </summary>
        public bool CanOverride
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// The workspace is checked only when the user has the build errors shown in the pending
        /// changes (the option of the source control preferences) and a solution's SCM functions
        /// are at hand.
        /// </summary>
        internal bool ShouldAnalyzeWorkspace()
        {
            return scmProvider != null && flowTargets != null && ScmPreferences.Instance.DecoratePCWithBuildErrors;
        }

        internal bool RunAnalysis()
        {
            return Run(SolutionBuildOutputUtil.GetErrorList());
        }

        /// <summary>
        /// One advice for each affected project (once, over all flow targets) with at least one
        /// build error; warnings don't count. Success is true only when there is no advice.
        /// </summary>
        private bool Run(IDictionary<string, MessageInfomation> errorList)
        {
            Advises = new List<SubOperationData>(1);
            List<string> reported = new List<string>();
            foreach (FlowTargetData flowTarget in flowTargets)
            {
                ProjectInfo[] projects = VisualStudioFlowTargetAnalyzerHelper.GetAffectedProjects(scmProvider, flowTarget.GetChangeSets(), null);
                if (projects == null)
                {
                    continue;
                }

                foreach (ProjectInfo project in projects)
                {
                    if (reported.Contains(project.UniqueName))
                    {
                        continue;
                    }

                    MessageInfomation.MesaageData firstError = GetFirstError(errorList, project);
                    if (firstError != null)
                    {
                        reported.Add(project.UniqueName);
                        Advises.Add(new SubOperationData(flowTarget.RepositoryURL)
                        {
                            Severity = Severity.ERROR,
                            Message = FilesystemUIResources.CleanProjectsMsg,
                            Problem = String.Format(FilesystemUIResources.CleanProjectsErrorMsg, project.ProjectName),
                            Data = null,
                            Reason = firstError.Message
                        });
                    }
                }
            }

            Success = (Advises.Count == 0);
            return Success;
        }

        /// <summary>
        /// The Error List names a project by its unique name; its plain name is taken too.
        /// </summary>
        private static MessageInfomation.MesaageData GetFirstError(IDictionary<string, MessageInfomation> errorList, ProjectInfo project)
        {
            foreach (MessageInfomation info in errorList.Values)
            {
                if (!String.Equals(info.ProjectName, project.UniqueName, StringComparison.OrdinalIgnoreCase) &&
                    !String.Equals(info.ProjectName, project.ProjectName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                foreach (MessageInfomation.MesaageData message in info.Messages)
                {
                    if (message.MsgType == MessageInfomation.MessageType.ERROR)
                    {
                        return message;
                    }
                }
            }
            return null;
        }
   }
}
