/*
 * Wraps an X509Certificate2 for display and comparison. The name, alias and key bytes are read
 * from the wrapped certificate on each access. Equality and hashing both delegate to the
 * certificate, so two wrappers around equal certificates match. The certificate must not be null,
 * since every member dereferences it.
 */
using System;
using System.Security.Cryptography.X509Certificates;


namespace com.ibm.team.foundation.core.encryption
{
    public class CertificateWrapper
    {
        private readonly X509Certificate2 _certificate;

        public string DisplayName
        {
            get
            {
                // A certificate with a null or empty friendly name is shown by its subject name
                // instead.
                if (!string.IsNullOrEmpty(Certificate.FriendlyName))
                    return Certificate.FriendlyName;
                else
                    return Certificate.Subject;
            }
        }

        /// <summary>
        /// Unlike DisplayName, this has no fallback and may be empty.
        /// </summary>
        public string Alias
        {
            get { return Certificate.FriendlyName; }
        }

        public byte[] PublicKey
        {
            // Raw encoded bytes of the public key value, without the algorithm parameters.
            get { return Certificate.PublicKey.EncodedKeyValue.RawData; }
        }

        public X509Certificate2 Certificate
        {
            get { return _certificate; }
        }

        public CertificateWrapper(X509Certificate2 certificate)
        {
            this._certificate = certificate;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Reference check first, so the same wrapper compares equal without touching the
            // certificate.
            if (obj == this) return true;
            CertificateWrapper ext = obj as CertificateWrapper;
            if (ext == null) return false;
            return Certificate.Equals(ext.Certificate);
        }

        public override int GetHashCode()
        {
            return Certificate.GetHashCode();
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
