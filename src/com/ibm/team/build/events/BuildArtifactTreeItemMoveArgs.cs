using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;

namespace com.ibm.team.build.events
{
	/// <summary>
	/// Arguments used for item move events when the target folder is a build artifact
	/// </summary>
	public sealed class BuildArtifactTreeItemMoveArgs : System.EventArgs
	{
		/// <summary>
		/// The build artifact folder path that the event hander should move the item to.
		/// </summary>
		public readonly BuildFolderPathWrapper Target;
        /// <summary>
        /// The kind of the target node the item is dropped on.
        /// </summary>
        public readonly BuildTreeItemType TargetItemType;
        public readonly BuildTreeViewItem BuildArtifactTreeViewItem;

        /// <summary>
        /// All three values are stored unchanged and read-only after construction.
        /// </summary>
        public BuildArtifactTreeItemMoveArgs(BuildFolderPathWrapper target, BuildTreeItemType targetItemType, BuildTreeViewItem buildArtifactTreeViewItem)
        {
            Target = target;
            TargetItemType = targetItemType;
            BuildArtifactTreeViewItem = buildArtifactTreeViewItem;
        }
	}
}
