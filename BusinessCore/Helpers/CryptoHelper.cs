using System;
using System.Security.Cryptography;
using System.Text;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// Reversible encryption of secrets kept in the data file (Base64): the machine's data protection keeps the key, so no key is
    /// in the program or the data file, and the module and its configuration tool on one machine read each other's secrets.
    /// </summary>
    public static class CryptoHelper
    {
        public static string EncryptString(string plainText)
        {
            if (plainText == null)
                return null;
            // LocalMachine scope lets any account on this machine decrypt the result. On another
            // machine it cannot be read.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.LocalMachine));
        }

        public static string DecryptString(string cipherText)
        {
            // Null and empty text come back unchanged. Text not protected on this machine makes
            // Unprotect throw.
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(cipherText), null, DataProtectionScope.LocalMachine));
        }
    }
}
