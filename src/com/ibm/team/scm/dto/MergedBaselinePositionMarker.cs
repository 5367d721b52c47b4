/*
 * Marks a position in a merged baseline listing with a baseline handle, a long index and a
 * finishedHistory flag.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using System;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class MergedBaselinePositionMarker : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "baseline", Order = 1)]
		public IBaselineHandle Baseline
		{
			get;
			set;
		}

		/// <summary>
		/// The index is a long, so it can go past the range of an int without overflowing.
		/// </summary>
		[DataMember(Name = "index", Order = 2)]
		public long Index
		{
			get;
			set;
		}

		[DataMember(Name = "finishedHistory", Order = 3)]
		public bool FinishedHistory
		{
			get;
			set;
		}
	}
}
