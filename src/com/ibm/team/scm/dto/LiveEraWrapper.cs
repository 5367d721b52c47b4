/*
 * Pairs a full component entry with a full change history object; both are carried inline rather
 * than as handles.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LiveEraWrapper : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "entry", Order = 1)]
		public ComponentEntry Entry
		{
			get;
			set;
		}

		[DataMember(Name = "era", Order = 2)]
		public ChangeHistory Era
		{
			get;
			set;
		}
	}
}
