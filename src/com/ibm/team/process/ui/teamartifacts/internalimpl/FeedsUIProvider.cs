/*
 * Stores the package passed to its constructor in a private field and has no other members.
 */
namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
        public class FeedsUIProvider
        {
                private TeamArtifactPackage serviceProvider;

                public FeedsUIProvider(TeamArtifactPackage serviceProvider)
                {
                        this.serviceProvider = serviceProvider;
                }
        }
}
