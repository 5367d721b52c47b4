/*
 * Filters by an integer flow kind and a target workspace handle; this type puts no limit on the
 * values of the kind.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class FlowFilter : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "flowKind", Order = 1)]
		public int FlowKind
		{
			get;
			set;
		}

		[DataMember(Name = "target", Order = 2)]
		public IWorkspaceHandle Target
		{
			get;
			set;
		}
	}
}
