using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.resources;
using com.ibm.team.RTC.NET.diagnostic;
using System.Linq;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Loads certificates from key files or from the current user's personal store. Read failures
    /// are logged, then either rethrown as CertificateNotFoundException or reported as null or
    /// empty.
    /// </summary>
    public static class CertificateUtil
    {

        /// <summary>
        /// Load a certificate with its private key from a pfx or p12 file
        /// </summary>        
        /// <param name="filepath">Path to .pfx or .p12 key file</param>        
        /// <param name="password">Password used to protect private key of cert file</param>
        /// <returns>X509Certificate2 object containing the private key</returns>
        public static X509Certificate2 GetCertificate(String filepath, String password)
        {
            try
            {
                // A wrong password or an unreadable file raises CryptographicException here.
                return new X509Certificate2(filepath, password);
            }
            catch (CryptographicException ce)
            {
                // The resource text comes first and the inner exception message after it, joined
                // by ". ".
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertFile, ce.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                // Wraps the crypto error so callers only have to handle
                // CertificateNotFoundException.
                throw new CertificateNotFoundException(msg);
            }
        }

        /// <summary>
        /// Search Personal Certificate Store and match the key of the certificate to the argument alias and public key byte array
        /// </summary>        
        /// <param name="alias">Selected certificate alias, may be null</param>
        /// <param name="publicKey">Selected public key byte array, may be null</param>
        /// <returns>X509Certificate2 object containing matching private key</returns>
        public static CertificateWrapper GetCertificateFromPersonalStore(String alias, byte[] publicKey)
        {
            // This always searches CurrentUser\My.
            return GetCertificateFromStore(StoreName.My, StoreLocation.CurrentUser, alias, publicKey);
        }


        /// <summary>
        /// Search Personal Certificate Store and match the key of the certificate to the argument alias and public key byte array
        /// </summary>        
        /// <param name="storeName">Store name</param>
        /// <param name="loc">Store location</param>
        /// <param name="alias">Selected certificate alias, may be null</param>
        /// <param name="publicKey">Selected public key byte array  , may be null</param>
        /// <returns>X509Certificate2 object containing matching private key</returns>
        public static CertificateWrapper GetCertificateFromStore(StoreName storeName, StoreLocation loc, String alias, byte[] publicKey)
        {
            // Get the certs with private key
            IList<X509Certificate2> certs;

            // The storeName and loc parameters are not used: the search always reads the current
            // user's personal store, because GetPersonalCertificatesFromStore opens a fixed store.
            try
            {
                // filter certs
                certs = GetPersonalCertificatesFromStore();

                // A null result means the store read failed and was already logged. That is
                // reported as null, the same as "no match", rather than thrown.
                if (certs == null)
                {
                    return null;
                }
                // Returns the first match in store enumeration order, so with several matching
                // certificates the order decides which one wins.
                foreach (X509Certificate2 cert in certs)
                {
                    var certWrap = new CertificateWrapper(cert);

                    // When alias and key are both null or empty, nothing matches and the method
                    // returns null.
                    if (CompareCertificateParms(alias, publicKey, certWrap.Alias, certWrap.PublicKey))
                    {
                        {
                            return certWrap;
                        }
                    }
                }
            }
            catch (CryptographicException ce)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, ce.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                throw new CertificateNotFoundException(msg);
            }
            catch (SecurityException se)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, se.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                throw new CertificateNotFoundException(msg);
            }
            catch (ArgumentException ae)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, ae.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                throw new CertificateNotFoundException(msg);
            }
            // Reached when no certificate with a private key matches.
            return null;


        }

        /// <summary>
        /// Filter certificates by those that have private key
        /// </summary>        
        /// <returns>List of certificates that match criteria</returns>
        private static IList<X509Certificate2> GetPersonalCertificatesFromStore()
        {
            // Only CurrentUser\My is read, and only certificates that hold a private key are kept.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

            var certList = new List<X509Certificate2>();
            try
            {
                // Read-only access is enough for enumerating, and Close in finally releases the
                // handle on every path.
                store.Open(OpenFlags.ReadOnly);

                // Filter certificates for those with private keys
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (cert.HasPrivateKey)
                    {
                        certList.Add(cert);
                    }
                }
                return certList;
            }
            catch (CryptographicException ce)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, ce.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                // Errors return null instead of throwing, so callers have to treat null as a
                // failed read, not an empty store.
                return null;
            }
            catch (SecurityException se)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, se.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                return null;
            }
            catch (ArgumentException ae)
            {
                string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, ae.Message);
                RTCTrace.Msg(TraceLevel.Error, msg);
                return null;
            }
            finally
            {
                store.Close();
            }


        }

        /// <summary>
        /// Get all certificate aliases from cert store for use in cert selection list
        /// </summary>        
        /// <returns>Certificate aliases that have private keys</returns>
        public static IList<CertificateWrapper> GetPersonalAliasesFromStore()
        {

            // On a failed store read the list comes back empty, never null, so a selection list
            // can bind to it directly.
            var certWrapList = new List<CertificateWrapper>();
            var certs = GetPersonalCertificatesFromStore();
            if (certs != null)
            {
                foreach (X509Certificate2 cert in certs)
                {
                    certWrapList.Add(new CertificateWrapper(cert));
                }
                return certWrapList;
            }
            else
            {
                return certWrapList;
            }
        }

        /// <summary>
        /// Get a DER encoded jcomplaint Certificate out of the certificate store and optionally match it against the supplied alias and/or public key byte array
        /// </summary>
        /// <param name="alias">Matching certificate (optional)</param>
        /// <param name="publicKey">Public key byte array representing the matching certificate (optional)</param>
        /// <returns></returns>
        public static sbyte[] GetJComplaintEncodedCertificate(String alias, byte[] publicKey)
        {
            // Lookup errors from the store search propagate as CertificateNotFoundException. A
            // failure during export is only logged and gives null.
            CertificateWrapper certificate = GetCertificateFromPersonalStore(alias, publicKey);
            if (certificate != null)
            {
                byte[] data;
                try
                {
                    // X509ContentType.Cert exports only the DER-encoded public certificate,
                    // without the private key.
                    data = certificate.Certificate.Export(X509ContentType.Cert);
                    // Each byte is reinterpreted as signed, for example 0xFF becomes -1 and 0x30
                    // stays 48.
                    sbyte[] result = ConvertToSByte(data);
                    return result;
                }
                catch (CryptographicException ce)
                {
                    string msg = string.Format("{0}. {1}", CoreResources.ErrorReadingFromCertStore, ce.Message);
                    RTCTrace.Msg(TraceLevel.Error, msg);

                }

            }
            // Supplied certificate either null or not found
            return null;
        }
        /// <summary>
        /// Compare byte key byte arrays for certificates
        /// </summary>
        /// <param name="p1">First key byte array</param>
        /// <param name="p2">Second key byte array</param>
        /// <returns></returns>
        public static Boolean ComparePublicKeyBytes(byte[] p1, byte[] p2)
        {
            // Two nulls count as equal, while a null and a non-null array count as unequal.
            if (p1 == null && p2 == null) return true;
            if (p1 == null || p2 == null) return false;
            // A length mismatch returns false before the loop starts, so the index is always in
            // range for both arrays.
            if (p1.Length != p2.Length) return false;

            // The loop exits at the first differing byte.
            for (int i = 0; i < p1.Length; i++)
            {
                if (p1[i] != p2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compare alias and public key byte array
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="publicKey"></param>
        /// <param name="aliasOther"></param>
        /// <param name="publicKeyOther"></param>
        /// <returns></returns>
        public static Boolean CompareCertificateParms(String alias, byte[] publicKey, String aliasOther, byte[] publicKeyOther)
        {
            //  Both parms not null match alias and publicKey
            if (!String.IsNullOrEmpty(alias) && publicKey != null && alias.Equals(aliasOther) && ComparePublicKeyBytes(publicKey, publicKeyOther))
            {
                return true;
            }
            // first parm not null match private key alias onlyToo
            if (!String.IsNullOrEmpty(alias) && publicKey == null && alias.Equals(aliasOther))
            {
                return true;
            }

            // match public key only
            if (String.IsNullOrEmpty(alias) && publicKey != null && ComparePublicKeyBytes(publicKey, publicKeyOther))
            {
                return true;
            }

            // When neither alias nor key is supplied, there is no match.
            return false;

        }

        private static sbyte[] ConvertToSByte(byte[] incoming)
        {
            // The output has the same length as the input, and the values are reinterpreted
            // without checks, since a byte to sbyte cast does not throw outside a checked context.
            sbyte[] outgoing = new sbyte[incoming.Length];
            for (int i = 0; i < incoming.Length; i++)
            {
                outgoing[i] = (sbyte)incoming[i];
            }

            return outgoing;
        }
    }
}
