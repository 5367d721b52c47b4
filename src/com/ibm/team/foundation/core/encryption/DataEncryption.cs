using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace com.ibm.team.foundation.core.encryption
{
    /// <summary>
    /// Class providing static methods for data encryption
    /// </summary>
    public class DataEncryption
    {


        /// <summary>
        /// Extra entropy for protecting the data
        /// </summary>
        static byte[] optionalEntropy = { 0x00, 0x00, 0x00, 0x00, 0x00
        };
        /// <summary>
        /// Password input for key derivation. Encrypt and decrypt must use the same value or
        /// existing data can no longer be read.
        /// </summary>
        static string RTCNET = "RTCNET";

        /// <summary>
        /// Enrypts the password used for connecting to the repository using the 
        /// DPAPI encryption(failsafe store)
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public static string EncryptPassword(string password)
        {
            // UTF-16 bytes; DecryptPassword must decode with the same encoding.
            byte[] cleanData = System.Text.Encoding.Unicode.GetBytes(password);//encode the password to byte[]

            // The LocalMachine scope ties the output to this machine: it cannot be decrypted on
            // another one. The entropy passed here must also be used to unprotect.
            byte[] encPassword = ProtectedData.Protect(cleanData, optionalEntropy, DataProtectionScope.LocalMachine);//DPAPI encryption (failsafe)

            return Convert.ToBase64String(encPassword);//return the encoded password as a string
        }

        /// <summary>
        /// Decrypts the password used for connecting to the repository, using dpapi 
        /// </summary>
        /// <param name="encryptedPassword">The encrypted password that needs 
        /// to be decoded</param>
        /// <returns></returns>
        public static string DecryptPassword(string encryptedPassword)
        {
            // Runs outside the try, so text that is not valid Base64 throws FormatException to the
            // caller, while a failed unprotect returns null.
            byte[] encPassword = Convert.FromBase64String(encryptedPassword);

            try
            {
                byte[] decPassword = ProtectedData.Unprotect(encPassword, optionalEntropy, DataProtectionScope.LocalMachine);

                return System.Text.Encoding.Unicode.GetString(decPassword);
            }
            catch (Exception)
            {
            }
            return null;
        }

        #region RijndaelEncryptionAlgorithm
              
        /// <summary>
        /// Encrypts the data using the Rijndael Encryption Algorithm
        /// </summary>
        /// <param name="data">Data that you want to encrypt</param>
        public static string EncryptRijndael(string data)
        {

            try
            {
                // Null and empty input both give null, so an empty string does not survive a round
                // trip.
                if (data == null || data.Length == 0)
                    return null;

                byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(data);

                MemoryStream ms = new MemoryStream();

                Rijndael alg = Rijndael.Create();

                PasswordDeriveBytes pdb = new PasswordDeriveBytes(RTCNET, new byte[] {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                });

                // Key then IV come from one derivation stream, 32 bytes then the next 16.
                // DecryptRijndael must ask in the same order and sizes, or it gets a different key
                // and IV.
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

                cs.Write(clearBytes, 0, clearBytes.Length);

                // Closing flushes the final padded block into the memory stream. Without it the
                // output is short and cannot be decrypted. For example, 3 characters become 6
                // bytes, which pad to one 16-byte block and encode as 24 Base64 characters.
                cs.Close();

                byte[] encryptedData = ms.ToArray();

                return Convert.ToBase64String(encryptedData);

            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
       
        }

        /// <summary>
        /// Decrypts the data using the Rijndael Encryption Algorithm.
        /// </summary>
        /// <param name="encryptedData">Data that needs to be decrypted.</param>
        public static string DecryptRijndael(string encryptedData)
        {
            try
            {
                // Only null is rejected here. Invalid Base64 raises FormatException, which is not
                // caught below, so it reaches the caller.
                if (encryptedData == null)
                    return null;

                byte[] cipherBytes = Convert.FromBase64String(encryptedData);

                MemoryStream ms = new MemoryStream();

                Rijndael alg = Rijndael.Create();

                PasswordDeriveBytes pdb = new PasswordDeriveBytes(RTCNET, new byte[] {
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
                });

                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);

                CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

                cs.Write(cipherBytes, 0, cipherBytes.Length);

                // Wrong key material or bad padding surface here as CryptographicException and
                // become null.
                cs.Close();

                byte[] decryptedData = ms.ToArray();

                return System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        #endregion
    }
}
