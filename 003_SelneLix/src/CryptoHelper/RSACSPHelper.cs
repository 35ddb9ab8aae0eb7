using System;
using System.Security.Cryptography;

namespace CryptoHelper
{
    /// <summary>
    /// Stores an RSA key pair as a base64 string (the CSP key blob) and reads it back.
    /// </summary>
    public static class RSACSPHelper
    {
        /// <summary>
        /// The whole key pair, private key included.
        /// </summary>
        public static string ExportCertificateAsBase64String(RSACryptoServiceProvider rsa)
        {
            return Convert.ToBase64String(rsa.ExportCspBlob(true));
        }

        public static RSACryptoServiceProvider LoadCertificate(string base64KeyBlob)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(Convert.FromBase64String(base64KeyBlob));
            return rsa;
        }

        /// <summary>
        /// The public key alone, as a base64 key blob.
        /// </summary>
        public static string GetPublicKeyAsString(RSACryptoServiceProvider rsa)
        {
            return Convert.ToBase64String(rsa.ExportCspBlob(false));
        }
    }
}
