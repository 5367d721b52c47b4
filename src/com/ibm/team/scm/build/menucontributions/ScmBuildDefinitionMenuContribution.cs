/*
 * Registers a menu contribution extension for BuildDefinitionWrapper. Its constructor calls
 * ScmBuildProviderProvider.SetScmRequestProvider, so that setup runs each time an instance is
 * constructed.
 */
namespace com.ibm.team.scm.build.menucontributions {
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.ui;
    using com.ibm.team.foundation.ui.contributionloader;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.build.resources;
    using com.ibm.team.scm.build.ui;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.ui;

    class ScmBuildDefinitionMenuContribution : MenuContributionExtension {
        public ScmBuildDefinitionMenuContribution() : base(typeof(BuildDefinitionWrapper)) {
            ScmBuildProviderProvider.SetScmRequestProvider();
        }
    }
}
