/*
 * Returns baseline handles together with a position marker; the marker is written first, as
 * nextPosition, before the baselines array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class MergedBaselineResult : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "nextPosition", Order = 1)]
		public MergedBaselinePositionMarker NextPosition
		{
			get;
			set;
		}

		[DataMember(Name = "baselines", Order = 2)]
		public IBaselineHandle[] Baselines
		{
			get;
			set;
		}
	}
}
