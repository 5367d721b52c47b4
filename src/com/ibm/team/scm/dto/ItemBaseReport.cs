/*
 * Base for item reports, holding a previous state id string, the item's versionable handle and a
 * component handle.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemBaseReport : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Members of subclasses are serialized after these three.
		/// </summary>
		[DataMember(Name = "previousStateId", Order = 1)]
		public string PreviousStateId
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

		[DataMember(Name = "component", Order = 3)]
		public IComponentHandle Component
		{
			get;
			set;
		}
	}
}
