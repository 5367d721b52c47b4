/*
 * Pairs a name string with a versionable handle; nothing here checks that the name belongs to that
 * item.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class NameItemPair : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "name", Order = 1)]
		public string Name
		{
			get;
			set;
		}

		[DataMember(Name = "item", Order = 2)]
		public IVersionableHandle Item
		{
			get;
			set;
		}
	}
}
