/*
 * Pairs a build definition wrapper with the tree item that shows it; both are set only by the
 * constructor, so the pairing stays fixed.
 */
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// Wrapper class for BuildDefinitionWrapper
    /// </summary>
	public class BuildDefinitionTreeItemWrapper
    {
        public BuildDefinitionWrapper Wrapper { get; private set; }
		public TreeItem Item { get; private set; }

        public BuildDefinitionTreeItemWrapper(BuildDefinitionWrapper wrapper, TreeItem item)
		{
			this.Wrapper = wrapper;
			this.Item = item;
		}
	}
}
