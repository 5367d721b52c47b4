/*
 * Holds one compile contribution's counts and flags. It is first created with empty data, then
 * filled in by Update with package item IDs and the error and warning text.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.compilation
{
    public class CompileContributionWrapper
    {
        public string ItemId { get; set; }

        public List<string> CompilePackageItemIds { get; set; }

        public string Name { get; set; }

        public bool HasErrorData { get; set; }

        public bool HasWarningData { get; set; }

        public string ErrorData { get; set; }

        public string WarningData { get; set; }

        public int ErrorCount { get; set; }

        public int WarningCount { get; set; }

        public CompileContributionWrapper(string _ItemId,
                                          string _Name,
                                          int _ErrorCount,
                                          int _WarningCount,
                                          bool _HasErrorData,
                                          bool _HasWarningData)
        {
            this.ItemId = _ItemId;
            this.Name = _Name;
            this.ErrorCount = _ErrorCount;
            this.WarningCount = _WarningCount;
            this.HasErrorData = _HasErrorData;
            this.HasWarningData = _HasWarningData;
            // Both data strings start empty, not null, so readers see empty text before Update
            // runs.
            this.ErrorData = string.Empty;
            this.WarningData = string.Empty;
            // Starts empty so that Update can append to it.
            this.CompilePackageItemIds = new List<string>();
        }

        public void Update(List<string> packageItemIds,
                            string errorData,
                            string warningData)
        {
            // Appends package IDs, so two calls add up both sets, while the error and warning text
            // are replaced each time; a null list throws.
            this.CompilePackageItemIds.AddRange(packageItemIds);
            this.ErrorData = errorData;
            this.WarningData = warningData;
        }
    }
}
