/*
 * Packs one check-in request for a single change set. It holds lists of items to save, undo, mark
 * as merged, delete, revert or undo-merge, folders whose subtrees are deleted, and predecessor
 * details. Each list is a separate array member, so a caller fills only the ones it needs and
 * leaves the rest null. The class holds no logic; the service that receives it decides how the
 * lists combine.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A DTO containing the necessary information to check in one to multiple resources. It is used as the parameter for some of the methods in   IScmService</summary>
	[DataContract(Name = "CommitParameter", Namespace = "com.ibm.team.scm.dto")]
	public class CommitParameter : com.ibm.team.repository.dtos.Value
	{
		private IChangeSetHandle _changeSet;
		/// <summary>
		/// Holds full Versionable states, while the undo, delete, revert and mark-as-merged lists
		/// hold handles only.
		/// </summary>
		private Versionable[] _itemsToSave;
		private IVersionableHandle[] _itemsToUndo;
		private IVersionableHandle[] _itemsToMarkAsMerged;
		private PredecessorInfo[] _predecessorInfos;
		private IVersionableHandle[] _itemsToDelete;
		private IVersionableHandle[] _itemsToRevert;
		private IFolderHandle[] _foldersToDeleteSubtree;
		/// <summary>
		/// Full Versionable states rather than handles, unlike the ItemsToUndo list.
		/// </summary>
		private Versionable[] _itemsToUndoMerge;
		/// <summary>
		/// A second save list of VersionableWithExtraInfo, serialized last at order 10; both save
		/// lists can be set on the same parameter, and this class does not reconcile them.
		/// </summary>
		private VersionableWithExtraInfo[] _itemsToSave2;

		[DataMember(Name = "changeSet", Order = 1)]
		public  IChangeSetHandle ChangeSet
		{
			get
			{
				return _changeSet;
			}
			set
			{
				_changeSet = value;
			}
		}

		[DataMember(Name = "itemsToSave", Order = 2)]
		public  Versionable[] ItemsToSave
		{
			get
			{
				return _itemsToSave;
			}
			set
			{
				_itemsToSave = value;
			}
		}

		[DataMember(Name = "itemsToUndo", Order = 3)]
		public  IVersionableHandle[] ItemsToUndo
		{
			get
			{
				return _itemsToUndo;
			}
			set
			{
				_itemsToUndo = value;
			}
		}

		[DataMember(Name = "itemsToMarkAsMerged", Order = 4)]
		public  IVersionableHandle[] ItemsToMarkAsMerged
		{
			get
			{
				return _itemsToMarkAsMerged;
			}
			set
			{
				_itemsToMarkAsMerged = value;
			}
		}

		[DataMember(Name = "predecessorInfos", Order = 5)]
		public  PredecessorInfo[] PredecessorInfos
		{
			get
			{
				return _predecessorInfos;
			}
			set
			{
				_predecessorInfos = value;
			}
		}

		[DataMember(Name = "itemsToDelete", Order = 6)]
		public  IVersionableHandle[] ItemsToDelete
		{
			get
			{
				return _itemsToDelete;
			}
			set
			{
				_itemsToDelete = value;
			}
		}

		[DataMember(Name = "itemsToRevert", Order = 7)]
		public  IVersionableHandle[] ItemsToRevert
		{
			get
			{
				return _itemsToRevert;
			}
			set
			{
				_itemsToRevert = value;
			}
		}

		[DataMember(Name = "foldersToDeleteSubtree", Order = 8)]
		public  IFolderHandle[] FoldersToDeleteSubtree
		{
			get
			{
				return _foldersToDeleteSubtree;
			}
			set
			{
				_foldersToDeleteSubtree = value;
			}
		}

		[DataMember(Name = "itemsToUndoMerge", Order = 9)]
		public  Versionable[] ItemsToUndoMerge
		{
			get
			{
				return _itemsToUndoMerge;
			}
			set
			{
				_itemsToUndoMerge = value;
			}
		}

		[DataMember(Name = "itemsToSave2", Order = 10)]
		public  VersionableWithExtraInfo[] ItemsToSave2
		{
			get
			{
				return _itemsToSave2;
			}
			set
			{
				_itemsToSave2 = value;
			}
		}

	}
}
