using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A DTO that contains a correspondence between a source ChangeSetHandle and the clone that was made from it.</summary>
	[DataContract(Name = "ClonedChangeSet", Namespace = "com.ibm.team.scm.dto")]
	public class ClonedChangeSet : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// The source is sent as a handle only, while the clone arrives as a full ChangeSet object.
		/// </summary>
		private IChangeSetHandle _sourceChangeSetHandle;
		private ChangeSet _targetChangeSet;

		[DataMember(Name = "sourceChangeSetHandle", Order = 1)]
		public  IChangeSetHandle SourceChangeSetHandle
		{
			get
			{
				return _sourceChangeSetHandle;
			}
			set
			{
				_sourceChangeSetHandle = value;
			}
		}

		[DataMember(Name = "targetChangeSet", Order = 2)]
		public  ChangeSet TargetChangeSet
		{
			get
			{
				return _targetChangeSet;
			}
			set
			{
				_targetChangeSet = value;
			}
		}

	}
}
