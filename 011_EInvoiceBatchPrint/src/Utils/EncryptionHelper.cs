/*
 * Round-trips text through Windows DPAPI with user scope, so only the same Windows user account
 * can decrypt what Encrypt wrote.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// Protects cached values for the current user, as Base64 text.
    /// </summary>
    public static class EncryptionHelper
    {
        public static string Encrypt(string value)
        {
            // Null is protected as empty text, so Decrypt returns an empty string for it, never
            // null.
            byte[] data = Encoding.UTF8.GetBytes(value ?? "");
            return Convert.ToBase64String(ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser));
        }

        public static string Decrypt(string value)
        {
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
