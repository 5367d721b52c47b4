/*
 * A versionable file record that adds an executable flag, a content descriptor and a last-modified
 * string to the inherited versionable fields.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem {
	[DataContract(Namespace="com.ibm.team.filesystem")]
	public class FileItem : com.ibm.team.scm.Versionable, IFileItemHandle {
		[DataMember(Name="executable",Order=1)]
		public bool Executable { get; set; }
		[DataMember(Name="content",Order=2)]
		public com.ibm.team.repository.Content Content { get; set; }
		[DataMember(Name="lastModified",Order=3)]
		public string LastModified { get; set; }
	}
}
