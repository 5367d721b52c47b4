/*
 * Reads and writes the saved settings of repository connections in a user preferences store, one
 * record per repository under the repository category, keyed by its URI. StoreRepository writes
 * the common fields plus those of the connection's authentication type, encrypts secrets when
 * saving is enabled, and saves the store. LoadRepositoriesFromPreferences reverses this: it
 * decrypts the secrets and asks the owning TeamRepositoryClient to build a shared repository from
 * each record. It logs and skips records whose values fail to parse. RemoveRepository and
 * DeletePreferences drop records and save immediately.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.encryption;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.internalimpl {
	/// <summary>
	/// Manages a preferences store of connected repositories on local machine.
	/// </summary>
	public class TeamRepositoryPersistenceManager {
		/// <summary>
		/// This is the store name the internal constructor uses.
		/// </summary>
		private String DEFAULT_REPOSITORY_PREFS = "repository.prefs";
		private string fileName;
		private UserPreferences repositoryPreferences;
		private TeamRepositoryClient repositoryClient;
		/// <summary>
		/// These strings are the category and attribute keys shared by load and store. Renaming one
		/// means values saved under the old name are no longer found on load.
		/// </summary>
		private String REPOSITORY = "repository";
		private String SAVEPASSWORD = "savepassword";
		private String AUTOLOGIN = "autologin";
		private String CONNECTIONTIMEOUT = "connectiontimeout";
		private String NAME = "name";
		private String PASSWORD = "password";
		private String USERNAME = "username";
		private String UUID = "uuid";
		private String AUTHTYPE = "authtype";
		private String CERTIFICATE_LOCATION = "certificatelocation";
		private String CERTIFICATE_PASSWORD = "certificatepassword";
		private String SMARTCARDALIAS = "smartcardalias";
		private string SMARTCARDISPLAYNAME = "smartcardname";
		private string SMARTCARDPUBLICKEY = "smartcardkey";
		private String KERBEROSREALM = "kerberosrealm";
		private String KERBEROSKDC = "kerberoskdc";
		private String KERBEROSCONFIGFILE = "kerberosconfigfile";
		/// <summary>
		/// Creates a preference store with the default name of repository.prefs.
		/// </summary>
		internal TeamRepositoryPersistenceManager( TeamRepositoryClient client )
		{
			this.fileName = DEFAULT_REPOSITORY_PREFS;
			repositoryClient = client;
			this.InitializePreferences( fileName );
		}

		private void InitializePreferences( string fileName )
		{
			// Every other method reads the store through this field, so both constructors set it
			// before returning.
			this.repositoryPreferences = UserPreferences.GetCurrentPreferences( fileName );
		}

		/// <summary>
		/// Creates a preference store with a specified name.
		/// </summary>
		/// <param name="fileName">name of file to read</param>
		public TeamRepositoryPersistenceManager( String fileName , TeamRepositoryClient client )
		{
			this.fileName = fileName;
			repositoryClient = client;
			InitializePreferences( fileName );
		}

		internal ITeamRepository[] LoadRepositoriesFromPreferences()
		{
			// Fetches every record in the category. The list is sized to that count, but skipped
			// entries make the returned array shorter.
			UserPreference[] prefs = repositoryPreferences.GetPreferences( REPOSITORY );
			List<ITeamRepository> repos = new List<ITeamRepository>( prefs.Length );
			for ( int i = 0 ; i < prefs.Length ; i++ ) {
				try {
					// These three values must parse. A missing value makes bool.Parse throw
					// ArgumentNullException, "yes" throws FormatException, and a timeout of
					// 99999999999 throws OverflowException. The catches below log each of these
					// and skip the entry.
					TeamRepositoryConnectionInfo connInfo = new TeamRepositoryConnectionInfo {
						AutoLogin = bool.Parse( prefs[ i ].Get( AUTOLOGIN ) ) ,
						SavePassword = bool.Parse( prefs[ i ].Get( SAVEPASSWORD ) ) ,
						ConnectionTimeout = Int32.Parse( prefs[ i ].Get( CONNECTIONTIMEOUT ) ) , Name = prefs[ i ].Get( NAME ) , };

					string authType = prefs[ i ].Get( AUTHTYPE );
					if ( authType != null ) {
						// StoreRepository writes the numeric enum value, so "2" casts back to the
						// member whose value is 2. Non-numeric text throws FormatException.
						connInfo.AuthType = ( ConnectionInformation.AuthenticationType ) Int32.Parse( authType );
					}
					else {
						// if AuthType is not set in the prefs consider this as a legacy preferences
						connInfo.AuthType = ConnectionInformation.AuthenticationType.Basic;
					}

					if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.Basic ) {
						// The secret is decrypted only when saving was enabled; otherwise Password
						// stays unset.
						if ( connInfo.SavePassword ) {
							connInfo.Password = DataEncryption.DecryptRijndael( prefs[ i ].Get( PASSWORD ) );
						}
						connInfo.LoginDisplayName = prefs[ i ].Get( USERNAME );
					}
					else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.CertificateAuth ) {
						if ( connInfo.SavePassword ) {
							connInfo.CertificatePassword = DataEncryption.DecryptRijndael( prefs[ i ].Get( CERTIFICATE_PASSWORD ) );
						}
						connInfo.CertificateLocation = prefs[ i ].Get( CERTIFICATE_LOCATION );

						String username = prefs[ i ].Get( USERNAME );
						// For non-basic types the username is optional, so an empty value leaves
						// LoginDisplayName unset.
						if ( !String.IsNullOrEmpty( username ) ) {
							connInfo.LoginDisplayName = username;
						}
					}
					else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.SmartCard ) {
						// copy over the smart card information that was persisted
						if ( connInfo.SavePassword ) {
							// The alias stays empty when none was stored. StoreRepository writes
							// an empty string in that case, and that value is not decrypted.
							string decryptedAlias = String.Empty;
							string alias = prefs[ i ].Get( SMARTCARDALIAS );
							if ( !String.IsNullOrEmpty( alias ) ) {
								decryptedAlias = DataEncryption.DecryptRijndael( prefs[ i ].Get( SMARTCARDALIAS ) );
							}

							// If the decrypted display name is null or empty, the alias stands in
							// for it.
							string scName = DataEncryption.DecryptRijndael( prefs[ i ].Get( SMARTCARDISPLAYNAME ) );
							if ( string.IsNullOrEmpty( scName ) ) {
								scName = decryptedAlias;
							}

							byte[] pk = null;
							string scPk = prefs[ i ].Get( SMARTCARDPUBLICKEY );
							if ( !string.IsNullOrEmpty( scPk ) ) {
								// The key is stored as encrypted Base64 text: it is decrypted
								// first, then decoded to bytes. Malformed Base64 throws
								// FormatException, and the entry is skipped.
								string pkBase64 = DataEncryption.DecryptRijndael( scPk );
								pk = Convert.FromBase64String( pkBase64 );
							}

							connInfo.ConnectionSmartCardInfo = SmartCardInfo.Create( decryptedAlias, scName, pk );
						}

						string username = prefs[ i ].Get( USERNAME );
						if ( !String.IsNullOrEmpty( username ) ) {
							connInfo.LoginDisplayName = username;
						}
					}
					else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.GlobalKerberos ||
						 connInfo.AuthType == ConnectionInformation.AuthenticationType.Kerberos ) {
						string username = prefs[ i ].Get( USERNAME );
						if ( !String.IsNullOrEmpty( username ) ) {
							connInfo.LoginDisplayName = username;
						}
					}
					// The record id is the repository URI that StoreRepository keyed it under.
					connInfo.RepositoryURI = prefs[ i ].Id;
					string uuid = prefs[ i ].Get( UUID );
					// Records written while the repository id was empty carry no UUID, so they
					// receive TeamRepository.UNKNOWN_UUID.
					if ( uuid == null ) {
						uuid = TeamRepository.UNKNOWN_UUID;
					}

					// Building the repository is left to the owning client, which receives the id
					// and the settings rebuilt above.
					ITeamRepository repository = repositoryClient.CreateSharedTeamRepositoryFromPreferences( uuid , connInfo );
					repos.Add( repository );
				}
				catch ( FormatException e ) {
					RTCTrace.Msg( System.Diagnostics.TraceLevel.Warning , string.Format( "Could not restore repository {0}: {1}" , prefs[ i ].Id , e ) );
				}
				catch ( ArgumentException e ) {
					RTCTrace.Msg( System.Diagnostics.TraceLevel.Warning , string.Format( "Could not restore repository {0}: {1}" , prefs[ i ].Id , e ) );
				}
				catch ( OverflowException e ) {
					RTCTrace.Msg( System.Diagnostics.TraceLevel.Warning , string.Format( "Could not restore repository {0}: {1}" , prefs[ i ].Id , e ) );
				}
			}
			return repos.ToArray();
		}

		public bool GetSavePassword( string repositoryURI )
		{
			// Expects a record for the URI whose value reads "True" or "False". bool.Parse accepts
			// either case and throws on anything else.
			UserPreference prefs = repositoryPreferences.GetPreferences( REPOSITORY , repositoryURI );
			bool savePassword = bool.Parse( prefs.Get( SAVEPASSWORD ) );
			return savePassword;
		}

		public bool GetAutoLogin( string repositoryURI )
		{
			// Same lookup as GetSavePassword, but it reads the auto-login value.
			UserPreference prefs = repositoryPreferences.GetPreferences( REPOSITORY , repositoryURI );
			bool savePassword = bool.Parse( prefs.Get( AUTOLOGIN ) );
			return savePassword;
		}

		public void StoreRepository( ITeamRepository repository )
		{
			ConnectionInformation connInfo = repository.ConnectionInfo;
			// Reuses an existing record for the URI, so keys not rewritten below keep their
			// earlier values, including those of a previous authentication type.
			UserPreference prefs = repositoryPreferences.GetPreferences( REPOSITORY , connInfo.RepositoryURI );
			bool isNew = prefs == null;
			if ( isNew ) {
				prefs = new UserPreference( REPOSITORY , connInfo.RepositoryURI );
			}
			// bool.ToString writes "True" or "False", which the bool.Parse calls on load read
			// back.
			prefs.Put( AUTOLOGIN , connInfo.AutoLogin.ToString() );
			prefs.Put( SAVEPASSWORD , connInfo.SavePassword.ToString() );
			prefs.Put( CONNECTIONTIMEOUT , connInfo.ConnectionTimeout.ToString() );
			prefs.Put( NAME , connInfo.Name );
			// The "d" format writes the numeric enum value, which the load code parses with
			// Int32.Parse and casts back.
			prefs.Put( AUTHTYPE , connInfo.AuthType.ToString( "d" ) );

			if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.Basic ) {
				if ( connInfo.SavePassword ) {
					// When the helper returns null, nothing is written and any earlier stored
					// password stays.
					string password = DataEncryption.EncryptRijndael( connInfo.Password );
					if ( password != null ) {
						prefs.Put( PASSWORD , password );
					}
				}
				else {
					// Turning password saving off erases the stored password for this record.
					prefs.Remove( PASSWORD );
				}
				prefs.Put( USERNAME , connInfo.LoginDisplayName );
			}
			else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.CertificateAuth ) {
				if ( connInfo.SavePassword ) {
					string password = DataEncryption.EncryptRijndael( connInfo.CertificatePassword );
					if ( password != null ) {
						prefs.Put( CERTIFICATE_PASSWORD , password );
					}
				}
				else {
					// The same removal applies to the certificate password.
					prefs.Remove( CERTIFICATE_PASSWORD );
				}
				prefs.Put( CERTIFICATE_LOCATION , connInfo.CertificateLocation );

				if ( !String.IsNullOrEmpty( connInfo.LoginDisplayName ) ) {
					prefs.Put( USERNAME , connInfo.LoginDisplayName );
				}
			}
			else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.SmartCard ) {
				if ( connInfo.SavePassword ) {
					// A missing alias is stored as an empty string, which the load code treats as
					// no alias.
					if ( !string.IsNullOrEmpty( connInfo.ConnectionSmartCardInfo.Alias ) ) {
						string alias = DataEncryption.EncryptRijndael( connInfo.ConnectionSmartCardInfo.Alias );
						if ( alias != null ) {
							prefs.Put( SMARTCARDALIAS , alias );
						}
					}
					else {
						prefs.Put( SMARTCARDALIAS , String.Empty );
					}
					string displayName = DataEncryption.EncryptRijndael( connInfo.ConnectionSmartCardInfo.DisplayName );
					if ( displayName != null ) {
						prefs.Put( SMARTCARDISPLAYNAME , displayName );
					}
					if ( connInfo.ConnectionSmartCardInfo.PublicKey != null ) {
						// The key bytes become Base64 text before encryption, because the record
						// stores strings. Load decodes them in the reverse order.
						String certsBase64 = Convert.ToBase64String( connInfo.ConnectionSmartCardInfo.PublicKey );
						string certificates = DataEncryption.EncryptRijndael( certsBase64 );
						if ( certificates != null ) {
							prefs.Put( SMARTCARDPUBLICKEY , certificates );
						}
					}
				}

				// An empty username writes nothing, so a previously stored one is kept.
				if ( !String.IsNullOrEmpty( connInfo.LoginDisplayName ) ) {
					prefs.Put( USERNAME , connInfo.LoginDisplayName );
				}
			}
			else if ( connInfo.AuthType == ConnectionInformation.AuthenticationType.GlobalKerberos ||
						 connInfo.AuthType == ConnectionInformation.AuthenticationType.Kerberos ) {
				if ( !String.IsNullOrEmpty( connInfo.LoginDisplayName ) ) {
					prefs.Put( USERNAME , connInfo.LoginDisplayName );
				}
			}

			// An empty repository id leaves any previously stored UUID unchanged.
			if ( !string.IsNullOrEmpty( repository.RepositoryId ) ) {
				prefs.Put( UUID , repository.RepositoryId );
			}

			// The record goes back to the store for both new and existing entries, then the store
			// is saved.
			repositoryPreferences.UpdatePreference( prefs );
			repositoryPreferences.Save();
		}

		public void RemoveRepository( ITeamRepository repository )
		{
			ConnectionInformation connInfo = repository.ConnectionInfo;
			// The record is keyed by the repository URI, the same key StoreRepository used.
			repositoryPreferences.RemovePreference( REPOSITORY , connInfo.RepositoryURI );
			repositoryPreferences.Save();
		}

		public void DeletePreferences()
		{
			// As with the other mutating methods, Save follows at once, so each call is persisted
			// on its own rather than batched.
			repositoryPreferences.DeletePreferences();
			repositoryPreferences.Save();
		}
	}
}
