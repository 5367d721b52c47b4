/*
 * Carries one JUnit test contribution's ids, name, label, counts and error text as public fields
 * set by the constructor.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests

{
    public class JUnitTestContributionWrapper
    {
        public string ItemId;
        
        public string TestContributionName;
        
        public string TestContributionLabel;
           
        public long ErrorCount;
        
        public long FailureCount;
        
        public long TestCount;
        
        public string ErrorContentString;
        
        public List<string> JUnitTestClassItemIds;
        
        /// <summary>
        /// Counts are taken as test, failure, error, unlike the field order, so positional callers
        /// must follow this order.
        /// </summary>
        public JUnitTestContributionWrapper(string itemid, string name, string label, long testCount, long failureCount, long errorCount, string errorContentString,List<string> jUnitTestClassItemIds)
        {
            this.ItemId = itemid;
            this.TestContributionName = name;
            // Only the label is null-guarded, becoming empty; other arguments are stored as given.
            this.TestContributionLabel = label ?? string.Empty;
            this.ErrorCount = errorCount;
            this.FailureCount = failureCount;
            this.TestCount = testCount;
            this.ErrorContentString = errorContentString;  
            // The caller's list is kept, not copied, so later changes to it show here.
            this.JUnitTestClassItemIds = jUnitTestClassItemIds;
        }
    }
}
