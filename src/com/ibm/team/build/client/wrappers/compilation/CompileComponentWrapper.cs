/*
 * Groups compile contributions under one named component along with that component's error and
 * warning totals.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    public class CompileComponentWrapper
    {
        public List<CompileContributionWrapper> CompileContributionWrappers { get; set; }
        public string Name { get; set; }
        public int ErrorCount { get; set; }
        public int WarningCount { get; set; }

        public CompileComponentWrapper(List<CompileContributionWrapper> _ItemIds, 
                                        string Name,
                                        int ErrorCount,
                                        int WarningCount)
        {
            // Copies the given list, so later changes to the caller's list do not show here; a
            // null list throws from AddRange.
            this.CompileContributionWrappers = new List<CompileContributionWrapper>();
            this.CompileContributionWrappers.AddRange(_ItemIds);
            // A null name becomes an empty string.
            this.Name = Name != null ? Name : "";
            this.ErrorCount = ErrorCount;
            this.WarningCount = WarningCount;
        }
    }
}
