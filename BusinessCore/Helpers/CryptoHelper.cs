using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TELTATRA.BusinessCore.Helpers
{
    /// <summary>
    /// Reversible encryption of secrets kept in the data file (AES, a random IV in front of each cipher text, Base64).
    /// </summary>
    public static class CryptoHelper
    {
        private static readonly byte[] Key = new Rfc2898DeriveBytes("TELTATRA.BusinessCore.CryptoHelper", Encoding.UTF8.GetBytes("TELTATRA-salt"), 10000).GetBytes(32);

        public static string EncryptString(string plainText)
        {
            if (plainText == null)
                return null;
            using (var aes = Aes.Create())
            using (var output = new MemoryStream())
            {
                aes.Key = Key;
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecryptString(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            var data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length));
                }
            }
        }
    }
}
