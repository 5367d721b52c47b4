/*
 * Totals and timing for one JUnit test class, with its test cases held as child wrappers.
 */
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers.tests
{
    public class JUnitTestClassWrapper
    {
        public string ItemId;
        public string TestClassName;
        public long ErrorCount;
        public long FailureCount;
        public long TestCount;
        public long TimeTaken;
        public long RunOrder;
        public List<JUnitTestCaseWrapper> TestCaseWrappers;


        /// <summary>
        /// The counts are passed in the order test, failure, error, while the fields are assigned
        /// error first; match the arguments by parameter name.
        /// </summary>
        public JUnitTestClassWrapper(string itemid,
                                     string testClassName,
                                     long testCount,
                                     long failureCount,
                                     long errorCount,
                                     long timeTaken,
                                     long runOrder,
                                     List<JUnitTestCaseWrapper> childwrappers)
        {
            this.ItemId = itemid;
            this.TestClassName = testClassName;
            this.ErrorCount = errorCount;
            this.FailureCount = failureCount;
            this.TestCount = testCount;
            this.TimeTaken = timeTaken;
            this.RunOrder = runOrder;
            // The child list is stored by reference, and null stays null.
            this.TestCaseWrappers = childwrappers;

        }
    }
}
