using System;
using System.Security.Cryptography;
using System.Text;

namespace CryptoHelper
{
    public static class HashHelper
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text as uppercase hex without separators, 64 characters.
        /// </summary>
        public static string GenerateSHA256String(string text)
        {
            using (SHA256 sha256 = SHA256.Create())
                return BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }
    }
}
