using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CryptoHelper
{
    /// <summary>
    /// Decrypts text that "openssl enc -aes-256-cbc -base64" encrypted with a password: "Salted__",
    /// an 8 byte salt and the cipher text; key and IV come from the password and the salt by
    /// OpenSSL's EVP_BytesToKey with MD5.
    /// </summary>
    public static class OpenSSL
    {
        public static string Decrypt(string base64CipherText, string password)
        {
            return Encoding.UTF8.GetString(DecryptAsBytes(base64CipherText, password));
        }

        public static byte[] DecryptAsBytes(string base64CipherText, string password)
        {
            byte[] data = Convert.FromBase64String(base64CipherText);
            if (data.Length < 16 || Encoding.ASCII.GetString(data, 0, 8) != "Salted__")
                throw new CryptographicException("The data is not in OpenSSL's salted format.");

            byte[] salt = data.Skip(8).Take(8).ToArray();
            byte[] keyAndIV = new byte[48];
            byte[] pass = Encoding.UTF8.GetBytes(password);
            using (MD5 md5 = MD5.Create())
            {
                byte[] block = new byte[0];
                for (int filled = 0; filled < keyAndIV.Length; filled += block.Length)
                {
                    block = md5.ComputeHash(block.Concat(pass).Concat(salt).ToArray());
                    Array.Copy(block, 0, keyAndIV, filled, Math.Min(block.Length, keyAndIV.Length - filled));
                }
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = keyAndIV.Take(32).ToArray();
                aes.IV = keyAndIV.Skip(32).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }
    }
}
