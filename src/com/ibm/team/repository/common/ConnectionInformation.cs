using System;
using System.Net;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// The settings of one server connection: where it is, how to sign in, and what to keep.
    /// Two instances are equal when all their settings are equal, so a copy taken before an edit
    /// tells whether the edit changed anything.
    /// </summary>
    public abstract class ConnectionInformation
    {
        /// <summary>
        /// Repository URIs are kept with this separator at the end.
        /// </summary>
        public const string SLASH_SEPARATOR = "/";

        /// <summary>
        /// Connection timeout in seconds used when none is given.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 480;

        /// <summary>
        /// How the client signs in. The parts of the client name the same kind in different
        /// words, so each kind has one value and several names: the names under a kind below are
        /// aliases with that kind's value. The value is what the preferences store.
        /// </summary>
        public enum AuthenticationType
        {
            /// <summary>
            /// User name and password, posted to the server's security check form. The default.
            /// </summary>
            BASIC = 0,
            Basic = BASIC,
            NONE = BASIC,
            NORMAL = BASIC,
            STANDARD = BASIC,
            PASSWORD = BASIC,
            USERNAME_PASSWORD = BASIC,
            UserNamePassword = BASIC,
            SECURITY_FORM = BASIC,

            /// <summary>
            /// A client certificate read from a file, protected by a password.
            /// </summary>
            CERTIFICATE = 1,
            PKI = CERTIFICATE,
            X509_CERTIFICATE = CERTIFICATE,
            SSL_CERTIFICATE = CERTIFICATE,
            SSLCertificate = CERTIFICATE,
            CertificateAuth = CERTIFICATE,
            TRUSTED = CERTIFICATE,

            /// <summary>
            /// A client certificate on a smart card, found in the personal certificate store.
            /// </summary>
            SMARTCARD = 2,
            SMART_CARD = SMARTCARD,
            SmartCard = SMARTCARD,
            PKI_ASSERTION = SMARTCARD,

            /// <summary>
            /// Kerberos with the shared Kerberos configuration; no password is kept.
            /// </summary>
            KERBEROS = 3,
            Kerberos = KERBEROS,
            GlobalKerberos = KERBEROS,
            INTEGRATED = KERBEROS,

            /// <summary>
            /// The Windows sign-in of the current user; no password is kept.
            /// </summary>
            WINDOWS_INTEGRATED = 4,
            WindowsIntegrated = WINDOWS_INTEGRATED,
            ECLIPSE_SSPI = WINDOWS_INTEGRATED,
            INTEGRATED_WITH_PASSWORD_FALLBACK = WINDOWS_INTEGRATED,

            /// <summary>
            /// The Windows sign-in of the current user over NTLM.
            /// </summary>
            ECLIPSE_NTLM = 5,

            /// <summary>
            /// A form sign-in whose user name and password are not asked for before the first try.
            /// </summary>
            FORM = 6,

            /// <summary>
            /// The security check form against a directory server.
            /// </summary>
            SECURITY_AD = 7,
        }

        private IWebProxy proxy;

        protected ConnectionInformation()
        {
            Name = string.Empty;
            AuthType = AuthenticationType.BASIC;
            ConnectionTimeout = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// Copies every setting of the other connection, including its proxy.
        /// </summary>
        protected ConnectionInformation(ConnectionInformation other)
        {
            RepositoryURI = other.RepositoryURI;
            Name = other.Name;
            AuthType = other.AuthType;
            LoginDisplayName = other.LoginDisplayName;
            Password = other.Password;
            SavePassword = other.SavePassword;
            AutoLogin = other.AutoLogin;
            ConnectionTimeout = other.ConnectionTimeout;
            CertificateLocation = other.CertificateLocation;
            CertificatePassword = other.CertificatePassword;
            ConnectionSmartCardInfo = other.ConnectionSmartCardInfo;
            KerberosConfiguration = other.KerberosConfiguration;
            IsOidcAuthentication = other.IsOidcAuthentication;
            proxy = other.proxy;
        }

        /// <summary>
        /// The repository URI as entered, normally ending with SLASH_SEPARATOR. It is the key of
        /// the connection in the client's cache and in the preferences.
        /// </summary>
        public string RepositoryURI { get; set; }

        /// <summary>
        /// The URI requests are sent to: RepositoryURI without the trailing separator.
        /// </summary>
        public string ConnectURI
        {
            get
            {
                if (RepositoryURI == null)
                    return null;
                return RepositoryURI.TrimEnd('/');
            }
        }

        /// <summary>
        /// The name the user gave the connection; empty when none was given (the preferences
        /// store no null value).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The name when one is given, the repository URI otherwise.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Name) ? RepositoryURI : Name; }
        }

        /// <summary>
        /// The name when one is given, the host of the repository URI otherwise.
        /// </summary>
        public string ShortName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                    return Name;
                Uri uri;
                if (RepositoryURI != null && Uri.TryCreate(RepositoryURI, UriKind.Absolute, out uri))
                    return uri.Host;
                return RepositoryURI;
            }
        }

        public AuthenticationType AuthType { get; set; }

        /// <summary>
        /// The user id used to sign in.
        /// </summary>
        public string LoginDisplayName { get; set; }

        /// <summary>
        /// Another name of LoginDisplayName.
        /// </summary>
        public string UserName
        {
            get { return LoginDisplayName; }
            set { LoginDisplayName = value; }
        }

        public string Password { get; set; }

        /// <summary>
        /// Whether the password (or certificate password, or smart card) is kept in the
        /// preferences.
        /// </summary>
        public bool SavePassword { get; set; }

        /// <summary>
        /// Whether the client signs in at start-up.
        /// </summary>
        public bool AutoLogin { get; set; }

        /// <summary>
        /// Timeout of the sign-in requests, in seconds.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Path of the certificate file for certificate sign-in.
        /// </summary>
        public string CertificateLocation { get; set; }

        public string CertificatePassword { get; set; }

        /// <summary>
        /// The smart card for smart card sign-in, or null.
        /// </summary>
        public SmartCardInfo ConnectionSmartCardInfo { get; set; }

        /// <summary>
        /// The alias of the smart card. Setting it selects the card with that alias and any public
        /// key; null clears the card.
        /// </summary>
        public string SmartCardAlias
        {
            get { return ConnectionSmartCardInfo == null ? null : ConnectionSmartCardInfo.Alias; }
            set
            {
                if (value == null)
                {
                    ConnectionSmartCardInfo = null;
                }
                else if (ConnectionSmartCardInfo == null || !string.Equals(ConnectionSmartCardInfo.Alias, value))
                {
                    ConnectionSmartCardInfo = SmartCardInfo.Create(value, value, null);
                }
            }
        }

        /// <summary>
        /// True when a smart card is selected by alias or by public key.
        /// </summary>
        public bool IsSmartCardInfoProvided()
        {
            return ConnectionSmartCardInfo != null
                && (!string.IsNullOrEmpty(ConnectionSmartCardInfo.Alias) || ConnectionSmartCardInfo.PublicKey != null);
        }

        public void ResetSmartCardInfo()
        {
            ConnectionSmartCardInfo = null;
        }

        /// <summary>
        /// The Kerberos configuration for Kerberos sign-in; the client sets the shared one.
        /// </summary>
        public SharedKerberosConfiguration KerberosConfiguration { get; set; }

        /// <summary>
        /// Set by the transport when the server answered the first request with an OpenID Connect
        /// challenge; such servers get no user name and password from the client.
        /// </summary>
        public bool IsOidcAuthentication { get; set; }

        /// <summary>
        /// The system proxy for the repository URI, or null when requests to it go direct.
        /// The same instance is kept, so credentials set on it stay for later requests.
        /// </summary>
        public IWebProxy OptionalProxy
        {
            get
            {
                Uri uri;
                if (RepositoryURI == null || !Uri.TryCreate(RepositoryURI, UriKind.Absolute, out uri))
                    return null;
                if (proxy == null)
                    proxy = WebRequest.GetSystemWebProxy();
                if (proxy == null || proxy.IsBypassed(uri))
                    return null;
                Uri proxyUri = proxy.GetProxy(uri);
                if (proxyUri == null || proxyUri == uri)
                    return null;
                return proxy;
            }
        }

        /// <summary>
        /// True when requests to the repository go through a proxy.
        /// </summary>
        public bool IsProxyEnabled
        {
            get { return OptionalProxy != null; }
        }

        /// <summary>
        /// The host of the proxy used for the repository URI, or null when there is none.
        /// </summary>
        public string ProxyHost
        {
            get
            {
                IWebProxy p = OptionalProxy;
                if (p == null)
                    return null;
                return p.GetProxy(new Uri(RepositoryURI)).Host;
            }
        }

        /// <summary>
        /// Gives the proxy the user's credentials; without a proxy nothing is done.
        /// </summary>
        public void SetProxyCredentials(string userId, string password)
        {
            IWebProxy p = OptionalProxy;
            if (p != null)
                p.Credentials = new NetworkCredential(userId, password);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            ConnectionInformation other = obj as ConnectionInformation;
            if (other == null || other.GetType() != GetType())
                return false;
            return string.Equals(RepositoryURI, other.RepositoryURI)
                && string.Equals(Name, other.Name)
                && AuthType == other.AuthType
                && string.Equals(LoginDisplayName, other.LoginDisplayName)
                && string.Equals(Password, other.Password)
                && SavePassword == other.SavePassword
                && AutoLogin == other.AutoLogin
                && ConnectionTimeout == other.ConnectionTimeout
                && string.Equals(CertificateLocation, other.CertificateLocation)
                && string.Equals(CertificatePassword, other.CertificatePassword)
                && Equals(ConnectionSmartCardInfo, other.ConnectionSmartCardInfo)
                && Equals(KerberosConfiguration, other.KerberosConfiguration);
        }

        public override int GetHashCode()
        {
            return RepositoryURI == null ? 0 : RepositoryURI.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
