using System;
using System.Security.Cryptography;
using System.Text;

namespace MsgViewer
{
    public static class Security
    {
        /// <summary>
        /// Decrypts one line of the product config file: base64 text of a 16-byte IV followed by AES-CBC cipher
        /// text, with the key made from the SHA-256 of strKey. A line that is not such text throws.
        /// </summary>
        public static string Decrypt(string strCipherText, string strKey)
        {
            byte[] bData = Convert.FromBase64String(strCipherText);

            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(strKey));
                aes.IV = bData.AsSpan(0, 16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(bData.AsSpan(16), aes.IV));
            }
        }
    }
}
