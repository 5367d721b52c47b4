/*
 * Item holding a build's activity list, a deleted flag and the owning build result; these members
 * are written after every inherited Item and SimpleItem member. BuildResult is typed as an
 * interface, so it may hold a bare handle or a full item.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildActivities : SimpleItem, IBuildActivitiesHandle
	{
		[DataMember( Name="deleted", Order=1 )]
		public bool Deleted { get; set; }
		[DataMember( Name="activities", Order=2 )]
		public BuildActivity[] Activities { get; set; }
		[DataMember( Name="buildResult", Order=3 )]
		public IBuildResultHandle BuildResult { get; set; }
	}
}
