/*
 * Maps a string key to a versionable handle; value is serialized before key because of their Order
 * settings.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class FolderEntry : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "value", Order = 1)]
		public IVersionableHandle Value
		{
			get;
			set;
		}

		[DataMember(Name = "key", Order = 2)]
		public string Key
		{
			get;
			set;
		}
	}
}
