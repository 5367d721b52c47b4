/*
 * Adds arrays of baseline and change set handles to a workspace operation descriptor; both come
 * after every inherited member, baselines first.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class DeliverCombinedOperationDescriptor : WorkspaceOperationDescriptor
	{
		[DataMember(Name = "baselines", Order = 1)]
		public IBaselineHandle[] Baselines
		{
			get;
			set;
		}

		[DataMember(Name = "changeSets", Order = 2)]
		public IChangeSetHandle[] ChangeSets
		{
			get;
			set;
		}
	}
}
