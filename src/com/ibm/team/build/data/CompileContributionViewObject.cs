using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// The compilation results of a build: the components with their error and warning counts,
    /// for the compile tab.
    /// </summary>
    public class CompileContributionViewObject : BuildContributionViewObject
    {
        /// <summary>
        /// The compiled components of the last UpdateData, the roots of the compile tree.
        /// </summary>
        public List<CompileComponentWrapper> contributionWrappers = new List<CompileComponentWrapper>();

        public CompileContributionViewObject(List<BuildResultContributionWrapper> wrappers, ClickHandler handler)
            : base(wrappers, handler, BuildResultContributionType.Compilation)
        {
            Name = BuildUIResources.CompileTab;
            Value = string.Empty;
        }

        /// <summary>
        /// Totals the errors and warnings of the components. Errors give the failed icon,
        /// warnings alone the warning icon, neither the succeeded icon.
        /// </summary>
        public void UpdateData(List<CompileComponentWrapper> wrappers)
        {
            int errorCount = 0;
            int warningCount = 0;
            foreach (CompileComponentWrapper wrapper in wrappers)
            {
                errorCount += wrapper.ErrorCount;
                warningCount += wrapper.WarningCount;
            }
            contributionWrappers = wrappers;
            Value = string.Format(BuildUIResources.Message_X_Errors_Y_Warnings, errorCount, warningCount);
            if (errorCount > 0)
            {
                SetBuildFailedIcon();
            }
            else if (warningCount > 0)
            {
                SetBuildWarningIcon();
            }
            else
            {
                SetBuildSucceededIcon();
            }
        }
    }
}
