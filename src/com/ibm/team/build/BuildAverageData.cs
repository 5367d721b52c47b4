/*
 * Item holding an average build duration and an average activity count. Both are plain numbers,
 * and neither a unit nor a range is checked here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildAverageData : SimpleItem, IBuildAverageDataHandle
	{
		[DataMember( Name="averageBuildTimeTaken", Order=1 )]
		public long AverageBuildTimeTaken { get; set; }
		[DataMember( Name="averageActivityCount", Order=2 )]
		public int AverageActivityCount { get; set; }
	}
}
