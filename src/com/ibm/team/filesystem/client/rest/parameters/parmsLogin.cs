/*
 * Sign-in parameters for one repository URL, holding a user ID with password or password file,
 * certificate, smart card, Kerberos and integrated Windows options, a connection timeout and proxy
 * settings.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
	[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLogin")]
	public class ParmsLogin : IValidatingParameterWrapper
	{
		public string repositoryUrl;
		public string name;
		public string userId;
		public string password;
		public string passwordFile;
		public string certificateFile;
		public System.Nullable<bool> smartCard;
		/// <summary>
		/// sbyte holds signed bytes, so key bytes above 127 appear as negative values.
		/// </summary>
		public sbyte[] smartCardPublicKey;
		public System.Nullable<bool> kerberos;
		public string kerberosConfigPath;
		public string kerberosKdc;
		public string kerberosRealm;
		/// <summary>
		/// Timeout in seconds; null leaves it unset.
		/// </summary>
		public System.Nullable<int> connectionTimeoutInSeconds;
		public string proxyHost;
		public System.Nullable<int> proxyPort;
		public string proxyUserName;
		public string proxyPassword;
		public System.Nullable<bool> integratedWindows;
	}
}
