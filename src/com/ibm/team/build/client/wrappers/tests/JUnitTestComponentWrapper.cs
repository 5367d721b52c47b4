/*
 * JUnit totals for one component, which refers to its items only by ID.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    public class JUnitTestComponentWrapper
    {
        

        public List<string> ItemIds { get; private set; }
        public string ComponentName { get; private set; }
        public long ErrorCount { get; private set; }
        public long FailureCount { get; private set; }
        public long TestCount { get; private set; }
        public long TimeTaken { get; private set; }

        /// <summary>
        /// The counts are passed in the order test, error, failure, the reverse of the
        /// failure-then-error order in JUnitTestClassWrapper and JUnitTestSuiteContributionWrapper,
        /// so every caller has to follow this particular constructor's order.
        /// </summary>
        public JUnitTestComponentWrapper(List<string> itemIds,
                                        string componentName,
                                        long testCount,
                                        long errorCount,
                                        long failureCount,
                                        long timeTaken)
        {
            // The ID list is stored by reference and is not copied.
            this.ItemIds = itemIds;
            this.ComponentName = componentName;
            this.ErrorCount = errorCount;
            this.FailureCount = failureCount;
            this.TestCount = testCount;
            this.TimeTaken = timeTaken;
        }
    }
}
