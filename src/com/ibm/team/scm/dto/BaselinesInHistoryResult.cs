using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A DTO containing the list of queried Baslines as well as a flag which indicates   whether the history of the input is exhausted.</summary>
	[DataContract(Name = "BaselinesInHistoryResult", Namespace = "com.ibm.team.scm.dto")]
	public class BaselinesInHistoryResult : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// The server sets this when no further history remains. Because it defaults to false, an
		/// unset result reads as "more to fetch".
		/// </summary>
		private bool _finished;
		private IBaselineHandle[] _baselines;

		[DataMember(Name = "finished", Order = 1)]
		public  bool Finished
		{
			get
			{
				return _finished;
			}
			set
			{
				_finished = value;
			}
		}

		/// <summary>
		/// The array may be empty while Finished is false, so emptiness alone should not end a
		/// paging loop.
		/// </summary>
		[DataMember(Name = "baselines", Order = 2)]
		public  IBaselineHandle[] Baselines
		{
			get
			{
				return _baselines;
			}
			set
			{
				_baselines = value;
			}
		}

	}
}
