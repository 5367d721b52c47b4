/*
 * Summarizes JUnit results for the tests tab. UpdateData totals the test, failure and error counts
 * over all component wrappers, writes them into a single value string and stores the wrappers. It
 * then shows the failed icon if any failure or error exists and the succeeded icon otherwise. A
 * null list leaves every field unchanged.
 */
using System.Collections.Generic;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
    // The ViewObject for the Test results/JUnit Output viewer
    public class BuildTestContributionViewObject : BuildContributionViewObject
    {

        // tests results results
        public List<JUnitTestComponentWrapper> ComponentWrappers;
        //used to determine the text of the header
        bool _hasErrorItems = false;

        /// <summary>
        /// Starts with the localized TestsTab name, an empty value and status None until UpdateData
        /// supplies results.
        /// </summary>
        public BuildTestContributionViewObject(ClickHandler handler)
            : base(null, handler, BuildResultContributionType.Junittestsuite, BuildContributionViewObjectStatus.None)
        {
            this.Name = BuildUIResources.TestsTab;
            this.Value = string.Empty;
        }

        public void UpdateData(List<JUnitTestComponentWrapper> wrappers)
        {
            if (wrappers == null)
            {
                return;
            }

            long totalTestCount = 0;
            long failureCount = 0;
            long errorCount = 0;
            
            foreach (JUnitTestComponentWrapper compWrapper in wrappers)
            {
                totalTestCount += compWrapper.TestCount;
                failureCount += compWrapper.FailureCount;
                errorCount += compWrapper.ErrorCount;
            }

            // This flag is only ever set to true; after a later update with zero failures and
            // errors it stays true even though the icon switches to succeeded.
            if (errorCount > 0 || failureCount > 0)
            {
                _hasErrorItems = true;
            }

            // For example, components with 10/1/0 and 5/0/2 tests/failures/errors give "15 Tests,
            // 1 Failures, 2 Errors" using the localized words. An empty list gives all zeros and
            // the succeeded icon.
            this.Value = totalTestCount.ToString() + " " + BuildUIResources.Tests + ", " + failureCount.ToString() + " " + BuildUIResources.Failures + ", " + errorCount.ToString() + " " + BuildUIResources.Errors;

            this.ComponentWrappers = wrappers;

            if (failureCount!=0 || errorCount!=0)
            {
                SetBuildFailedIcon();
            }
            else
            {
                SetBuildSucceededIcon();
            }
        }

        public bool HasErrorItems()
        {
            return _hasErrorItems;
        }
            
    }
}
