/*
 * One JUnit test case's outcome, timing and run order, with content IDs for its failure and error
 * details.
 */
namespace com.ibm.team.build.client.wrappers.tests
{
    public class JUnitTestCaseWrapper
    {
        public string Name;
        public string TestClassName;
        public bool Failure;
        public bool Error;
        public long TimeTaken;
        public long RunOrder;
        /// <summary>
        /// The constructor fills these from parameters named failureContentString and
        /// errorContentString.
        /// </summary>
        public string FailureContentId;
        public string ErrorContentId;

        /// <summary>
        /// Each argument is stored unchanged; Failure and Error are separate flags, set
        /// independently by the caller.
        /// </summary>
        public JUnitTestCaseWrapper(string name,
                                    string testClassName,
                                    bool failure,
                                    bool error,
                                    long timeTaken,
                                    long runOrder,
                                    string failureContentString,
                                    string errorContentString)
        {
            this.Name = name;
            this.TestClassName = testClassName;
            this.Failure = failure;
            this.Error = error;
            this.TimeTaken = timeTaken;
            this.RunOrder = runOrder;
            this.FailureContentId = failureContentString;
            this.ErrorContentId = errorContentString;

        }
    }
}
