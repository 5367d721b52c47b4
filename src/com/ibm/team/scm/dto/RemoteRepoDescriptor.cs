/*
 * Extends the remote descriptor with an auth token, the server certificate's signature and the
 * name of its signature algorithm.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.scm;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class RemoteRepoDescriptor : RemoteDescriptor
	{
		[DataMember(Name = "authToken", Order = 1)]
		public ScmAuthToken AuthToken
		{
			get;
			set;
		}

		[DataMember(Name = "serverCertificateSignatureAlgorithm", Order = 2)]
		public string ServerCertificateSignatureAlgorithm
		{
			get;
			set;
		}

		/// <summary>
		/// In the data contract output, the signature bytes are serialized as a base64 string.
		/// </summary>
		[DataMember(Name = "serverCertificateSignature", Order = 3)]
		public byte[] ServerCertificateSignature
		{
			get;
			set;
		}
	}
}
