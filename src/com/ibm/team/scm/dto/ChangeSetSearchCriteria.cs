/*
 * Gathers the filters a change set search can take into one data contract: scope handles
 * (component, baseline, workspace, item), people (author, suspender), a name, a time window, a
 * change type and flags for ordering. Each member is an independent field with a setter and no
 * validation, so unset references stay null, the int stays zero and the flags stay false. Members
 * are serialized in their numbered order, 1 through 13.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A Class representing the change set search criteria. This criteria is used by the   search change set method to see if a set matches a specified contributor, baseline,   etc.</summary>
	[DataContract(Name = "ChangeSetSearchCriteria", Namespace = "com.ibm.team.scm.dto")]
	public class ChangeSetSearchCriteria : com.ibm.team.repository.dtos.Value
	{
		private IComponentHandle _component;
		private IBaselineHandle _baseline;
		private IWorkspaceHandle _workspace;
		private IVersionableHandle _item;
		private com.ibm.team.repository.IContributorHandle _author;
		/// <summary>
		/// Both time bounds are strings, not DateTime values; this class does no parsing and no
		/// ordering check, so a before bound earlier than the after bound passes through unchanged.
		/// </summary>
		private string _modifiedBefore;
		private string _modifiedAfter;
		private com.ibm.team.repository.IContributorHandle _suspendedBy;
		private string _name;
		/// <summary>
		/// An int with no check against a set of allowed values; it is zero when not assigned.
		/// </summary>
		private int _changeType;
		private bool _oldestFirst;
		/// <summary>
		/// This class only stores the flag; how it changes the match for Item is decided by the
		/// code that reads the criteria.
		/// </summary>
		private bool _searchIntermediatesForItem;
		/// <summary>
		/// A free string kept exactly as given; this class does not tell null apart from empty.
		/// </summary>
		private string _sourceId;

		[DataMember(Name = "component", Order = 1)]
		public  IComponentHandle Component
		{
			get
			{
				return _component;
			}
			set
			{
				_component = value;
			}
		}

		[DataMember(Name = "baseline", Order = 2)]
		public  IBaselineHandle Baseline
		{
			get
			{
				return _baseline;
			}
			set
			{
				_baseline = value;
			}
		}

		[DataMember(Name = "workspace", Order = 3)]
		public  IWorkspaceHandle Workspace
		{
			get
			{
				return _workspace;
			}
			set
			{
				_workspace = value;
			}
		}

		[DataMember(Name = "item", Order = 4)]
		public  IVersionableHandle Item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
			}
		}

		[DataMember(Name = "author", Order = 5)]
		public  com.ibm.team.repository.IContributorHandle Author
		{
			get
			{
				return _author;
			}
			set
			{
				_author = value;
			}
		}

		[DataMember(Name = "modifiedBefore", Order = 6)]
		public  string ModifiedBefore
		{
			get
			{
				return _modifiedBefore;
			}
			set
			{
				_modifiedBefore = value;
			}
		}

		[DataMember(Name = "modifiedAfter", Order = 7)]
		public  string ModifiedAfter
		{
			get
			{
				return _modifiedAfter;
			}
			set
			{
				_modifiedAfter = value;
			}
		}

		[DataMember(Name = "suspendedBy", Order = 8)]
		public  com.ibm.team.repository.IContributorHandle SuspendedBy
		{
			get
			{
				return _suspendedBy;
			}
			set
			{
				_suspendedBy = value;
			}
		}

		[DataMember(Name = "name", Order = 9)]
		public  string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		[DataMember(Name = "changeType", Order = 10)]
		public  int ChangeType
		{
			get
			{
				return _changeType;
			}
			set
			{
				_changeType = value;
			}
		}

		[DataMember(Name = "oldestFirst", Order = 11)]
		public  bool OldestFirst
		{
			get
			{
				return _oldestFirst;
			}
			set
			{
				_oldestFirst = value;
			}
		}

		[DataMember(Name = "searchIntermediatesForItem", Order = 12)]
		public  bool SearchIntermediatesForItem
		{
			get
			{
				return _searchIntermediatesForItem;
			}
			set
			{
				_searchIntermediatesForItem = value;
			}
		}

		[DataMember(Name = "sourceId", Order = 13)]
		public  string SourceId
		{
			get
			{
				return _sourceId;
			}
			set
			{
				_sourceId = value;
			}
		}

	}
}
