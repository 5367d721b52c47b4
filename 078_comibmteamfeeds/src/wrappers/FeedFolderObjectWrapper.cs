using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.feeds.objects;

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
    }
}
