/*
 * Builds a PDF encryption dictionary. It holds the owner and user passwords and the key settings,
 * derives an owner key, a file key and a user key from them with MD5 and RC4, and stores the
 * results as dictionary entries before the base class writes them out. Every setter that changes a
 * value clears the cached keys. ComputeKeys then runs lazily from GetUserKey, GetOwnerKey and
 * WriteObject. It must produce the owner key, then the file key, then the user key, because each
 * step feeds on the one before. One MD5 provider, one 256-byte RC4 state buffer and one random
 * identity value are shared by all the steps of an instance.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace LanriVia
{
    using DradaVexPdf;

    internal class PdfEncryption : PdfDictionary
    {
        /// <summary>
        /// Shared by every hashing step; later steps read its Hash property, which holds the digest
        /// of the most recent ComputeHash call, so no other hash may run in between.
        /// </summary>
        private System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        private string ownerPassword = string.Empty;
        private string userPassword = string.Empty;
        private KeySource keySource = KeySource.Rc4_128Bit;
        private CryptMethod cryptMethod = CryptMethod.Default;
        private int version;
        private bool isModified;
        /// <summary>
        /// Cache flag for ComputeKeys; every setter that changes a password, key source or crypt
        /// method clears it so the keys are derived again.
        /// </summary>
        private bool keysComputed;
        /// <summary>
        /// Static 32-byte table used by PadPassword to fill any password shorter than 32 bytes.
        /// </summary>
        private static byte[] paddingBytes;

        private PdfContext context;
        /// <summary>
        /// Permutation buffer reused by every Rc4 call; InitRc4 fully rewrites it, so no state
        /// carries over from one call to the next.
        /// </summary>
        private byte[] rc4State;
        /// <summary>
        /// Created lazily with random bytes and then kept, so repeated key computations on one
        /// instance all hash the same value.
        /// </summary>
        private byte[] identityBytes;
        private byte[] ownerKey;
        private byte[] userKey;
        private byte[] fileKey;

        protected static byte[] GetPaddingBytes()
        {
            return paddingBytes;
        }

        protected static void SetPaddingBytes(byte[] value)
        {
            if (paddingBytes != value)
                paddingBytes = value;
        }

        /// <summary>
        /// Fills the padding table once per process, before any instance can pad a password.
        /// </summary>
        static PdfEncryption()
        {
            byte[] padding = new byte[] { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
            SetPaddingBytes(padding);
        }

        /// <summary>
        /// Registers the dictionary with the context and allocates the RC4 buffer that Rc4 depends
        /// on; a null context is rejected with an exception.
        /// </summary>
        public PdfEncryption(PdfContext pdfContext)
        {
            if (pdfContext == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            this.context = pdfContext;
            pdfContext.AddObject(this);
            this.SetRc4State(new byte[256]);
        }

        public string GetFilterName()
        {
            return FilterType.Standard.ToString();
        }

        public KeySource GetKeySource()
        {
            return this.keySource;
        }

        /// <summary>
        /// Changing the key source also changes GetKeyLength and GetEncryptionVersion, so the
        /// cached keys are invalidated here.
        /// </summary>
        public void SetKeySource(KeySource value)
        {
            if (this.keySource != value)
            {
                this.keySource = value;
                this.isModified = true;
                this.keysComputed = false;
            }
        }

        internal CryptMethod GetCryptMethod()
        {
            return this.cryptMethod;
        }

        internal void SetCryptMethod(CryptMethod value)
        {
            if (this.cryptMethod != value)
            {
                this.isModified = true;
                this.cryptMethod = value;
                this.keysComputed = false;
            }
        }

        /// <summary>
        /// An explicit version wins; otherwise the 40-bit key source maps to 2 and everything else
        /// to 3. Many later steps branch on "greater than 2" to add extra MD5 and RC4 rounds.
        /// </summary>
        public int GetEncryptionVersion()
        {
            if (this.version != 0)
                return this.version;
            if (this.GetKeySource() == KeySource.Rc4_40Bit)
                return 2;
            return 3;
        }

        internal string GetOwnerPassword()
        {
            return this.ownerPassword;
        }

        /// <summary>
        /// A null password throws; an empty string is allowed and makes ComputeOwnerKey fall back
        /// to the user password.
        /// </summary>
        internal void SetOwnerPassword(string value)
        {
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            if (this.ownerPassword != value)
            {
                this.isModified = true;
                this.ownerPassword = value;
                this.keysComputed = false;
            }
        }

        internal string GetUserPassword()
        {
            return this.userPassword;
        }

        internal void SetUserPassword(string value)
        {
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            if (this.userPassword != value)
            {
                this.isModified = true;
                this.userPassword = value;
                this.keysComputed = false;
            }
        }

        /// <summary>
        /// Sixteen bytes from the platform random generator, created on first use by ComputeFileKey
        /// or ComputeUserKeyRevision3.
        /// </summary>
        protected byte[] GetIdentityBytes()
        {
            if (this.identityBytes == null)
            {
                this.identityBytes = new byte[16];
                RandomNumberGenerator.Create().GetBytes(this.identityBytes);
            }
            return this.identityBytes;
        }

        protected byte[] GetRc4State()
        {
            return this.rc4State;
        }

        protected void SetRc4State(byte[] value)
        {
            if (this.rc4State != value)
                this.rc4State = value;
        }

        protected System.Security.Cryptography.MD5CryptoServiceProvider GetMd5Provider()
        {
            return this.md5;
        }

        protected System.Text.Encoding GetAsciiEncoding()
        {
            return System.Text.Encoding.ASCII;
        }

        protected byte[] GetFileKey()
        {
            return this.fileKey;
        }

        protected void SetFileKey(byte[] value)
        {
            if (this.fileKey != value)
                this.fileKey = value;
        }

        /// <summary>
        /// True when a non-default crypt method is set or either password is non-empty.
        /// </summary>
        internal bool HasPasswords()
        {
            if (this.GetCryptMethod() != CryptMethod.Default)
                return true;
            if (this.userPassword.Length > 0)
                return true;
            return this.ownerPassword.Length > 0;
        }

        /// <summary>
        /// Both key getters trigger ComputeKeys, so callers always get keys that match the current
        /// settings.
        /// </summary>
        internal byte[] GetUserKey()
        {
            this.ComputeKeys();
            return this.userKey;
        }

        internal byte[] GetOwnerKey()
        {
            this.ComputeKeys();
            return this.ownerKey;
        }

        /// <summary>
        /// Keys are computed first so the entries added by WriteEntries hold current values before
        /// the base class serialises the dictionary.
        /// </summary>
        public override void WriteObject(FilteredStreamWriter writer)
        {
            this.ComputeKeys();
            this.WriteEntries();
            base.WriteObject(writer);
        }

        /// <summary>
        /// Each writer sets one dictionary item via SetItem; the owner key is written before the
        /// user key.
        /// </summary>
        private void WriteEntries()
        {
            this.WriteFilter();
            this.WriteKeySource();
            this.WriteEncryptionVersion();
            this.WriteCryptMethod();
            this.WriteOwnerKey();
            this.WriteUserKey();
            this.WriteKeyLength();
        }

        private void WriteFilter()
        {
            TextElement obj;
            obj = this.CreateName(this.GetFilterName());
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), obj);
        }

        private void WriteKeySource()
        {
            PdfNumber obj;
            obj = new PdfNumber((int)this.GetKeySource());
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), obj);
        }

        private void WriteEncryptionVersion()
        {
            PdfNumber obj;
            obj = new PdfNumber(this.GetEncryptionVersion());
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), obj);
        }

        private void WriteKeyLength()
        {
            PdfNumber obj;
            // GetKeyLength is in bytes and the entry is in bits; for example, 16 bytes is written
            // as 128.
            obj = new PdfNumber(this.GetKeyLength() * 8);
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), obj);
        }

        private void WriteCryptMethod()
        {
            PdfNumber obj;
            obj = new PdfNumber((int)this.GetCryptMethod());
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), obj);
        }

        private void WriteUserKey()
        {
            PdfString obj;
            obj = new PdfString(this.GetUserKey());
            obj.IsParsed = false;
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), obj);
        }

        private void WriteOwnerKey()
        {
            PdfString obj;
            obj = new PdfString(this.GetOwnerKey());
            obj.IsParsed = false;
            this.SetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), obj);
        }

        private byte[] PadPassword(string password)
        {
            if (password == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            byte[] result;
            result = this.PadPassword(this.GetAsciiEncoding().GetBytes(password));
            return result;
        }

        /// <summary>
        /// Always returns 32 bytes. The password is copied first, truncated at 32 bytes, and the
        /// remainder comes from the start of the padding table. For example, a 3-byte password
        /// gives those 3 bytes followed by padding bytes 0 to 28. An empty password yields the
        /// padding table itself.
        /// </summary>
        private byte[] PadPassword(byte[] password)
        {
            if (password == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            byte[] result = new byte[32];
            int length = password.Length;
            if (length > 0)
                Array.Copy(password, 0, result, 0, Math.Min(length, 32));
            if (length < 32)
                Array.Copy(GetPaddingBytes(), 0, result, length, 32 - length);
            return result;
        }

        private byte[] Rc4(byte[] data, byte[] key)
        {
            return this.Rc4(data, key, key.Length);
        }

        /// <summary>
        /// RC4 stream cipher. The keystream comes from the shared state set up by InitRc4 and is
        /// XORed byte by byte into a new array, so the input is never modified. Applying it twice
        /// with the same key restores the data.
        /// </summary>
        private byte[] Rc4(byte[] data, byte[] key, int keyLength)
        {
            byte[] result = new byte[data.Length];
            this.InitRc4(key, keyLength);
            int length = data.Length;
            int i = 0;
            int j = 0;
            for (int k = 0; k < length; k++)
            {
                i = (i + 1) % 256;
                j = (j + this.GetRc4State()[i]) % 256;
                byte temp = this.GetRc4State()[i];
                this.GetRc4State()[i] = this.GetRc4State()[j];
                this.GetRc4State()[j] = temp;
                int index = (this.GetRc4State()[i] + this.GetRc4State()[j]) % 256;
                result[k] = (byte)(data[k] ^ this.GetRc4State()[index]);
            }
            return result;
        }

        /// <summary>
        /// RC4 key schedule. The key is repeated cyclically to 256 bytes; for example, a 5-byte key
        /// fills positions 0 to 4, 5 to 9 and so on. The state then starts as the identity
        /// permutation and is shuffled using that expanded key.
        /// </summary>
        private void InitRc4(byte[] key, int keyLength)
        {
            byte[] keyBytes = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                keyBytes[i] = key[i % keyLength];
                this.GetRc4State()[i] = (byte)i;
            }
            int j = 0;
            for (int i = 0; i < 256; i++)
            {
                j = (j + this.GetRc4State()[i] + keyBytes[i]) % 256;
                byte temp = this.GetRc4State()[i];
                this.GetRc4State()[i] = this.GetRc4State()[j];
                this.GetRc4State()[j] = temp;
            }
        }

        /// <summary>
        /// Returns the key length in bytes. Without an explicit version it follows the key source:
        /// 5 for 40-bit, 16 for 128-bit, and 0 for anything else. Version 2 is fixed at 5.
        /// </summary>
        protected internal int GetKeyLength()
        {
            if (this.version == 0)
            {
                if (this.GetKeySource() == KeySource.Rc4_40Bit)
                    return 5;
                if (this.GetKeySource() == KeySource.Rc4_128Bit)
                    return 16;
                return 0;
            }
            if (this.version == 2)
                return 5;
            // Reads a bit count from the dictionary and converts it to bytes; for example, 128
            // becomes 16.
            return (int)(this.GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)) as PdfNumber).GetValue() / 8;
        }

        /// <summary>
        /// Encrypts the padded user password with an MD5-derived key from the owner password. When
        /// the version is above 2, it adds 19 more RC4 passes.
        /// </summary>
        private byte[] ComputeOwnerKey()
        {
            string password;
            // With no owner password, the user password also serves as the owner password.
            if (this.GetOwnerPassword() == null || this.GetOwnerPassword().Length == 0)
                password = this.GetUserPassword();
            else
                password = this.GetOwnerPassword();
            byte[] hashKey = this.ComputeOwnerHash(password);
            byte[] paddedUserPassword = this.PadPassword(this.GetUserPassword());
            byte[] result = this.Rc4(paddedUserPassword, hashKey, hashKey.Length);
            if (this.GetEncryptionVersion() > 2)
            {
                // Pass i uses the hash key with every byte XORed by i, so the 19 passes use 19
                // different keys built from one base key.
                for (byte i = 1; i < 20; i++)
                {
                    byte[] key = this.XorBytes(hashKey, i);
                    result = this.Rc4(result, key, key.Length);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first GetKeyLength bytes of the MD5 of the padded password. When the version
        /// is above 2, the digest is re-hashed 50 more times first.
        /// </summary>
        private byte[] ComputeOwnerHash(string password)
        {
            byte[] paddedPassword = this.PadPassword(password);
            this.GetMd5Provider().ComputeHash(paddedPassword);
            if (this.GetEncryptionVersion() > 2)
            {
                for (int i = 0; i < 50; i++)
                {
                    byte[] hash = this.GetMd5Provider().Hash;
                    // Each round hashes the previous 16-byte digest, which the provider's Hash
                    // property still holds.
                    this.GetMd5Provider().ComputeHash(hash);
                }
            }
            byte[] result = new byte[this.GetKeyLength()];
            Array.Copy(this.GetMd5Provider().Hash, result, result.Length);
            return result;
        }

        /// <summary>
        /// Returns a new array with every byte XORed by the given value; the input is left
        /// unchanged.
        /// </summary>
        private byte[] XorBytes(byte[] data, byte value)
        {
            if (data == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            byte[] result = new byte[data.Length];
            int length = data.Length;
            for (int i = 0; i < length; i++)
                result[i] = (byte)(data[i] ^ value);
            return result;
        }

        /// <summary>
        /// Hashes the padded password, the owner key, four crypt-method bytes and the identity
        /// bytes, in that order. The result is re-hashed 50 times when the version is above 2 and
        /// then truncated to the key length. The file key is stored on the instance as well as
        /// returned.
        /// </summary>
        private byte[] ComputeFileKey(string password, byte[] ownerKeyBytes)
        {
            if (password == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            if (ownerKeyBytes == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            byte[] paddedPassword = this.PadPassword(password);
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            arrayList.AddRange(paddedPassword);
            arrayList.AddRange(ownerKeyBytes);
            // The crypt method value split into four bytes, lowest first; for example, 0x0104
            // becomes 04 01 00 00.
            byte[] permissions = new byte[]
            {
                (byte)this.GetCryptMethod(),
                (byte)((int)this.GetCryptMethod() >> 8),
                (byte)((int)this.GetCryptMethod() >> 16),
                (byte)((int)this.GetCryptMethod() >> 24)
            };
            arrayList.AddRange(permissions);
            arrayList.AddRange(this.GetIdentityBytes());
            byte[] data = (byte[])arrayList.ToArray(typeof(byte));
            this.GetMd5Provider().ComputeHash(data);
            if (this.GetEncryptionVersion() > 2)
            {
                for (int i = 0; i < 50; i++)
                {
                    byte[] hash = this.GetMd5Provider().Hash;
                    this.GetMd5Provider().ComputeHash(hash);
                }
            }
            // The key length decides how much of the 16-byte digest is kept, for example 5 bytes
            // for the 40-bit key source.
            this.SetFileKey(new byte[this.GetKeyLength()]);
            System.Array.Copy(this.GetMd5Provider().Hash, this.GetFileKey(), this.GetFileKey().Length);
            return this.GetFileKey();
        }

        /// <summary>
        /// Version 2 takes the single-pass scheme; any other version takes the revision-3 scheme.
        /// </summary>
        private byte[] ComputeUserKey()
        {
            byte[] result = null;
            if (this.GetEncryptionVersion() != 2)
                result = this.ComputeUserKeyRevision3();
            else
                result = this.ComputeUserKeyRevision2();
            return result;
        }

        /// <summary>
        /// RC4-encrypts the padded empty password, which is the full padding table, with the file
        /// key. The file key must already exist, which ComputeKeys guarantees.
        /// </summary>
        private byte[] ComputeUserKeyRevision2()
        {
            if (this.GetFileKey() == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            byte[] paddedPassword = this.PadPassword(string.Empty);
            return this.Rc4(paddedPassword, this.GetFileKey());
        }

        /// <summary>
        /// Hashes the padded empty password together with the identity bytes, then RC4-encrypts the
        /// 16-byte digest with the file key. It then repeats the same 19-pass XOR-key loop as the
        /// owner key.
        /// </summary>
        private byte[] ComputeUserKeyRevision3()
        {
            if (this.GetFileKey() == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            byte[] paddedPassword = this.PadPassword(string.Empty);
            arrayList.AddRange(paddedPassword);
            arrayList.AddRange(this.GetIdentityBytes());
            byte[] value = (byte[])arrayList.ToArray(typeof(byte));
            byte[] hash = this.GetMd5Provider().ComputeHash(value);
            byte[] digest = new byte[16];
            Array.Copy(hash, 0, digest, 0, digest.Length);
            byte[] result = this.Rc4(digest, this.GetFileKey());
            for (byte i = 1; i < 20; i++)
            {
                byte[] key = this.XorBytes(this.GetFileKey(), i);
                result = this.Rc4(result, key, key.Length);
            }
            // The 16-byte result is padded to 32 bytes, so the trailing 16 bytes come from the
            // padding table.
            return this.PadPassword(result);
        }

        /// <summary>
        /// The order matters: the file key hashes the owner key, and the user key is encrypted with
        /// the file key. Reordering these steps would use a missing or stale key.
        /// </summary>
        private void ComputeKeys()
        {
            if (this.keysComputed)
                return;
            this.ownerKey = this.ComputeOwnerKey();
            // The file key is always derived from the user password, not the owner password.
            this.fileKey = this.ComputeFileKey(this.GetUserPassword(), this.ownerKey);
            this.userKey = this.ComputeUserKey();
            this.keysComputed = true;
        }
    }
}
