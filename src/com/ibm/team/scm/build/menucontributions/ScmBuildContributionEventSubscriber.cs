/*
 * Registers a menu contribution extension for BuildResultWrapper whose constructor creates a
 * ScmBuildContributionEventHandler, which subscribes itself to build contribution request events.
 */
namespace com.ibm.team.scm.build.menucontributions {
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.foundation.ui.contributionloader;
    using com.ibm.team.scm.build.handlers;
    using com.ibm.team.scm.client;

    class ScmBuildContributionEventSubscriber : MenuContributionExtension {
        public ScmBuildContributionEventSubscriber() : base(typeof(BuildResultWrapper)) {
            new ScmBuildContributionEventHandler();
        }
    }
}
