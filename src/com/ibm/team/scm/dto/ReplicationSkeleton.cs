/*
 * Describes what to replicate: three arrays of item handles split by kind, a live data collection,
 * history graph node strings and a component configuration string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ReplicationSkeleton : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Each kind of handle has its own typed array, so a handle is accepted only in the array
		/// whose element type it matches.
		/// </summary>
		[DataMember(Name = "unmanagedItemHandles", Order = 1)]
		public com.ibm.team.repository.IUnmanagedItemHandle[] UnmanagedItemHandles
		{
			get;
			set;
		}

		[DataMember(Name = "simpleItemHandles", Order = 2)]
		public com.ibm.team.repository.ISimpleItemHandle[] SimpleItemHandles
		{
			get;
			set;
		}

		[DataMember(Name = "auditableItemHandles", Order = 3)]
		public com.ibm.team.repository.IAuditableHandle[] AuditableItemHandles
		{
			get;
			set;
		}

		[DataMember(Name = "liveData", Order = 4)]
		public LiveDataCollection LiveData
		{
			get;
			set;
		}

		/// <summary>
		/// Here history graph nodes travel as plain strings, whereas the live data collection
		/// carries them as typed node objects.
		/// </summary>
		[DataMember(Name = "historyGraphNodes", Order = 5)]
		public string[] HistoryGraphNodes
		{
			get;
			set;
		}

		[DataMember(Name = "componentConfiguration", Order = 6)]
		public string ComponentConfiguration
		{
			get;
			set;
		}
	}
}
