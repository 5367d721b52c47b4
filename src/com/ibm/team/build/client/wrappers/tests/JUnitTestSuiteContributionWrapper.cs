/*
 * One JUnit test suite contribution: its test, failure and error counts, an error content string,
 * and the item IDs of its test classes. It refers to those classes by ID and does not hold
 * JUnitTestClassWrapper objects.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    public class JUnitTestSuiteContributionWrapper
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
        /// The counts are passed in the order test, failure, error, the same as in
        /// JUnitTestClassWrapper.
        /// </summary>
        public JUnitTestSuiteContributionWrapper(string itemid,
                                                string name,
                                                string label,
                                                long testCount,
                                                long failureCount,
                                                long errorCount,
                                                string errorContentString,
                                                List<string> jUnitTestClassItemIds)
        {
            this.ItemId = itemid;
            this.TestContributionName = name;
            // A null label becomes an empty string, while a null name is kept as it is.
            this.TestContributionLabel = label != null ? label : String.Empty;
            this.ErrorCount = errorCount;
            this.FailureCount = failureCount;
            this.TestCount = testCount;
            this.ErrorContentString = errorContentString;
            // The class ID list is stored by reference and is not copied.
            this.JUnitTestClassItemIds = jUnitTestClassItemIds;
            
        }
    }
}
