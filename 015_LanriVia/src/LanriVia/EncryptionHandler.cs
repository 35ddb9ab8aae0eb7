/*
 * Implements a password-based PDF encryption handler that writes /Filter /Standard. It keeps
 * passwords, permissions and key-length settings, turns them into the /O and /U values (and, in
 * 256-bit mode, /UE, /OE and /Perms), and encrypts or decrypts single objects with RC4 or AES.
 * When writing, each setter clears keysReady; EnsureKeys then rebuilds every value lazily, and
 * WriteObject writes them into this dictionary itself. When reading, WriteEncryptionEntries loads
 * an existing dictionary and sets keysReady so those values are kept, and TrySetPasswordEntry
 * checks a password and leaves the file key ready for DeriveObjectKey. The RC4 state, document
 * identifier and file key are instance fields shared by these methods, while the padding table is
 * static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace LanriVia
{
	internal class EncryptionHandler: PdfDictionary
	{
		#region Encryption Methods

		/// <summary>
		/// Creates the SHA-256 instance on first use and reuses it for every AES-256 hash of this
		/// handler.
		/// </summary>
		private SHA256Managed GetSha256()
		{
			if (sha256 == null)
				sha256 = new SHA256Managed();

			return sha256;
		}

		/// <summary>
		/// Both list entries are the same string built from GenerateSalt's 16 bytes, so the written
		/// pair matches the identifier hashed into the file key.
		/// </summary>
		public ElementList GetEncryptionObject()
		{
			PdfString id = new PdfString(GenerateSalt());
			ElementList ids = new ElementList();
			id.IsParsed = false;
			ids.Add(id);
			ids.Add(id);
			return ids;
		}

		public EncryptionLevelKind GetEncryptionMode()
		{
			return pdfPage;
		}

		/// <summary>
		/// Key length, revision and the whole derivation path depend on the mode, so a real change
		/// forces EnsureKeys to rebuild; setting the same mode again changes nothing.
		/// </summary>
		public void SetEncryptionMode(EncryptionLevelKind level)
		{
			if (pdfPage != level)
			{
				pdfPage = level;
				modified = true;
                keysReady = false;
			}
		}

		public ElementAnchor GetCryptFilterKind()
		{
			return encryptAlgorithm;
		}

		/// <summary>
		/// Unlike the other setters this leaves keysReady alone, because the kind is only read when
		/// DeriveObjectKey and WriteTrailerEntries run.
		/// </summary>
		public void SetCryptFilterKind(ElementAnchor kind)
		{
			encryptAlgorithm = kind;
		}

		internal PaintFlags GetPermissions()
		{
			return permissions;
		}

		/// <summary>
		/// Permission bits feed the file-key hash and /Perms, so any change clears keysReady.
		/// </summary>
		internal void SetPermissions(PaintFlags flags)
		{
			modified = true;
			permissions = flags;
			// -3904 is the complement of 3903, so the OR sets every bit outside that mask, and &
			// -4 clears the two lowest bits; for PaintFlags.None this gives -3904, and with
			// revision 3 the & 4095 keeps the low 12 bits, leaving 192.
			permissionBits = ((int)permissions | -3904) & -4;
			if (GetRevision() > 2)
				permissionBits &= 4095;
            keysReady = false;
		}

		/// <summary>
		/// A nonzero fixedRevision wins; otherwise 40-bit mode gives 2 and every other mode gives
		/// 3, which selects padding rounds, MD5 rounds and the /U comparison length.
		/// </summary>
		public int GetRevision()
		{
			if (fixedRevision != 0)
				return fixedRevision;

			if (GetEncryptionMode() == EncryptionLevelKind.Bit40)
				return 2;

			return 3;
		}

		internal string GetUserPassword()
		{		
			return userPassword;
		}

		/// <summary>
		/// A null value, or an MD5 provider that could not be created, throws; a different value
		/// clears keysReady so /O and /U are rebuilt on next use.
		/// </summary>
		internal void SetUserPassword(string value)
		{
			if (value == null)
				throw new Exception("No encrypt Error");

			if (GetMd5Hasher() == null)
				throw new Exception("No encrypt Error");

			if (userPassword != value)
			{
				modified = true;
				userPassword = value;
                keysReady = false;
			}
		}

		internal string GetOwnerPassword()
		{		
			return ownerPassword;
		}

		/// <summary>
		/// Same checks as SetUserPassword; the owner password also feeds ComputeFileKey in
		/// EnsureKeys, so a change clears keysReady.
		/// </summary>
		internal void SetOwnerPassword(string value)
		{
			if (value == null)
				throw new Exception("No encrypt Error");

			if (GetMd5Hasher() == null)
				throw new Exception("No encrypt Error");

			if (ownerPassword != value)
			{
				modified = true;
				ownerPassword = value;
                keysReady = false;
			}
		}

		/// <summary>
		/// Gets the document identifier, generating it on first use.
		/// </summary>
		/// <returns></returns>
		protected byte []GenerateSalt()
		{
			// The 16 bytes are drawn once from the random generator and then kept;
			// TrySetPasswordEntry may swap them for the identifier of a loaded file.
			if (reservedBytes == null)
			{
				reservedBytes = new byte[16];
				random.GetBytes(reservedBytes);
			}

			return reservedBytes;
		}

		protected byte []GetRc4State()
		{
			// This array is the RC4 permutation shared by every Rc4 call; the constructor
			// allocates 256 bytes and InitRc4State refills it each time.
			return userValidationSalt;
		}

		protected void SetRc4State(byte []value)
		{
			if (userValidationSalt != value)
				userValidationSalt = value;
		}

		protected System.Security.Cryptography.MD5CryptoServiceProvider GetMd5Hasher()
		{
            return md5Provider;
		}

		protected Encoding GetTextEncoding()
		{
			// Code page 0 yields the platform's default encoding; RC4-path passwords are encoded
			// with it, while the AES-256 paths use UTF-8.
			return Encoding.GetEncoding(0);
		}

		protected byte []GetFileKey()
		{
			// The returned bytes are the RC4/AES-128 file key from ComputeFileKey, or a temporary
			// key during CheckOwnerPassword; its length picks the branch in DeriveObjectKey.
			return userPasswordBytes;
		}

		protected void SetFileKey(byte[] value)
		{
			if (userPasswordBytes != value)
				userPasswordBytes = value;
		}

		internal bool IsAuthorized()
		{
			PaintFlags flags = GetPermissions();
			PaintFlags allFlags = PaintFlags.Print | PaintFlags.Modify | PaintFlags.Copy | PaintFlags.Annotate |
				PaintFlags.FillForms | PaintFlags.ExtractForAccessibility | PaintFlags.Assemble | PaintFlags.PrintHighQuality;

			// Permissions count as restricting only when they are nonzero and not the full set; a
			// nonempty password of either kind also makes the result true.
			bool required = (flags != 0 && flags != allFlags) || ownerPassword.Length > 0 || userPassword.Length > 0;

			// With metadata encryption turned off the result is always false, whatever the
			// permissions or passwords.
			if (!encryptMetadata)
				return false;

			return required;
		}

		internal void SetEncryptMetadata(bool value)
		{
			encryptMetadata = value;
		}

		internal byte[] GetUserHash()
		{
			// EnsureKeys runs first, so these getters never return values computed before a later
			// password, mode or permission change.
			EnsureKeys();
			return userValue;
		}

		internal byte[] GetEncryptionKey()
		{
			EnsureKeys();
			// Returns the /O value, which WriteTrailerEntries writes under /O.
			return ownerValue;
		}

		internal bool IsModified()
		{
			return modified;
		}

		internal bool IsEnabled()
		{
			return enabled;
		}

		internal void SetEnabled(bool value)
		{
			enabled = value;
		}

		protected static byte[] GetPadding()
		{
			return emptyPasswordEquivalenceKey;
		}

		protected static void SetStaticPadding(byte[] value)
		{
			// The padding table is static and shared by all instances; the lockTaken pattern calls
			// Exit only if Enter actually acquired the lock.
			object locker = emptyPasswordEquivalenceKeyLock;
			bool lockTaken = false;
			try{
				System.Threading.Monitor.Enter(locker, ref lockTaken);
				if (emptyPasswordEquivalenceKey != value)
					emptyPasswordEquivalenceKey = value;
			}finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(locker);
			}
		}

		internal EncryptionHandler()
		{
			// Every new instance stores this 32-byte table as the shared padding, so PadPassword
			// can always fill up to 32 bytes from it.
			SetStaticPadding(new byte[]{0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A});
			// A 256-byte array serves as the RC4 permutation for every Rc4 call.
			SetRc4State(new byte[256]);
			SetEncryptMetadata(true);
			// Field initializers have already run, so pdfPage is Bit128, GetRevision gives 3 and
			// permissionBits ends up 192.
			SetPermissions(PaintFlags.None);
			// If creating MD5 throws, md5Provider stays null, and password setters, ComputeFileKey
			// and the non-256 path of EnsureKeys then throw instead of hashing.
			try
			{
				md5Provider = new MD5CryptoServiceProvider();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Loads a parsed /Standard encryption dictionary into the fields, classifies mode and
		/// algorithm from /Length, /R and /CF, and marks the loaded values as current.
		/// </summary>
		internal void WriteEncryptionEntries(PdfDictionary dictionary)
		{
			if (dictionary == null)
				throw new Exception("No encrypt Error");

			TextElement filter = PdfWriter.Unwrap(dictionary.GetItem("/Filter")) as TextElement;
			if (filter.GetValue() != "/Standard")
				throw new Exception("No encrypt Error: " + filter.GetValue());

			// The raw signed /P goes into permissionBits for file-key hashing, while permissions
			// keeps only the bits inside 3903.
			permissionBits = dictionary.GetInt("/P");
			permissions = (PaintFlags)(permissionBits & 3903);
			int levelNumber = dictionary.GetInt("/V");
			// pdfPage first takes /V cast to the enum; the key-length checks below overwrite it in
			// every case.
			pdfPage = (EncryptionLevelKind)levelNumber;
			revision = dictionary.GetInt("/R");
			version = dictionary.GetInt("/V");

			// With /V 4 the /R entry must also be 4, otherwise loading throws.
			if (levelNumber == 4 && levelNumber != dictionary.GetInt("/R"))
				throw new Exception("No encrypt Error");

			if (levelNumber == 5)
			{
				userKey = dictionary.GetString("/UE").Bytes;
				ownerKey = dictionary.GetString("/OE").Bytes;
				perms = dictionary.GetString("/Perms").Bytes;
			}

			// /U and /O are kept as read; since keysReady is set at the end, EnsureKeys will not
			// overwrite them.
			userValue = dictionary.GetString("/U").Bytes;
			ownerValue = dictionary.GetString("/O").Bytes;

			// Without /Length the bit length follows the mode taken from /V: 40, 128, or 256
			// otherwise.
			if (dictionary.ContainsKey("/Length"))
				keyLength = dictionary.GetInt("/Length");
			else if (pdfPage == EncryptionLevelKind.Bit40)
				keyLength = 40;
			else if (pdfPage == EncryptionLevelKind.Bit128)
				keyLength = 128;
			else
				keyLength = 256;

			// 128-bit keys split on /R: below 4 means RC4, exactly 4 means the crypt filter method
			// decides.
			if (keyLength == 128 && dictionary.GetInt("/R") < 4)
			{
				pdfPage = EncryptionLevelKind.Bit128;
				encryptAlgorithm = ElementAnchor.Rc4;
			}
			else if (keyLength == 128 && dictionary.GetInt("/R") == 4)
			{
				pdfPage = EncryptionLevelKind.Bit128;
				PdfDictionary cryptFilters = dictionary.GetItem("/CF") as PdfDictionary;
				PdfDictionary standardFilter = cryptFilters.GetItem("/StdCF") as PdfDictionary;
				TextElement method = standardFilter.GetItem(new TextElement("/CFM")) as TextElement;
				// Any /CFM other than /V2 is treated as AES.
				if (method.GetValue() != "/V2")
					encryptAlgorithm = ElementAnchor.Aes;
				else
					encryptAlgorithm = ElementAnchor.Rc4;
			}
			else if (keyLength == 40)
			{
				pdfPage = EncryptionLevelKind.Bit40;
			}
			else if (keyLength > 128 || keyLength <= 40 || keyLength % 8 != 0 || dictionary.GetInt("/R") >= 4)
			{
				pdfPage = EncryptionLevelKind.Bit256;
			}
			else
			{
				// Remaining cases are multiples of 8 from 48 to 120 with /R below 4; /Length 64
				// and /R 3 give 128-bit mode with RC4 and an 8-byte key.
				pdfPage = EncryptionLevelKind.Bit128;
				encryptAlgorithm = ElementAnchor.Rc4;
			}

			// Every branch above assigns one of the three modes, so any nonzero length that is not
			// a multiple of 8 throws; /Length 44 reaches 256-bit mode and then throws here.
			if (keyLength != 0 && keyLength % 8 != 0 &&
				(pdfPage == EncryptionLevelKind.Bit40 || pdfPage == EncryptionLevelKind.Bit128 || pdfPage == EncryptionLevelKind.Bit256))
				throw new Exception("No encrypt Error");

			keysReady = true;
		}

		/// <summary>
		/// Tests a candidate password against loaded /U and /O values. The identifier is cloned
		/// into reservedBytes because ComputeFileKey reads it through GenerateSalt; on failure the
		/// earlier identifier comes back and the file key is cleared.
		/// </summary>
		internal bool TrySetPasswordEntry(string password, PdfString documentIdentifier)
		{
			bool bRet = false;

			if (password == null)
				throw new Exception("No encrypt Error");

			if (documentIdentifier == null)
				throw new Exception("No encrypt Error");

			byte[] previousId = reservedBytes;
			reservedBytes = documentIdentifier.Bytes.Clone() as byte[];

			// A user-password match leaves its file key in userPasswordBytes and stores the
			// candidate in ownerPassword.
			if (CheckUserPassword(password))
			{
				ownerPassword = password;
				bRet = true;
			}
			else if (CheckOwnerPassword(password))
			{
				userPassword = password;
				bRet = true;
			}
			else
			{
				userPasswordBytes = null;
				bRet = false;
			}

			if (!bRet)
				reservedBytes = previousId;

			return bRet;
		}

		/// <summary>
		/// Encrypts or decrypts one object's data. AES-256 uses the file key directly; other modes
		/// build a per-object key from the file key, the low three bytes of the object number and a
		/// two-byte generation that is always 0 here.
		/// </summary>
		internal byte []DeriveObjectKey(long objectNumber, byte []objectData, bool encrypt)
		{
			if (objectData == null)
				throw new Exception("No encrypt Error");

			EnsureKeys();

			if (GetEncryptionMode() == EncryptionLevelKind.Bit256)
			{
				if (encrypt)
					return EncryptAes256(objectData);
				return DecryptAes256(objectData);
			}

			int iGeneration = 0;
			int iLength = 0;
			byte [] byData = null;
			int iIndex;

			// A 5-byte file key gives a 10-byte input; HashObjectKey returns the full 16-byte MD5
			// for it, and iLength stays 10, so RC4 uses only the first 10 hash bytes.
			if (GetFileKey().Length == 5)
			{
				byData = new byte[GetFileKey().Length + 5];
				for (int i = 0; i < GetFileKey().Length; i++)
					byData[i] = GetFileKey()[i];

				iIndex = GetFileKey().Length - 1;
				byData[++iIndex] = (byte)objectNumber;
				byData[++iIndex] = (byte)(objectNumber >> 8);
				byData[++iIndex] = (byte)(objectNumber >> 16);
				byData[++iIndex] = (byte)iGeneration;
				byData[++iIndex] = (byte)(iGeneration >> 8);

				iLength = byData.Length;
				byData = HashObjectKey(byData);
			}
			else
			{
				// AES needs four more bytes for the aesSalt suffix, e.g. 16 + 9 = 25 bytes for a
				// 16-byte file key.
				if (GetCryptFilterKind() != ElementAnchor.Aes)
					byData = new byte[GetFileKey().Length + 5];
				else
					byData = new byte[GetFileKey().Length + 9];

				Array.Copy(GetFileKey(), byData, GetFileKey().Length);
				iIndex = GetFileKey().Length - 1;
				byData[++iIndex] = (byte)objectNumber;
				byData[++iIndex] = (byte)(objectNumber >> 8);
				byData[++iIndex] = (byte)(objectNumber >> 16);
				byData[++iIndex] = (byte)iGeneration;
				byData[++iIndex] = (byte)(iGeneration >> 8);

				if (GetCryptFilterKind() == ElementAnchor.Aes)
				{
					byData[++iIndex] = aesSalt[0];
					byData[++iIndex] = aesSalt[1];
					byData[++iIndex] = aesSalt[2];
					byData[++iIndex] = aesSalt[3];
				}

				// For any other key length the whole 16-byte MD5 becomes the object key, so
				// iLength is 16.
				byData = GetMd5Hasher().ComputeHash(byData);
				iLength = byData.Length;
			}

			// Keeps the RC4 key length within the hashed array.
			iLength = Math.Min(iLength, byData.Length);

			if (GetCryptFilterKind() != ElementAnchor.Aes)
				return Rc4(objectData, byData, iLength);

			if (encrypt)
				return EncryptAes(objectData, byData);

			return DecryptAes(objectData, byData);
		}

		/// <summary>
		/// Writes the trailer encryption entries; revision and version read from a loaded file are
		/// reused, and zero falls back to values derived from the mode's enum number.
		/// </summary>
		internal void WriteTrailerEntries(PdfDictionary pChar)
		{
			pChar.SetName("/Filter", "/Standard");
			pChar.SetInt("/P", permissionBits);

			PdfString userEntry = new PdfString(GetUserHash());
			userEntry.IsParsed = false;
			pChar.SetItem("/U", userEntry);

			PdfString ownerEntry = new PdfString(GetEncryptionKey());
			ownerEntry.IsParsed = false;
			pChar.SetItem("/O", ownerEntry);

			// /Length is in bits: a 16-byte key writes 128, and a loaded /Length 64 gives 8 bytes
			// and is written back as 64.
			pChar.SetInt("/Length", GetKeyLengthBytes() * 8);

			// RC4 modes need only /R and /V; AES and 256-bit modes go on to add crypt filters.
			if (encryptAlgorithm != ElementAnchor.Aes && GetEncryptionMode() != EncryptionLevelKind.Bit256)
			{
				if (revision > 0)
					pChar.SetInt("/R", revision);
				else
					pChar.SetInt("/R", (int)pdfPage + 1);

				if (version > 0)
					pChar.SetInt("/V", version);
				else
					pChar.SetInt("/V", (int)pdfPage);

				return;
			}

			// The AES defaults add 2 to the mode's enum number for both /R and /V, instead of 1
			// and 0 as in the RC4 branch.
			if (revision > 0)
				pChar.SetInt("/R", revision);
			else
				pChar.SetInt("/R", (int)pdfPage + 2);

			if (version > 0)
				pChar.SetInt("/V", version);
			else
				pChar.SetInt("/V", (int)pdfPage + 2);

			pChar.SetName("/StmF", "/StdCF");
			pChar.SetName("/StrF", "/StdCF");
			pChar.SetItem("/CF", new PdfDictionary(CreateCryptFilters()));

			// Only 256-bit mode carries the encrypted file keys and the permissions block.
			if (GetEncryptionMode() == EncryptionLevelKind.Bit256)
			{
				PdfString userKeyEntry = new PdfString(userKey);
				userKeyEntry.IsParsed = false;
				pChar.SetItem("/UE", userKeyEntry);

				PdfString ownerKeyEntry = new PdfString(ownerKey);
				ownerKeyEntry.IsParsed = false;
				pChar.SetItem("/OE", ownerKeyEntry);

				PdfString permsEntry = new PdfString(perms);
				permsEntry.IsParsed = false;
				pChar.SetItem("/Perms", permsEntry);
			}
		}

		/// <summary>
		/// Encodes with GetTextEncoding before padding, so non-ASCII results depend on the
		/// platform's default encoding.
		/// </summary>
		private byte[] PadPassword(string password)
		{
			if (password == null)
				throw new Exception("No encrypt Error");

			byte[] bytes = GetTextEncoding().GetBytes(password);
			return PadPassword(bytes);
		}

		/// <summary>
		/// Copies at most 32 bytes and fills the rest from the start of the padding table: a 5-byte
		/// password gets the first 27 padding bytes, an empty one gets the whole table, and longer
		/// input is cut to 32.
		/// </summary>
		private byte[] PadPassword(byte[] password)
		{
			if (password == null)
				throw new Exception("No encrypt Error");

			byte[] padded = new byte[32];
			int length = password.Length;

			if (length > 0)
				Array.Copy(password, 0, padded, 0, Math.Min(length, 32));

			if (length < 32)
				Array.Copy(GetPadding(), 0, padded, length, 32 - length);

			return padded;
		}

		private byte[] Rc4(byte[] data, byte[] key)
		{
			return Rc4(data, key, key.Length);
		}

		/// <summary>
		/// Plain RC4 using only the first keyLength bytes of key; encrypting and decrypting are the
		/// same operation. The state is rebuilt on each call, so no keystream carries over between
		/// calls.
		/// </summary>
		private byte[] Rc4(byte[] data, byte[] key, int keyLength)
		{
			byte[] result = new byte[data.Length];
			InitRc4State(key, keyLength);
			int length = data.Length;
			int x = 0;
			int y = 0;

			for (int i = 0; i < length; i++)
			{
				x = (x + 1) % 256;
				y = (y + GetRc4State()[x]) % 256;
				byte temp = GetRc4State()[x];
				GetRc4State()[x] = GetRc4State()[y];
				GetRc4State()[y] = temp;
				int index = (GetRc4State()[x] + GetRc4State()[y]) % 256;
				result[i] = (byte)(data[i] ^ GetRc4State()[index]);
			}

			return result;
		}

		/// <summary>
		/// Each call draws a new random IV from CreateIV; output is the ProcessBytes block followed
		/// by the DoFinal block, and ToArray still works on a disposed MemoryStream.
		/// </summary>
		private byte[] EncryptAes(byte[] data, byte[] key)
		{
			MemoryStream ms = new MemoryStream();
			byte[] output = null;
			byte[] iv = CreateIV();
			CipherTransform cipher = new CipherTransform(key, iv, true);

			output = new byte[cipher.GetOutputSize(data.Length)];
			cipher.ProcessBytes(data, 0, data.Length, output, 0);
			ms.Write(output, 0, output.Length);

			output = new byte[cipher.GetFinalOutputSize()];
			cipher.DoFinal(output);
			ms.Write(output, 0, output.Length);

			ms.Dispose();
			return ms.ToArray();
		}

		/// <summary>
		/// Treats the first 16 bytes as the IV and decrypts the rest.
		/// </summary>
		private byte[] DecryptAes(byte[] data, byte[] key)
		{
			MemoryStream ms = new MemoryStream();
			byte[] iv = new byte[16];
			int remaining = data.Length;
			int offset = 0;
			int count = Math.Min(iv.Length - offset, remaining);
			Array.Copy(data, 0, iv, offset, count);
			remaining -= count;
			offset += count;

			// Input shorter than one block cannot hold an IV and is returned unchanged.
			if (offset != iv.Length)
				return data;

			// An IV with nothing after it is also returned unchanged.
			if (remaining <= 0)
				return data;

			CipherTransform cipher = new CipherTransform(key, iv, false);
			byte[] output = new byte[cipher.GetOutputSize(remaining)];
			cipher.ProcessBytes(data, offset, remaining, output, 0);
			ms.Write(output, 0, output.Length);

			output = new byte[cipher.GetFinalOutputSize()];
			// DoFinal reports how many bytes it really produced; only that many are kept from the
			// final buffer.
			remaining = cipher.DoFinal(output);

			if (output.Length == remaining)
			{
				ms.Write(output, 0, output.Length);
			}
			else
			{
				byte[] tail = new byte[remaining];
				Array.Copy(output, 0, tail, 0, remaining);
				ms.Write(tail, 0, tail.Length);
			}

			ms.Dispose();
			return ms.ToArray();
		}

		private byte[] EncryptAes256(byte[] data)
		{
			return EncryptAes(data, aesFileKey);
		}

		private byte[] DecryptAes256(byte[] data)
		{
			return DecryptAes(data, aesFileKey);
		}

		private byte[] CreateIV()
		{
			// One AES block of random bytes.
			byte[] iv = new byte[16];
			random.GetBytes(iv);
			return iv;
		}

		/// <summary>
		/// RC4 key schedule: the key is repeated to fill 256 bytes, e.g. a 10-byte key gives 25
		/// full copies plus its first 6 bytes, and the identity permutation is then shuffled with
		/// it.
		/// </summary>
		private void InitRc4State(byte[] key, int keyLength)
		{
			byte[] keyStream = new byte[256];

			for (int i = 0; i < 256; i++)
			{
				keyStream[i] = key[i % keyLength];
				GetRc4State()[i] = (byte)i;
			}

			int j = 0;
			for (int i = 0; i < 256; i++)
			{
				j = (j + GetRc4State()[i] + keyStream[i]) % 256;
				byte temp = GetRc4State()[i];
				GetRc4State()[i] = GetRc4State()[j];
				GetRc4State()[j] = temp;
			}
		}
				
		/// <summary>
		/// A nonzero keyLength from a loaded file wins (64 bits gives 8); otherwise the mode gives
		/// 5, 16 or 32 bytes.
		/// </summary>
		protected internal int GetKeyLengthBytes()
		{	
			if (keyLength != 0)
				return keyLength / 8;

			if (GetEncryptionMode() == EncryptionLevelKind.Bit40)
				return 5;

			if (GetEncryptionMode() == EncryptionLevelKind.Bit128)
				return 16;

			return 32;
		}

		/// <summary>
		/// Builds the RC4 /O value: the key comes from the user password if one is set, else from
		/// the owner password, and the padded owner password is encrypted with it.
		/// </summary>
		private byte []ComputeOwnerValue()
		{
			string password;
			if (GetUserPassword() == null || GetUserPassword().Length == 0)
				password = GetOwnerPassword();
			else
				password = GetUserPassword();

			byte[] key = ComputeOwnerRc4Key(password);
			byte[] paddedPassword = PadPassword(GetOwnerPassword());
			byte[] result = Rc4(paddedPassword, key, key.Length);

			if (GetRevision() > 2)
			{
				// Revision 3 or later adds 19 more passes, each with the key XORed by 1 through
				// 19; CheckOwnerPassword undoes them in reverse order.
				for (byte i = 1; i < 20; i++)
				{
					byte[] roundKey = XorBytes(key, i);
					result = Rc4(result, roundKey, roundKey.Length);
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the 48-byte AES-256 /O value from a fresh 16-byte ownerSalt: SHA-256 of the user
		/// password, the first 8 salt bytes and the 48-byte userValue, then both salt halves
		/// appended. userValue must already exist, which EnsureKeys ensures by computing it first.
		/// </summary>
		private byte []ComputeOwnerValueAes256()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			ownerSalt = new byte[16];
			random.GetBytes(ownerSalt);
			byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
			Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
			Array.Copy(ownerSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userValue.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			Array.Copy(userValue, 0, input, passwordBytes.Length + validationSalt.Length, userValue.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
			Array.Copy(hash, 0, result, 0, hash.Length);
			Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
			Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);

			return result;
		}

		/// <summary>
		/// Hashes the user password with the second salt half and userValue, then encrypts the
		/// 32-byte aesFileKey with that hash; ownerSalt, userValue and aesFileKey must already be
		/// set.
		/// </summary>
		private byte []ComputeOwnerKeyAes256()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
			Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
			Array.Copy(ownerSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userValue.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, validationSalt.Length);
			Array.Copy(userValue, 0, input, passwordBytes.Length + validationSalt.Length, userValue.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			// 32 key bytes are exactly two AES blocks, so no padding is needed, and the IV is all
			// zero.
			Rijndael rijCBC = Rijndael.Create();
			rijCBC.Mode = CipherMode.CBC;
			rijCBC.KeySize = 256;
			rijCBC.Key = hash;
			rijCBC.IV = new byte[16];
			rijCBC.Padding = PaddingMode.None;
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, rijCBC.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(aesFileKey, 0, aesFileKey.Length);
			cs.Close();
			ms.Dispose();
			return ms.ToArray();
		}

		/// <summary>
		/// MD5 of the padded password, rehashed 50 more times from revision 3 on, then cut to the
		/// key length, e.g. 16 bytes in 128-bit mode.
		/// </summary>
		private byte []ComputeOwnerRc4Key(string password)
		{
			byte[] padded = PadPassword(password);
			byte[] hash = GetMd5Hasher().ComputeHash(padded);

			if (GetRevision() > 2)
			{
				for (int i = 0; i < 50; i++)
					hash = GetMd5Hasher().ComputeHash(hash);
			}

			byte[] key = new byte[GetKeyLengthBytes()];
			Array.Copy(hash, key, key.Length);

			return key;
		}

		/// <summary>
		/// Recovers aesFileKey from the /OE value when ownerSalt is set, otherwise from /UE when
		/// userSalt is set, hashing the password with the second salt half and decrypting with
		/// AES-256-CBC under a zero IV.
		/// </summary>
		private void DecryptFileKeyAes256(string password)
		{
			byte[] hash = null;
			byte[] encryptedKey = null;

			if (ownerSalt != null)
			{
				byte[] validationSalt = new byte[8];
				byte[] keySalt = new byte[8];
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				byte[] userData = new byte[48];
				// The owner path mixes in the first 48 bytes of /U, so /U must be at least 48
				// bytes long.
				Array.Copy(userValue, 0, userData, 0, 48);
				Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
				Array.Copy(ownerSalt, 8, keySalt, 0, 8);

				byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userData.Length];
				Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
				Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
				Array.Copy(userData, 0, input, passwordBytes.Length + validationSalt.Length, userData.Length);
				hash = GetSha256().ComputeHash(input);
				encryptedKey = ownerKey;
			}
			else if (userSalt != null)
			{
				byte[] validationSalt = new byte[8];
				byte[] keySalt = new byte[8];
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				Array.Copy(userSalt, 0, validationSalt, 0, 8);
				Array.Copy(userSalt, 8, keySalt, 0, 8);

				byte[] input = new byte[passwordBytes.Length + keySalt.Length];
				Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
				Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
				hash = GetSha256().ComputeHash(input);
				encryptedKey = userKey;
			}

			Rijndael rij = Rijndael.Create();
			rij.Mode = CipherMode.CBC;
			rij.KeySize = 256;
			rij.Key = hash;
			rij.IV = new byte[16];
			rij.Padding = PaddingMode.None;

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, rij.CreateDecryptor(), CryptoStreamMode.Write);
			cs.Write(encryptedKey, 0, encryptedKey.Length);
			cs.Close();
			ms.Dispose();

			aesFileKey = ms.ToArray();
		}

		/// <summary>
		/// Returns a new array; the input key is left unchanged for the next round.
		/// </summary>
		private byte[] XorBytes(byte[] data, byte value)
		{
			if (data == null)
				throw new Exception("No encrypt Error");

			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
				result[i] = (byte)(data[i] ^ value);

			return result;
		}

		/// <summary>
		/// Derives the RC4/AES-128 file key: MD5 over the padded password, the /O value, the four
		/// /P bytes and the document identifier, then cut to the key length and stored as the file
		/// key.
		/// </summary>
		private byte[] ComputeFileKey(string password, byte[] ownerEntry)
		{
			if (password == null)
				throw new Exception("No encrypt Error");

			if (ownerEntry == null)
				throw new Exception("No encrypt Error");

			byte[] padded = PadPassword(password);
            List<byte> lstData = new List<byte>();
            lstData.AddRange(padded);
            lstData.AddRange(ownerEntry);
			// Little-endian order, so 192 gives C0 00 00 00.
			byte[] permissionBytes = new byte[]{(byte)permissionBits, (byte)(permissionBits >> 8), (byte)(permissionBits >> 16), (byte)(permissionBits >> 24)};
			lstData.AddRange(permissionBytes);
			lstData.AddRange(GenerateSalt());

			// From revision 3 on, a disabled handler appends four 0xFF bytes to the hash input.
			if (GetRevision() > 2 && !IsEnabled())
			{
				lstData.Add(255);
				lstData.Add(255);
				lstData.Add(255);
				lstData.Add(255);
			}

			byte[] input = lstData.ToArray();

			if (GetMd5Hasher() == null)
				throw new Exception("No encrypt Error");

			byte[] hash = GetMd5Hasher().ComputeHash(input);
			int length = GetKeyLengthBytes();

			// Each of the 50 rounds rehashes only the first length bytes of the previous hash.
			if (GetRevision() > 2)
			{
				for (int i = 0; i < 50; i++)
				{
					byte[] part = new byte[length];
					Array.Copy(hash, part, part.Length);
					hash = GetMd5Hasher().ComputeHash(part);
				}
			}

			SetFileKey(new byte[length]);
			Array.Copy(hash, GetFileKey(), GetFileKey().Length);
			return GetFileKey();
		}

		private void GenerateFileKeyAes256()
		{
			// The AES-256 file key is 32 random bytes and is not derived from any password.
			aesFileKey = new byte[32];
			random.GetBytes(aesFileKey);
		}

		private byte[] ComputeUserValue()
		{
			// Revision 2 yields a plain RC4 value; every later revision takes the MD5-and-rounds
			// path.
			if (GetRevision() == 2)
				return ComputeUserValueRev2();

			return ComputeUserValueRev3();
		}

		/// <summary>
		/// Builds the 48-byte AES-256 /U value from a fresh 16-byte userSalt: SHA-256 of the owner
		/// password and the first 8 salt bytes, followed by both salt halves.
		/// </summary>
		private byte[] ComputeUserValueAes256()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			userSalt = new byte[16];
			random.GetBytes(userSalt);
			byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
			Array.Copy(userSalt, 0, validationSalt, 0, 8);
			Array.Copy(userSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			byte[] result = new byte[hash.Length + validationSalt.Length + keySalt.Length];
			Array.Copy(hash, 0, result, 0, hash.Length);
			Array.Copy(validationSalt, 0, result, hash.Length, validationSalt.Length);
			Array.Copy(keySalt, 0, result, hash.Length + validationSalt.Length, keySalt.Length);
			return result;
		}

		/// <summary>
		/// Encrypts aesFileKey under SHA-256 of the owner password and the second userSalt half;
		/// userSalt and aesFileKey must already be set.
		/// </summary>
		private byte[] ComputeUserKeyAes256()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
			Array.Copy(userSalt, 0, validationSalt, 0, 8);
			Array.Copy(userSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + keySalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			Rijndael rijCBC = Rijndael.Create();
			rijCBC.Mode = CipherMode.CBC;
			rijCBC.KeySize = 256;
			rijCBC.Key = hash;
			rijCBC.IV = new byte[16];
			rijCBC.Padding = PaddingMode.None;
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, rijCBC.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(aesFileKey, 0, aesFileKey.Length);
			cs.Close();
			ms.Dispose();
			return ms.ToArray();
		}

		private byte[] ComputePermsAes256()
		{
			// The 16-byte block holds the /P bits little-endian, four 0xFF bytes and eight fixed
			// bytes.
			byte[] block = new byte[16];
			byte[] permissionBytes = new byte[]{(byte)permissionBits, (byte)(permissionBits >> 8), (byte)(permissionBits >> 16), (byte)(permissionBits >> 24)};
			Array.Copy(permissionBytes, 0, block, 0, permissionBytes.Length);
			int index = permissionBytes.Length;
			block[index++] = 255;
			block[index++] = 255;
			block[index++] = 255;
			block[index++] = 255;
			block[index++] = 84;
			block[index++] = 97;
			block[index++] = 100;
			block[index++] = 98;
			block[index++] = 98;
			block[index++] = 98;
			block[index++] = 98;
			block[index++] = 98;

			Rijndael rij = Rijndael.Create();
			// The block is a single AES block, so ECB with no padding returns exactly 16 bytes.
			rij.Mode = CipherMode.ECB;
			rij.KeySize = 256;
			rij.Key = aesFileKey;
			rij.IV = new byte[16];
			rij.Padding = PaddingMode.None;
			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, rij.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(block, 0, block.Length);
			cs.Close();
			ms.Close();
			return ms.ToArray();
		}

		private byte[] ComputeUserValueRev2()
		{
			// Needs the file key from ComputeFileKey; EnsureKeys computes it just before.
			if (GetFileKey() == null)
				throw new Exception("No encrypt Error");

			byte[] padded = PadPassword(string.Empty);
			// RC4 of the 32 padding bytes with the file key, giving a 32-byte value.
			return Rc4(padded, GetFileKey());
		}

		/// <summary>
		/// MD5 of the padding and the identifier, RC4 with the file key, then 19 passes with the
		/// key XORed by 1 through 19.
		/// </summary>
		private byte[] ComputeUserValueRev3()
		{
			if (GetFileKey() == null)
				throw new Exception("No encrypt Error");

            List<byte> lstData = new List<byte>();
            byte[] bytes = PadPassword(string.Empty);
            lstData.AddRange(bytes);
            lstData.AddRange(GenerateSalt());
			byte[] input = lstData.ToArray();

			byte[] data = GetMd5Hasher().ComputeHash(input);
			byte[] passwordHash = new byte[16];
			Array.Copy(data, 0, passwordHash, 0, passwordHash.Length);

			byte[] result = Rc4(passwordHash, GetFileKey());
			for (byte i = 1; i < 20; i++)
			{
				byte[] key = XorBytes(GetFileKey(), i);
				result = Rc4(result, key, key.Length);
			}

			// The 16-byte result is padded to 32 with the first 16 padding bytes;
			// CheckUserPassword compares only the first 16.
			return PadPassword(result);
		}

        /// <summary>
        /// Builds all key material once after any setting change. Order matters: in 256-bit mode
        /// the owner value reads userValue, and the two keys and /Perms need aesFileKey; otherwise
        /// ComputeFileKey hashes /O, and ComputeUserValue needs the file key.
        /// </summary>
        void EnsureKeys()
		{
			if (keysReady)
				return;

			if (GetEncryptionMode() == EncryptionLevelKind.Bit256)
			{
				userValue = ComputeUserValueAes256();
				ownerValue = ComputeOwnerValueAes256();
				GenerateFileKeyAes256();
				userKey = ComputeUserKeyAes256();
				ownerKey = ComputeOwnerKeyAes256();
				perms = ComputePermsAes256();
			}
			else
			{
				if (GetMd5Hasher() == null)
					throw new Exception("No encrypt Error");

				ownerValue = ComputeOwnerValue();
				userPasswordBytes = ComputeFileKey(GetOwnerPassword(), ownerValue);
				userValue = ComputeUserValue();
			}

			keysReady = true;
		}

		/// <summary>
		/// MD5 of the input; inputs over 16 bytes shrink to key length plus 5, capped at 16, while
		/// shorter inputs such as the 10-byte one from DeriveObjectKey keep the full hash.
		/// </summary>
		byte []HashObjectKey(byte []byData)
		{
			if (byData == null)
				throw new Exception("No encrypt Error");

			int length = byData.Length;
			byte[] hash = GetMd5Hasher().ComputeHash(byData);
			byte[] ret = hash;

			if (length > 16)
			{
				int size = Math.Min(GetKeyLengthBytes() + 5, 16);
				ret = new byte[size];
				Array.Copy(hash, 0, ret, 0, size);
			}

            return ret;
		}

		/// <summary>
		/// As a side effect, userPasswordBytes becomes the candidate's file key, which is the key
		/// DeriveObjectKey uses after a match.
		/// </summary>
		bool CheckUserPassword(string password)  
		{
			if (pdfPage == EncryptionLevelKind.Bit256)
				return CheckUserPasswordAes256(password);

			userPasswordBytes = ComputeFileKey(password, ownerValue);
			byte[] expected = ComputeUserValue();

			// Revision 2 compares all bytes; later revisions compare only the first 16, and
			// BytesEqual throws if either array is shorter.
			if (GetRevision() == 2)
				return BytesEqual(expected, userValue);

			return BytesEqual(expected, userValue, 16);
		}

		/// <summary>
		/// Splits /U into a 32-byte expected hash and a 16-byte userSalt, then compares SHA-256 of
		/// the password and the first salt half.
		/// </summary>
		bool CheckUserPasswordAes256(string password)
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] expected = new byte[32];
			userSalt = new byte[16];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(userValue, 0, expected, 0, expected.Length);
			Array.Copy(userValue, 32, userSalt, 0, 16);
			Array.Copy(userSalt, 0, validationSalt, 0, validationSalt.Length);
			Array.Copy(userSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			bool valid = false;
			if (hash.Length == expected.Length)
			{
				int i = 0;
				while (i < hash.Length && hash[i] == expected[i])
					i++;

				if (i == hash.Length)
					valid = true;
			}

			// Runs whatever the comparison gave, so aesFileKey is replaced even after a failed
			// match.
			DecryptFileKeyAes256(password);
			return valid;
		}

		/// <summary>
		/// Turns the candidate into an RC4 key, decrypts /O to recover the user password, and
		/// accepts the candidate only if that recovered password passes CheckUserPassword.
		/// </summary>
		bool CheckOwnerPassword(string password)
		{
			if (pdfPage == EncryptionLevelKind.Bit256)
				return CheckOwnerPasswordAes256(password);

			userPasswordBytes = ComputeOwnerRc4Key(password);
			byte[] decrypted = ownerValue;

			if (GetRevision() == 2)
			{
				decrypted = Rc4(decrypted, userPasswordBytes);
			}
			else if (GetRevision() > 2)
			{
				decrypted = ownerValue;
				// Undoes ComputeOwnerValue by running the keys XORed with 19 down to 0.
				for (int i = 0; i < 20; i++)
				{
					byte[] key = XorBytes(userPasswordBytes, (byte)(20 - i - 1));
					decrypted = Rc4(decrypted, key);
				}
			}

			// Cleared so CheckUserPassword computes a fresh file key from the recovered password.
			userPasswordBytes = null;
			string recovered = UnpadPassword(decrypted);

			if (!CheckUserPassword(recovered))
				return false;

			ownerPassword = recovered;
			userPassword = password;
			return true;
		}

		/// <summary>
		/// Splits /O into a 32-byte expected hash and a 16-byte ownerSalt, and hashes the password
		/// with the first salt half and the first 48 bytes of /U.
		/// </summary>
		bool CheckOwnerPasswordAes256(string password)
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];
			byte[] expected = new byte[32];
			ownerSalt = new byte[16];
			byte[] userData = new byte[48];
			Array.Copy(userValue, 0, userData, 0, 48);
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(ownerValue, 0, expected, 0, expected.Length);
			Array.Copy(ownerValue, 32, ownerSalt, 0, 16);
			Array.Copy(ownerSalt, 0, validationSalt, 0, validationSalt.Length);
			Array.Copy(ownerSalt, validationSalt.Length, keySalt, 0, keySalt.Length);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + userData.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			Array.Copy(userData, 0, input, passwordBytes.Length + validationSalt.Length, userData.Length);
			byte[] hash = GetSha256().ComputeHash(input);

			bool valid = false;
			if (hash.Length == expected.Length)
			{
				int i = 0;
				while (i < hash.Length && hash[i] == expected[i])
					i++;

				if (i == hash.Length)
					valid = true;
			}

			DecryptFileKeyAes256(password);
			return valid;
		}

		/// <summary>
		/// Cuts the data at the first place where two bytes in a row match the first two padding
		/// bytes; a password "ab" followed by padding yields length 2.
		/// </summary>
		private string UnpadPassword(byte[] data)
		{
			int length = data.Length;

			for (int i = 0; i < length; i++)
			{
				if (data[i] == emptyPasswordEquivalenceKey[0] && i < length - 1 && data[i + 1] == emptyPasswordEquivalenceKey[1])
				{
					length = i;
					break;
				}
			}

			return PdfString.BytesToString(data, length);
		}

		/// <summary>
		/// Two nulls count as equal and a single null as unequal; arrays of different length never
		/// match.
		/// </summary>
		private bool BytesEqual(byte[] first, byte[] second)
		{
			if (first == null || second == null)
				return first == second;

			if (first.Length != second.Length)
				return false;

			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Compares only the first count bytes, but arrays of different length still fail, and
		/// either array shorter than count throws.
		/// </summary>
		private bool BytesEqual(byte[] first, byte[] second, int count)
		{
			if (first == null || second == null)
				return first == second;

			if (first.Length < count || second.Length < count)
				throw new Exception("No encrypt Error");

			if (first.Length != second.Length)
				return false;

			for (int i = 0; i < count; i++)
			{
				if (first[i] != second[i])
					return false;
			}

			return true;
		}

        /// <summary>
        /// Both dictionaries are newly created, so every ContainsKey check is false and all entries
        /// are set: /AESV2 with 128 for AES-128, /AESV3 with 32 for 256-bit mode.
        /// </summary>
        PdfDictionary CreateCryptFilters()
        {
            PdfDictionary cryptFilters = new PdfDictionary();
            PdfDictionary standardFilter = new PdfDictionary();

            if (!standardFilter.ContainsKey(new TextElement("/CFM")))
            {
                if (GetEncryptionMode() != EncryptionLevelKind.Bit256)
                    standardFilter.SetItem(new TextElement("/CFM"), new TextElement("/AESV2"));
                else
                    standardFilter.SetItem(new TextElement("/CFM"), new TextElement("/AESV3"));
            }

            if (!standardFilter.ContainsKey(new TextElement("/AuthEvent")))
                standardFilter.SetItem(new TextElement("/AuthEvent"), new TextElement("/DocOpen"));

            if (!standardFilter.ContainsKey(new TextElement("/Length")))
            {
                if (GetEncryptionMode() != EncryptionLevelKind.Bit256)
                    standardFilter.SetItem(new TextElement("/Length"), new IntegerElement(128L));
                else
                    standardFilter.SetItem(new TextElement("/Length"), new IntegerElement(32L));
            }

            if (!cryptFilters.ContainsKey(new TextElement("/StdCF")))
                cryptFilters.SetItem(new TextElement("/StdCF"), standardFilter);

            return cryptFilters;
        }

		public override void WriteObject(FilteredStreamWriter writer)
		{
			// EnsureKeys runs first so the written /U, /O and related values match the current
			// settings, and this dictionary fills itself before the base class writes it.
			EnsureKeys();
			WriteEntries();
			base.WriteObject(writer);
		}

		private void WriteEntries()
		{
			WriteTrailerEntries(this);
		}

		static EncryptionHandler()
		{
			// aesSalt is the 4-byte suffix DeriveObjectKey appends for AES object keys.
			emptyPasswordEquivalenceKeyLock = new object();
			aesSalt = new byte[]{115, 65, 108, 84};
		}

		#endregion


        // for encryption
		private string userPassword = string.Empty;
		private string ownerPassword = string.Empty;
		private EncryptionLevelKind pdfPage = EncryptionLevelKind.Bit128; /// 128 bits pdf
		private ElementAnchor encryptAlgorithm = ElementAnchor.Rc4; /// RC4/AES.
		private RandomNumberGenerator random = RandomNumberGenerator.Create();
		/// <summary>
		/// When false, ComputeFileKey appends four 0xFF bytes from revision 3 on.
		/// </summary>
		private bool enabled = true;
		/// <summary>
		/// Set by each setter that changes a value; only read through IsModified.
		/// </summary>
		private bool modified;
        /// <summary>
        /// True when /O, /U and related values match the current settings, either from EnsureKeys
        /// or from a loaded dictionary.
        /// </summary>
        private bool keysReady;
		private MD5CryptoServiceProvider md5Provider;
		private SHA256Managed sha256;
		/// <summary>
		/// Holds the 256-byte RC4 permutation, not a salt.
		/// </summary>
		private byte[] userValidationSalt;
		/// <summary>
		/// The 16-byte document identifier hashed into the file key.
		/// </summary>
		private byte[] reservedBytes;
		private byte[] ownerValue;
		private byte[] userValue;
		/// <summary>
		/// Holds the RC4/AES-128 file key, cleared after a failed password check.
		/// </summary>
		private byte[] userPasswordBytes;
		private PaintFlags permissions;
		/// <summary>
		/// A nonzero value overrides the revision GetRevision derives from the mode.
		/// </summary>
		private int fixedRevision;
		private static byte[] emptyPasswordEquivalenceKey;
		private static object emptyPasswordEquivalenceKeyLock;
		private bool encryptMetadata;
		/// <summary>
		/// The signed /P value, written as-is and hashed little-endian.
		/// </summary>
		private int permissionBits;
		private static readonly byte[] aesSalt;
		private byte[] userKey;
		private byte[] ownerKey;
		private byte[] perms;
		private byte[] aesFileKey;
		private byte[] userSalt;
		private byte[] ownerSalt;
		/// <summary>
		/// revision and version come from a loaded dictionary; zero means WriteTrailerEntries
		/// derives them from the mode.
		/// </summary>
		private int revision;
		private int version;
		/// <summary>
		/// Key length in bits from /Length or the mode; zero lets GetKeyLengthBytes fall back to
		/// the mode.
		/// </summary>
		private int keyLength;
	}
}
