/*
 * Pairs a build engine wrapper with its tree view item; only the constructor assigns both, so the
 * pair never changes afterwards.
 */
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.build.data
{
    public class BuildEngineTreeItemWrapper
    {
        public BuildEngineWrapper Wrapper { get; private set; }
        public BuildTreeViewItem Item{ get; private set; }

        public BuildEngineTreeItemWrapper(BuildEngineWrapper wrapper, BuildTreeViewItem item)
        {
            this.Wrapper = wrapper;
            this.Item = item;
        }

    }
}
