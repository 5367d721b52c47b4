using com.ibm.team.foundation.core.encryption;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Identifies the certificate of a smart card in the personal certificate store by alias and
    /// public key. Two instances are equal when the store lookup would take them for the same
    /// certificate.
    /// </summary>
    public class SmartCardInfo
    {
        private SmartCardInfo(string alias, string displayName, byte[] publicKey)
        {
            Alias = alias;
            DisplayName = displayName;
            PublicKey = publicKey;
        }

        /// <summary>
        /// The friendly name of the certificate; may be empty.
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// The name shown for the card: the friendly name, or the subject when there is none.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// The encoded public key of the certificate, or null to match by alias only.
        /// </summary>
        public byte[] PublicKey { get; private set; }

        public static SmartCardInfo Create(string alias, string displayName, byte[] publicKey)
        {
            return new SmartCardInfo(alias, displayName, publicKey);
        }

        /// <summary>
        /// The card of a certificate from the store; null for null.
        /// </summary>
        public static SmartCardInfo Create(CertificateWrapper certificate)
        {
            if (certificate == null)
                return null;
            return new SmartCardInfo(certificate.Alias, certificate.DisplayName, certificate.PublicKey);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            SmartCardInfo other = obj as SmartCardInfo;
            if (other == null)
                return false;
            return CertificateUtil.CompareCertificateParms(Alias, PublicKey, other.Alias, other.PublicKey);
        }

        public override int GetHashCode()
        {
            return Alias == null ? 0 : Alias.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
