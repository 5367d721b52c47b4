/*
 * Abstract base requiring every advise item to report its repository URL.
 */
namespace com.ibm.team.foundation.core.data
{
    public abstract class AdviseData
    {
        public abstract string RepositoryURL
        {
            get;
        }
    }
}
