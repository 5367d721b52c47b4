namespace com.ibm.team.repository.common
{
    /// <summary>
    /// The Kerberos settings shared by every connection that signs in with Kerberos.
    /// </summary>
    public class SharedKerberosConfiguration
    {
        public string KerberosConfigFile { get; set; }

        public string KerberosKDC { get; set; }

        public string KerberosRealm { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            SharedKerberosConfiguration other = obj as SharedKerberosConfiguration;
            if (other == null)
                return false;
            return string.Equals(KerberosConfigFile, other.KerberosConfigFile)
                && string.Equals(KerberosKDC, other.KerberosKDC)
                && string.Equals(KerberosRealm, other.KerberosRealm);
        }

        /// <summary>
        /// Hashes the realm alone. Objects equal under Equals have the same realm, so they get the
        /// same hash. A null realm hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return KerberosRealm == null ? 0 : KerberosRealm.GetHashCode();
        }
    }
}
