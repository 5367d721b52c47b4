/*
 * Collects folder entries in one array; a null array and an empty array are serialized
 * differently.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class FolderEntryReport : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "entries", Order = 1)]
		public FolderEntry[] Entries
		{
			get;
			set;
		}
	}
}
