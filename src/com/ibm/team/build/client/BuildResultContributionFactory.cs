
/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace com.ibm.team.build.client {
    class BuildResultContributionFactory {
        public BuildResultContributionFactory() { }

    }
}
