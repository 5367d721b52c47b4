/*
 * One timed step of a build, serialized as a value with an id, a label, timing numbers and an
 * auto-complete flag. Its children are listed as BuildActivityId entries, not as nested activity
 * objects. StartTime and TimeTaken are plain longs; no unit or range is enforced here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {

	[DataContract( Namespace="com.ibm.team.build")]
	public class BuildActivity : Value
	{
		[DataMember( Name="uniqueId", Order=1 )]
		public string UniqueId { get; set; }
		[DataMember( Name="label", Order=2 )]
		public string Label { get; set; }
		[DataMember( Name="startTime", Order=3 )]
		public long StartTime { get; set; }
		[DataMember( Name="timeTaken", Order=4 )]
		public long TimeTaken { get; set; }
		[DataMember( Name="childActivityIds", Order=5 )]
		public BuildActivityId[] ChildActivityIds { get; set; }
		[DataMember( Name="autoComplete", Order=6 )]
		public bool AutoComplete { get; set; }
	}
}
