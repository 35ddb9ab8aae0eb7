/*
 * Caches login details, keeping each text field only in the form returned by
 * EncryptionHelper.Encrypt and decrypting it on every read. A blank stored value reads back as an
 * empty string without calling Decrypt, so a fresh instance returns "" for every text property.
 * Only remember, port and isNewLoginUI are kept as plain values.
 */
using EInvoiceBatchPrint.Utils;
using System;

namespace EInvoiceBatchPrint.DTO
{
    [Serializable]
    class LoginCachedDTO
    {
        public bool remember { get; set; }

        /// <summary>
        /// The backing fields below hold only the Encrypt result, so anything that saves this
        /// object's fields saves that form, not the plain text.
        /// </summary>
        private string _protocol;
        public string protocol
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_protocol))
                {
                    return EncryptionHelper.Decrypt(_protocol);
                }
                return "";
            }
            // Encrypt runs on every set, so assigning a value read from the getter stores its
            // plain text again in encrypted form rather than encrypting it twice.
            set { _protocol = EncryptionHelper.Encrypt(value); }
        }

        private string _taxCode;
        public string taxCode
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_taxCode))
                {
                    return EncryptionHelper.Decrypt(_taxCode);
                }
                return "";
            }
            set { _taxCode = EncryptionHelper.Encrypt(value); }
        }

        private string _domain;
        public string domain
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_domain))
                {
                    return EncryptionHelper.Decrypt(_domain);
                }
                return "";
            }
            set { _domain = EncryptionHelper.Encrypt(value); }
        }

        private string _username;
        public string username
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_username))
                {
                    return EncryptionHelper.Decrypt(_username);
                }
                return "";
            }
            set { _username = EncryptionHelper.Encrypt(value); }
        }

        private string _password;
        public string password
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_password))
                {
                    return EncryptionHelper.Decrypt(_password);
                }
                return "";
            }
            set { _password = EncryptionHelper.Encrypt(value); }
        }

        private string _url;
        public string url
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_url))
                {
                    return EncryptionHelper.Decrypt(_url);
                }
                return "";
            }
            set { _url = EncryptionHelper.Encrypt(value); }
        }

        /// <summary>
        /// port is a public field, not a property, unlike the members around it.
        /// </summary>
        public int port;
        public bool isNewLoginUI { get; set; }
    }
}
