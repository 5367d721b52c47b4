/*
 * Holds string keys that name build result contribution kinds and link types, as public static
 * fields of one static class. Some keys are long qualified names and others are short words, and
 * callers compare them with plain string equality. Because these are assignable static fields and
 * not constants, none of them can be used as a switch case label.
 */
namespace com.ibm.team.build.client {
    public static class BuildResultContributionType {
        public static string Activities = "com.ibm.team.build.Activities";
        public static string IncludedWorkitems = "com.ibm.team.build.linktype.includedWorkItems";
        public static string ReportedWorkitems = "com.ibm.team.build.linktype.reportedWorkItems";
        public static string Log = "com.ibm.team.build.common.model.IBuildResultContribution.log";
        public static string Externallink = "com.ibm.team.build.common.model.IBuildResultContribution.link";
        public static string Artifact = "com.ibm.team.build.common.model.IBuildResultContribution.artifact";
        public static string Junittestsuite = "com.ibm.team.build.common.model.IJUnitTestSuiteContribution";
        public static string Compilation = "com.ibm.team.build.common.model.ICompileContribution";
        /// <summary>
        /// Holds the same text as BuildContributionExtendedPropType.EXTERNAL_LINK.
        /// </summary>
        public static string Url = "com.ibm.team.build.common.model.IBuildResultContribution.url";
        public static string SNAPSHOT = "buildSnapshot";
        /// <summary>
        /// BuildResultContributionWrapper compares its ContributionTypeId with this value to decide
        /// whether it gets a content URI.
        /// </summary>
        public static string FIXED_WORKITEMS = "fixedWorkItems";
        public static string WORKITEMS_IN_BUILD = "WorkItemsInBuild";
        public static string WORKITEMS_AGAINST_BUILD = "WorkItemsAgainstBuild";
        public static string BUILD_WORKSPACE = "buildWorkspace";
        public static string POST_BUILD_DELIVER_TARGET = "postBuildDeliverTarget";
    }
}
