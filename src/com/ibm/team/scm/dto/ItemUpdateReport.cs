/*
 * Extends the base item report with a previous component handle, a new current state id and an
 * integer flags field.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using System;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemUpdateReport : ItemBaseReport
	{
		[DataMember(Name = "previousComponent", Order = 1)]
		public IComponentHandle PreviousComponent
		{
			get;
			set;
		}

		[DataMember(Name = "newCurrentStateId", Order = 2)]
		public string NewCurrentStateId
		{
			get;
			set;
		}

		/// <summary>
		/// Flags is a raw int, and no named values for it are defined in this type.
		/// </summary>
		[DataMember(Name = "flags", Order = 3)]
		public int Flags
		{
			get;
			set;
		}
	}
}
