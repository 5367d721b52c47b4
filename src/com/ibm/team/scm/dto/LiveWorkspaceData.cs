/*
 * Attaches live era wrappers to a full workspace object; the eras array is serialized before the
 * workspace.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LiveWorkspaceData : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "liveEras", Order = 1)]
		public LiveEraWrapper[] LiveEras
		{
			get;
			set;
		}

		[DataMember(Name = "workspace", Order = 2)]
		public Workspace Workspace
		{
			get;
			set;
		}
	}
}
