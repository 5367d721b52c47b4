/*
 * Returns versionable states alongside a string array of item ids; the two arrays are independent
 * members, and nothing here makes them match by index or length.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentizedFetchResult", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentizedFetchResult : com.ibm.team.repository.dtos.Value
	{
		private Versionable[] _states;
		private string[] _itemIds;

		[DataMember(Name = "states", Order = 1)]
		public  Versionable[] States
		{
			get
			{
				return _states;
			}
			set
			{
				_states = value;
			}
		}

		[DataMember(Name = "itemIds", Order = 2)]
		public  string[] ItemIds
		{
			get
			{
				return _itemIds;
			}
			set
			{
				_itemIds = value;
			}
		}

	}
}
