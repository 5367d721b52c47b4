/*
 * Holds the state of one build result in properties that callers mostly fill after construction;
 * only the repository URL is fixed and required. State and status are plain strings compared with
 * the STATE_ and STATUS_ constants. The static InProgress, IsCompleted and IsPending helpers test
 * BuildState by exact, case-sensitive match, each with one overload for a wrapper and one for a
 * raw state string.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.client.wrappers.tests;

namespace com.ibm.team.build.client.wrappers {
    public class BuildResultWrapper : com.ibm.team.foundation.core.wrappers.Wrapper {
        public static String STATE_INPROGRESS = "IN_PROGRESS";
        public static String STATE_COMPLETED = "COMPLETED";
        public static String STATE_INCOMPLETE = "INCOMPLETE";
        public static String STATE_CANCELED = "CANCELED";
        public static String STATE_NOTSTARTED = "NOT_STARTED";

        public static String STATUS_ERROR = "ERROR";
        public static String STATUS_OK = "OK";
        public static String STATUS_WARNNG = "WARNING";

        public string OwningProjectAreaUUID { get; set; }
        public string BuildStatus { get; set; }
        public string BuildState { get; set; }
        public string Label { get; set; }
        public string Progress { get; set; }
        public long StartTime { get; set; }
        public long EstimatedCompletion { get; set; }
        public long Duration { get; set; }
        public string BuildDefinitonItemId { get; set; }
        public string BuildDefinitonId { get; set; }
        public string BuildEngineItemId { get; set; }
        public string BuildEngineId { get; set; }
        public string BuildActivityId { get; set; }
        public string Tags { get; set; }
        public string TimeInQueue { get; set; }
        public bool IsScheduledBuild { get; set; }
        public string Requestor { get; set; }
        public string ItemId { get; set; }
        public string BuildResultContributionsItemId { get; set; }
        /// <summary>
        /// Neither contribution list is created here, so both stay null until a caller assigns
        /// them.
        /// </summary>
        public List<BuildResultContributionWrapper> PresentationBuildResultContributionWrappers { get; set; }
        public List<BuildResultContributionWrapper> BuildResultContributionWrappers { get; set; }
        public bool PersonalBuild { get; set; }
        public int PercentComplete { get; set; }
        public string CurrentActivity { get; set; }
        public string PreviousBuild { get; set; }
        public string PreviousBuildResultContributionsItemId { get; set; }
        public bool DeleteAllowed { get; set; }
        public int History { get; set; }
        public string workspaceUUID { get; set; }

        /// <summary>
        /// Also null until assigned.
        /// </summary>
        public List<BuildPropertyData> BuildResultProperties { get; set; }

        private readonly string repositoryURL;
        public override string RepositoryURL {
            get {
                return repositoryURL;
            }
        }

        public BuildResultWrapper(string repositoryURL) {

            Wrapper.AssertNotNullOrEmpty(repositoryURL, "Repository URL should not be empty or null");
            this.repositoryURL = repositoryURL;
        }
        public static bool InProgress(BuildResultWrapper wrapper) {
            // A null wrapper throws NullReferenceException, while a null BuildState just gives
            // false.
            return InProgress(wrapper.BuildState);
        }

        public static bool InProgress(string state) {
            // The constant is the object Equals is called on, so a null state gives false rather
            // than throwing.
            return (STATE_INPROGRESS.Equals(state));
        }

        public static bool IsCompleted(BuildResultWrapper wrapper) {
            return IsCompleted(wrapper.BuildState);
        }

        public static bool IsCompleted(string state) {
            return (STATE_COMPLETED.Equals(state));
        }

        public static bool IsPending(string state) {
            // NOT_STARTED counts as pending; IN_PROGRESS does not.
            return (STATE_NOTSTARTED.Equals(state));
        }

        public static bool IsPending(BuildResultWrapper wrapper) {
            return IsPending(wrapper.BuildState);
        }

        /// <summary>
        /// Gives true when BuildStatus equals STATUS_OK exactly; "WARNING", "ERROR" or "ok" in
        /// lower case give false.
        /// </summary>
        public bool IsBuildSuccess() {
            if (((BuildStatus == null) && (BuildStatus == "")) || BuildStatus.Equals(STATUS_OK)) {
                return true;
            }
            else {
                return false;
            }
        }

    }
}
