/*
 * Keys for the extended property dictionary of a build result contribution, read by
 * BuildResultContributionWrapper's Get...PropVal methods.
 */
namespace com.ibm.team.build.client.wrappers {
    public abstract class BuildContributionExtendedPropType {
        /// <summary>
        /// A protected constructor on an abstract class means no instance can be created.
        /// </summary>
        protected BuildContributionExtendedPropType() { }

        public static string FILE_NAME = "com.ibm.team.build.common.model.IBuildResultContribution.fileName";
        public static string EXTERNAL_LINK = "com.ibm.team.build.common.model.IBuildResultContribution.url";
        public static string FILE_SIZE = "com.ibm.team.build.common.model.IBuildResultContribution.fileSize";
        public static string CONTRIBUTED_TIME = "com.ibm.team.build.common.model.IBuildResultContribution.contributedTime";
    }
}
