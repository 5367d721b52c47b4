/*
 * Defines two wrapper classes: one empty with only a no-argument constructor, one subclassing
 * Wrapper that reports a null repository URL.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.feeds.wrappers
{
    public class FeedFolderObjectWrapper
    {
        public FeedFolderObjectWrapper()
        {
        }

    }

    class FeedItemObjectWrapper : Wrapper
    {
        public override string RepositoryURL { get { return null; } }
    }
}
