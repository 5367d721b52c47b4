/*
 * Wraps only an array of versionable handles so that it can be sent as one serializable request
 * parameter.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentizedFetchParameter", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentizedFetchParameter : com.ibm.team.repository.dtos.Value
	{
		private IVersionableHandle[] _handles;

		[DataMember(Name = "handles", Order = 1)]
		public  IVersionableHandle[] Handles
		{
			get
			{
				return _handles;
			}
			set
			{
				_handles = value;
			}
		}

	}
}
