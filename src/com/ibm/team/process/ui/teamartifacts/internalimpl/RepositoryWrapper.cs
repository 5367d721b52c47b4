using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
    /// <summary>
    /// A repository connection of the team artifacts tree as a selection element, so that menu
    /// contributions can be registered for it.
    /// </summary>
    public class RepositoryWrapper : Wrapper
    {
        public ITeamRepository Repository { get; private set; }

        public RepositoryWrapper(ITeamRepository repository)
        {
            AssertNotNull("Repository should not be null", repository);
            this.Repository = repository;
        }

        public override string RepositoryURL
        {
            get
            {
                return Repository.ConnectionInfo.RepositoryURI;
            }
        }
    }
}
