namespace LanriVia
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using DradaVexPdf;

	internal class PdfSecurityHandler : PdfDictionary
	{
		private bool keysComputed;

		private MD5CryptoServiceProvider md5;

		private SHA256Managed sha256;

		private byte[] rc4State;
		private byte[] fileId;

		private byte[] userEntry;
		private byte[] ownerEntry;

		private byte[] encryptionKey;

		private string userPassword = string.Empty;
		private string ownerPassword = string.Empty;

		private FontStyle2 permissions;

		private int revisionOverride;

		private bool keyReady;
		private static byte[] paddingBytes;

		private static object paddingLock = new object();

		private bool enabled;

		private int permissionFlags;

		private CipherAlgorithm algorithm = CipherAlgorithm.Rc4Bits128;

		private CryptFilterKind cryptMethod = CryptFilterKind.Rc4;

		private static readonly byte[] aesSalt = new byte[] { 115, 65, 108, 84 };

		private RandomNumberGenerator random = RandomNumberGenerator.Create();

		private byte[] ownerKeyEntry;
		private byte[] userKeyEntry;
		private byte[] permissionsEntry;
		private byte[] fileEncryptionKey; //32 bytes

		private byte[] ownerSalt; //validation salt and key salt
		private byte[] userSalt; //validation salt and key salt

		private bool encryptMetadata = true;

		private int versionEntry;
		private int revisionEntry;
		private int keyLengthBits;

		internal PdfSecurityHandler()
		{
			SetPaddingBytes(new byte[] { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A });
			SetRc4State(new byte[256]);
			SetAesEnabled(true);
			SetPermissions(FontStyle2.None);

			try
			{
				md5 = new MD5CryptoServiceProvider();
			}
			catch
			{
			}
		}

		private SHA256Managed Sha256Provider()
		{
			if (sha256 == null)
				sha256 = new SHA256Managed();
			return sha256;
		}

		public ElementList FileIdArray()
		{
			PdfString id = new PdfString(FileId());
			ElementList array = new ElementList();
			id.SetDirty(false);
			array.AddElement(id);
			array.AddElement(id);
			return array;
		}

		public CipherAlgorithm Algorithm()
		{
			return algorithm;
		}

		public void SetAlgorithm(CipherAlgorithm value)
		{
			if (algorithm != value)
			{
				algorithm = value;
				keyReady = true;
				keysComputed = false;
			}
		}

		public CryptFilterKind CryptMethod()
		{
			return cryptMethod;
		}

		public void SetCryptMethod(CryptFilterKind value)
		{
			cryptMethod = value;
		}

		internal FontStyle2 Permissions()
		{
			return permissions;
		}

		internal void SetPermissions(FontStyle2 value)
		{
			keyReady = true;
			permissions = value;
			permissionFlags = ((int)permissions | -3904) & -4;
			if (KeyLength() > 2)
				permissionFlags &= 4095;
			keysComputed = false;
		}

		public int KeyLength()
		{
			if (revisionOverride != 0)
				return revisionOverride;
			if (Algorithm() == CipherAlgorithm.Rc4Bits40)
				return 2;
			return 3;
		}

		internal string UserPassword()
		{
			return userPassword;
		}

		internal void SetUserPassword(string value)
		{
			int j = 2;
			if (value == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (Md5Provider() == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (userPassword != value)
			{
				keyReady = true;
				userPassword = value;
				keysComputed = false;
			}
		}

		internal string OwnerPassword()
		{
			return ownerPassword;
		}

		internal void SetOwnerPassword(string value)
		{
			int j = 0;
			if (value == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (Md5Provider() == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (ownerPassword != value)
			{
				keyReady = true;
				ownerPassword = value;
				keysComputed = false;
			}
		}

		protected byte[] FileId()
		{
			if (fileId == null)
			{
				fileId = new byte[16];
				random.GetBytes(fileId);
			}
			return fileId;
		}

		protected byte[] Rc4State()
		{
			return rc4State;
		}

		protected void SetRc4State(byte[] value)
		{
			if (rc4State != value)
				rc4State = value;
		}

		protected MD5CryptoServiceProvider Md5Provider()
		{
			return md5;
		}

		protected Encoding PasswordEncoding()
		{
			return Encoding.Default;
		}

		protected byte[] EncryptionKey()
		{
			return encryptionKey;
		}

		protected void SetEncryptionKey(byte[] value)
		{
			if (encryptionKey != value)
				encryptionKey = value;
		}

		internal bool CheckPermissions()
		{
			FontStyle2 current = Permissions();
			FontStyle2 all = FontStyle2.AllowPrint | FontStyle2.AllowModify | FontStyle2.AllowCopy | FontStyle2.AllowAnnotations
				| FontStyle2.AllowFillForms | FontStyle2.AllowAccessibility | FontStyle2.AllowAssembly | FontStyle2.AllowHighQualityPrint;

			bool restricted;
			if ((int)current != 0 && current != all)
				restricted = true;
			else if (ownerPassword.Length > 0)
				restricted = true;
			else
				restricted = userPassword.Length > 0;

			if (!enabled)
				return false;
			return restricted;
		}

		internal void SetAesEnabled(bool value)
		{
			enabled = value;
		}

		internal byte[] OwnerEntry()
		{
			ComputeKeys();
			return ownerEntry;
		}

		internal byte[] UserEntry()
		{
			ComputeKeys();
			return userEntry;
		}

		internal bool IsKeyReady()
		{
			return keyReady;
		}

		internal bool IsDecryptable()
		{
			return encryptMetadata;
		}

		internal void SetDecryptable(bool value)
		{
			encryptMetadata = value;
		}

		protected static byte[] PaddingBytes()
		{
			return paddingBytes;
		}

		protected static void SetPaddingBytes(byte[] value)
		{
			lock (paddingLock)
			{
				if (paddingBytes != value)
					paddingBytes = value;
			}
		}

		/// <summary>
		/// Reads the encryption settings from the encryption dictionary
		/// </summary>
		/// <param name="dictionary">The encryption dictionary</param>
		internal void ReadEncryptDictionary(PdfDictionary dictionary)
		{
			int j = 3;

			if (dictionary == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			TextValue filter = PdfWriter.UnwrapObject(dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)]) as TextValue;
			if (filter.Text != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j) + filter.Text + DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			permissionFlags = dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			permissions = (FontStyle2)(permissionFlags & 3903);
			algorithm = (CipherAlgorithm)dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			versionEntry = dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			revisionEntry = dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			if ((int)algorithm == 4 && (int)algorithm != dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)))
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			if ((int)algorithm == 5)
			{
				ownerKeyEntry = dictionary.GetTypedElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)).GetBytes();
				userKeyEntry = dictionary.GetTypedElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)).GetBytes();
				permissionsEntry = dictionary.GetTypedElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)).GetBytes();
			}

			ownerEntry = dictionary.GetTypedElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)).GetBytes();
			userEntry = dictionary.GetTypedElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)).GetBytes();

			if (dictionary.HasName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)))
				keyLengthBits = dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			else if (algorithm == CipherAlgorithm.Rc4Bits40)
				keyLengthBits = 40;
			else if (algorithm == CipherAlgorithm.Rc4Bits128)
				keyLengthBits = 128;
			else
				keyLengthBits = 256;

			if (keyLengthBits == 128 && dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)) < 4)
			{
				algorithm = CipherAlgorithm.Rc4Bits128;
				cryptMethod = CryptFilterKind.Rc4;
			}
			else if (keyLengthBits == 128 && dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)) == 4)
			{
				algorithm = CipherAlgorithm.Rc4Bits128;
				TextValue method = ((dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)] as PdfDictionary)
					[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)] as PdfDictionary)
					[new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))] as TextValue;
				if (method.Text == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))
					cryptMethod = CryptFilterKind.Rc4;
				else
					cryptMethod = CryptFilterKind.Aes;
			}
			else if (keyLengthBits == 40)
			{
				algorithm = CipherAlgorithm.Rc4Bits40;
			}
			else if (keyLengthBits > 128 || keyLengthBits <= 40 || keyLengthBits % 8 != 0
				|| dictionary.GetIntValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)) >= 4)
			{
				algorithm = CipherAlgorithm.AesBits256;
			}
			else
			{
				algorithm = CipherAlgorithm.Rc4Bits128;
				cryptMethod = CryptFilterKind.Rc4;
			}

			if (keyLengthBits != 0 && keyLengthBits % 8 != 0)
			{
				if (algorithm == CipherAlgorithm.Rc4Bits40 || algorithm == CipherAlgorithm.Rc4Bits128 || algorithm == CipherAlgorithm.AesBits256)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			}

			keysComputed = true;
		}

		/// <summary>
		/// Checks the password given to open a document and keeps it when it matches
		/// </summary>
		/// <param name="password">the password, might be empty</param>
		/// <param name="documentId">the document id</param>
		internal bool ApplyUserPassword(string password, PdfString documentId)
		{
			int j = 18;

			if (password == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (documentId == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			bool x = false;
			byte[] previousId = fileId;
			fileId = documentId.GetBytes().Clone() as byte[];

			if (IsOwnerPassword(password))
			{
				ownerPassword = password;
				x = true;
			}
			else if (IsUserPassword(password))
			{
				userPassword = password;
				x = true;
			}
			else
			{
				encryptionKey = null;
				x = false;
			}

			if (!x)
				fileId = previousId;

			return x;
		}

		internal byte[] ComputeObjectKey(long objectNumber, byte[] data, bool encrypt)
		{
			int j = 18;

			if (data == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			ComputeKeys();

			if (Algorithm() == CipherAlgorithm.AesBits256)
			{
				if (encrypt)
					return AesEncrypt(data);
				return AesDecrypt(data);
			}

			int generation = 0;
			int keyLength = 0;
			byte[] key = null;
			int k;

			if (EncryptionKey().Length == 5)
			{
				key = new byte[EncryptionKey().Length + 5];
				for (int i = 0; i < EncryptionKey().Length; i++)
					key[i] = EncryptionKey()[i];

				k = EncryptionKey().Length;
				key[k++] = (byte)objectNumber;
				key[k++] = (byte)(objectNumber >> 8);
				key[k++] = (byte)(objectNumber >> 16);
				key[k++] = (byte)generation;
				key[k++] = (byte)(generation >> 8);
				keyLength = key.Length;
				key = HashObjectKey(key);
			}
			else
			{
				if (CryptMethod() != CryptFilterKind.Aes)
					key = new byte[EncryptionKey().Length + 5];
				else
					key = new byte[EncryptionKey().Length + 9];

				Array.Copy(EncryptionKey(), key, EncryptionKey().Length);
				k = EncryptionKey().Length;
				key[k++] = (byte)objectNumber;
				key[k++] = (byte)(objectNumber >> 8);
				key[k++] = (byte)(objectNumber >> 16);
				key[k++] = (byte)generation;
				key[k++] = (byte)(generation >> 8);

				if (CryptMethod() == CryptFilterKind.Aes)
				{
					key[k++] = aesSalt[0];
					key[k++] = aesSalt[1];
					key[k++] = aesSalt[2];
					key[k++] = aesSalt[3];
				}

				key = Md5Provider().ComputeHash(key);
				keyLength = key.Length;
			}

			keyLength = Math.Min(keyLength, key.Length);

			if (CryptMethod() != CryptFilterKind.Aes)
				return Rc4(data, key, keyLength);

			if (encrypt)
				return AesEncrypt(data, key);
			return AesDecrypt(data, key);
		}

		/// <summary>
		/// Adds the encryption-related entries to the encryption dictionary
		/// </summary>
		/// <param name="dictionary">the encryption dictionary</param>
		internal void WriteEncryptDictionary(PdfDictionary dictionary)
		{
			int j = 4;

			dictionary.SetString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), permissionFlags);

			PdfString owner = new PdfString(OwnerEntry());
			owner.SetDirty(false);
			dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), owner);

			PdfString user = new PdfString(UserEntry());
			user.SetDirty(false);
			dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), user);

			dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), KeyByteLength() * 8);

			if (cryptMethod != CryptFilterKind.Aes && Algorithm() != CipherAlgorithm.AesBits256)
			{
				if (versionEntry > 0)
					dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), versionEntry);
				else
					dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), (int)algorithm + 1);

				if (revisionEntry > 0)
					dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), revisionEntry);
				else
					dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), (int)algorithm);
				return;
			}

			if (versionEntry > 0)
				dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), versionEntry);
			else
				dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), (int)algorithm + 2);

			if (revisionEntry > 0)
				dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), revisionEntry);
			else
				dictionary.SetInt(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), (int)algorithm + 2);

			dictionary.SetString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			dictionary.SetString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), new PdfDictionary(CreateCryptFilters()));

			if (Algorithm() == CipherAlgorithm.AesBits256)
			{
				PdfString ownerKey = new PdfString(ownerKeyEntry);
				ownerKey.SetDirty(false);
				dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), ownerKey);

				PdfString userKey = new PdfString(userKeyEntry);
				userKey.SetDirty(false);
				dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), userKey);

				PdfString perms = new PdfString(permissionsEntry);
				perms.SetDirty(false);
				dictionary.SetElementOrRemove(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j), perms);
			}
		}

		private byte[] PadPassword(string password)
		{
			if (password == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			byte[] buf = PasswordEncoding().GetBytes(password);
			return PadBytes(buf);
		}

		private byte[] PadBytes(byte[] data)
		{
			if (data == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

			byte[] x = new byte[32]; //padded with the standard 32 bytes
			int count = data.Length;

			if (count > 0)
				Array.Copy(data, 0, x, 0, Math.Min(count, 32));
			if (count < 32)
				Array.Copy(PaddingBytes(), 0, x, count, 32 - count);
			return x;
		}

		private byte[] Rc4(byte[] data, byte[] key)
		{
			return Rc4(data, key, key.Length);
		}

		private byte[] Rc4(byte[] data, byte[] key, int keyLength)
		{
			byte[] result = new byte[data.Length];
			InitRc4(key, keyLength);

			int length = data.Length;
			int j1 = 0;
			int j2 = 0;
			int j = 0;

			while (j < length)
			{
				j1 = (j1 + 1) % 256;
				j2 = (j2 + Rc4State()[j1]) % 256;
				byte t = Rc4State()[j1];
				Rc4State()[j1] = Rc4State()[j2];
				Rc4State()[j2] = t;
				int x = (Rc4State()[j1] + Rc4State()[j2]) % 256;
				byte y = Rc4State()[x];
				result[j] = (byte)(data[j] ^ y);
				j++;
			}

			return result;
		}

		/// <summary>
		/// Encrypts the data with AES
		/// </summary>
		/// <param name="data">data</param>
		/// <param name="key">key</param>
		private byte[] AesEncrypt(byte[] data, byte[] key)
		{
			MemoryStream stream = new MemoryStream();

			byte[] buffer = null;
			byte[] iv = CreateRandomIv();
			CbcCipher cipher = new CbcCipher(key, iv, true);
			buffer = new byte[cipher.AlignDownToBlock(data.Length)];
			cipher.TransformBlocks(data, 0, data.Length, buffer, 0);
			stream.Write(buffer, 0, buffer.Length);
			buffer = new byte[cipher.GetBufferIndex()];
			cipher.TransformFinalBlock(buffer);
			stream.Write(buffer, 0, buffer.Length);
			stream.Dispose();
			return stream.ToArray();
		}

		/// <summary>
		/// Decrypts AES data whose first 16 bytes are the initialization vector
		/// </summary>
		private byte[] AesDecrypt(byte[] data, byte[] key)
		{
			byte[] buffer = null;
			MemoryStream stream = new MemoryStream();
			byte[] iv = new byte[16];

			int remaining = data.Length;
			int offset = 0;
			int count = Math.Min(iv.Length - offset, remaining);
			Array.Copy(data, 0, iv, offset, count);
			remaining -= count;
			offset += count;

			if (offset != iv.Length || remaining <= 0)
				return data;

			CbcCipher cipher = new CbcCipher(key, iv, false);
			buffer = new byte[cipher.AlignDownToBlock(remaining)];
			cipher.TransformBlocks(data, offset, remaining, buffer, 0);
			stream.Write(buffer, 0, buffer.Length);
			buffer = new byte[cipher.GetBufferIndex()];
			remaining = cipher.TransformFinalBlock(buffer);

			if (buffer.Length == remaining)
			{
				stream.Write(buffer, 0, buffer.Length);
			}
			else
			{
				byte[] tail = new byte[remaining];
				Array.Copy(buffer, 0, tail, 0, remaining);
				stream.Write(tail, 0, tail.Length);
			}

			stream.Dispose();
			return stream.ToArray();
		}

		private byte[] AesEncrypt(byte[] data)
		{
			return AesEncrypt(data, fileEncryptionKey);
		}

		private byte[] AesDecrypt(byte[] data)
		{
			return AesDecrypt(data, fileEncryptionKey);
		}

		private byte[] CreateRandomIv()
		{
			byte[] iv = new byte[16];
			random.GetBytes(iv);
			return iv;
		}

		private void InitRc4(byte[] key, int keyLength)
		{
			byte[] k = new byte[256];
			int y;

			for (y = 0; y < 256; y++)
			{
				k[y] = key[y % keyLength];
				Rc4State()[y] = (byte)y;
			}

			int x = 0;
			for (int i = 0; i < 256; i++)
			{
				x = (x + Rc4State()[i] + k[i]) % 256;
				byte t = Rc4State()[i];
				Rc4State()[i] = Rc4State()[x];
				Rc4State()[x] = t;
			}
		}

		protected internal int KeyByteLength()
		{
			if (keyLengthBits != 0)
				return keyLengthBits / 8;
			if (Algorithm() == CipherAlgorithm.Rc4Bits40)
				return 5;
			if (Algorithm() == CipherAlgorithm.Rc4Bits128)
				return 16;
			return 32;
		}

		private byte[] ComputeRc4PasswordEntry()
		{
			string password;
			if (UserPassword() == null || UserPassword().Length == 0)
				password = OwnerPassword();
			else
				password = UserPassword();

			byte[] key = ComputeRc4Key(password);
			byte[] padded = PadPassword(OwnerPassword());
			byte[] entry = Rc4(padded, key, key.Length);

			if (KeyLength() > 2)
			{
				for (byte i = 1; i < 20; i++)
				{
					byte[] roundKey = XorBytes(key, i);
					entry = Rc4(entry, roundKey, roundKey.Length);
				}
			}
			return entry;
		}

		private byte[] ComputeUserHashEntry()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];

			userSalt = new byte[16];
			random.GetBytes(userSalt);

			byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
			Array.Copy(userSalt, 0, validationSalt, 0, 8);
			Array.Copy(userSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + ownerEntry.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			Array.Copy(ownerEntry, 0, input, passwordBytes.Length + validationSalt.Length, ownerEntry.Length);

			byte[] hash = Sha256Provider().ComputeHash(input);
			byte[] outArray = new byte[hash.Length + validationSalt.Length + keySalt.Length];
			Array.Copy(hash, 0, outArray, 0, hash.Length);
			Array.Copy(validationSalt, 0, outArray, hash.Length, validationSalt.Length);
			Array.Copy(keySalt, 0, outArray, hash.Length + validationSalt.Length, keySalt.Length);
			return outArray;
		}

		private byte[] ComputeUserKeyEntry()
		{
			byte[] keySalt = new byte[8];
			byte[] passwordBytes = Encoding.UTF8.GetBytes(userPassword);
			Array.Copy(userSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + keySalt.Length + ownerEntry.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
			Array.Copy(ownerEntry, 0, input, passwordBytes.Length + keySalt.Length, ownerEntry.Length);

			byte[] hash = Sha256Provider().ComputeHash(input);

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.CBC;
			aes.KeySize = 256;
			aes.Key = hash;
			aes.IV = new byte[16];
			aes.Padding = PaddingMode.None;

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(fileEncryptionKey, 0, fileEncryptionKey.Length);
			cs.Close();
			ms.Dispose();
			return ms.ToArray();
		}

		private byte[] ComputeRc4Key(string password)
		{
			byte[] padded = PadPassword(password);
			byte[] hash = Md5Provider().ComputeHash(padded);

			if (KeyLength() > 2)
			{
				for (int i = 0; i < 50; i++)
					hash = Md5Provider().ComputeHash(hash);
			}

			byte[] key = new byte[KeyByteLength()];
			Array.Copy(hash, key, key.Length);
			return key;
		}

		private void DecryptFileKey(string password)
		{
			byte[] hash = null;
			byte[] encrypted = null;

			if (userSalt != null)
			{
				byte[] keySalt = new byte[8];
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				byte[] entry = new byte[48];
				Array.Copy(ownerEntry, 0, entry, 0, 48);
				Array.Copy(userSalt, 8, keySalt, 0, 8);

				byte[] input = new byte[passwordBytes.Length + keySalt.Length + entry.Length];
				Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
				Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);
				Array.Copy(entry, 0, input, passwordBytes.Length + keySalt.Length, entry.Length);

				hash = Sha256Provider().ComputeHash(input);
				encrypted = userKeyEntry;
			}
			else if (ownerSalt != null)
			{
				byte[] keySalt = new byte[8];
				byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
				Array.Copy(ownerSalt, 8, keySalt, 0, 8);

				byte[] input = new byte[passwordBytes.Length + keySalt.Length];
				Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
				Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);

				hash = Sha256Provider().ComputeHash(input);
				encrypted = ownerKeyEntry;
			}

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.CBC;
			aes.KeySize = 256;
			aes.Key = hash;
			aes.IV = new byte[16];
			aes.Padding = PaddingMode.None;

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write);
			cs.Write(encrypted, 0, encrypted.Length);
			cs.Close();
			ms.Dispose();
			fileEncryptionKey = ms.ToArray();
		}

		private byte[] XorBytes(byte[] data, byte value)
		{
			if (data == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			int count = data.Length;
			byte[] x = new byte[count];
			int y = 0;

			while (y < count)
			{
				x[y] = (byte)(data[y] ^ value);
				y++;
			}

			return x;
		}

		private byte[] ComputeEncryptionKey(string password, byte[] entry)
		{
			int j = 18;

			if (password == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));
			if (entry == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			List<byte> data = new List<byte>();
			data.AddRange(PadPassword(password));
			data.AddRange(entry);

			byte[] flags = new byte[] { (byte)permissionFlags, (byte)(permissionFlags >> 8), (byte)(permissionFlags >> 16), (byte)(permissionFlags >> 24) };
			data.AddRange(flags);
			data.AddRange(FileId());

			if (KeyLength() > 2 && !IsDecryptable())
			{
				data.Add((byte)255);
				data.Add((byte)255);
				data.Add((byte)255);
				data.Add((byte)255);
			}

			byte[] buffer = data.ToArray();

			if (Md5Provider() == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			byte[] hash = Md5Provider().ComputeHash(buffer);
			int length = KeyByteLength();

			if (KeyLength() > 2)
			{
				for (int i = 0; i < 50; i++)
				{
					byte[] part = new byte[length];
					Array.Copy(hash, part, part.Length);
					hash = Md5Provider().ComputeHash(part);
				}
			}

			SetEncryptionKey(new byte[length]);
			Array.Copy(hash, EncryptionKey(), EncryptionKey().Length);
			return EncryptionKey();
		}

		private void GenerateFileKey()
		{
			fileEncryptionKey = new byte[32];
			random.GetBytes(fileEncryptionKey);
		}

		private byte[] ComputeRc4KeyEntry()
		{
			byte[] buf = null;
			if (KeyLength() != 2)
				buf = ComputeRc4KeyEntryR3();
			else
				buf = ComputeRc4KeyEntryR2();
			return buf;
		}

		private byte[] ComputeOwnerHashEntry()
		{
			byte[] validationSalt = new byte[8];
			byte[] keySalt = new byte[8];

			ownerSalt = new byte[16];
			random.GetBytes(ownerSalt);

			byte[] ownerPasswordBytes = Encoding.UTF8.GetBytes(ownerPassword);

			Array.Copy(ownerSalt, 0, validationSalt, 0, 8);
			Array.Copy(ownerSalt, 8, keySalt, 0, 8);

			byte[] total = new byte[ownerPasswordBytes.Length + validationSalt.Length];
			Array.Copy(ownerPasswordBytes, 0, total, 0, ownerPasswordBytes.Length);
			Array.Copy(validationSalt, 0, total, ownerPasswordBytes.Length, validationSalt.Length);

			byte[] hash = Sha256Provider().ComputeHash(total);
			byte[] outArray = new byte[hash.Length + validationSalt.Length + keySalt.Length];
			Array.Copy(hash, 0, outArray, 0, hash.Length);
			Array.Copy(validationSalt, 0, outArray, hash.Length, validationSalt.Length);
			Array.Copy(keySalt, 0, outArray, hash.Length + validationSalt.Length, keySalt.Length);

			return outArray;
		}

		private byte[] ComputeOwnerKeyEntry()
		{
			byte[] keySalt = new byte[8];

			byte[] passwordBytes = Encoding.UTF8.GetBytes(ownerPassword);
			Array.Copy(ownerSalt, 8, keySalt, 0, 8);

			byte[] input = new byte[passwordBytes.Length + keySalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(keySalt, 0, input, passwordBytes.Length, keySalt.Length);

			byte[] hash = Sha256Provider().ComputeHash(input);

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.CBC;
			aes.KeySize = 256;
			aes.Key = hash;
			aes.IV = new byte[16];
			aes.Padding = PaddingMode.None;

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);

			cs.Write(fileEncryptionKey, 0, fileEncryptionKey.Length);
			cs.Close();

			ms.Dispose();

			return ms.ToArray();
		}

		private byte[] ComputePermissionsEntry()
		{
			byte[] block = new byte[16];
			byte[] flags;
			int k;

			flags = new byte[] { (byte)permissionFlags, (byte)(permissionFlags >> 8), (byte)(permissionFlags >> 16), (byte)(permissionFlags >> 24) };
			Array.Copy(flags, 0, block, 0, flags.Length);
			k = flags.Length;
			block[k++] = (byte)255;
			block[k++] = (byte)255;
			block[k++] = (byte)255;
			block[k++] = (byte)255;
			block[k++] = 84;
			block[k++] = 97;
			block[k++] = 100;
			block[k++] = 98;
			block[k++] = 98;
			block[k++] = 98;
			block[k++] = 98;
			block[k++] = 98;

			Rijndael aes = Rijndael.Create();
			aes.Mode = CipherMode.ECB;
			aes.KeySize = 256;
			aes.Key = fileEncryptionKey;
			aes.IV = new byte[16];
			aes.Padding = PaddingMode.None;

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(block, 0, block.Length);
			cs.Close();
			ms.Close();

			return ms.ToArray();
		}

		private byte[] ComputeRc4KeyEntryR2()
		{
			int j = 6;
			if (EncryptionKey() == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			byte[] buf = PadPassword(string.Empty);

			return Rc4(buf, EncryptionKey());
		}

		private byte[] ComputeRc4KeyEntryR3()
		{
			int j = 19;

			if (EncryptionKey() == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			List<byte> temp = new List<byte>();
			temp.AddRange(PadPassword(string.Empty));
			temp.AddRange(FileId());
			byte[] data = temp.ToArray();

			byte[] md5Data = Md5Provider().ComputeHash(data);
			byte[] digest = new byte[16];
			Array.Copy(md5Data, 0, digest, 0, digest.Length);

			byte[] entry = Rc4(digest, EncryptionKey());

			for (byte k = 1; k < 20; k++)
			{
				byte[] roundKey = XorBytes(EncryptionKey(), k);
				entry = Rc4(entry, roundKey, roundKey.Length);
			}
			return PadBytes(entry);
		}

		private void ComputeKeys()
		{
			int j = 11;

			if (keysComputed)
				return;

			if (Algorithm() != CipherAlgorithm.AesBits256)
			{
				if (Md5Provider() == null)
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

				userEntry = ComputeRc4PasswordEntry();
				encryptionKey = ComputeEncryptionKey(OwnerPassword(), userEntry);
				ownerEntry = ComputeRc4KeyEntry();
			}
			else
			{
				ownerEntry = ComputeOwnerHashEntry();
				userEntry = ComputeUserHashEntry();
				GenerateFileKey();
				ownerKeyEntry = ComputeOwnerKeyEntry();
				userKeyEntry = ComputeUserKeyEntry();
				permissionsEntry = ComputePermissionsEntry();
			}

			keysComputed = true;
		}

		private byte[] HashObjectKey(byte[] key)
		{
			int j = 13;

			if (key == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j));

			int len = key.Length;
			byte[] hash = Md5Provider().ComputeHash(key);
			byte[] outArray = hash;

			if (len > 16)
			{
				int length = Math.Min(KeyByteLength() + 5, 16);
				outArray = new byte[length];
				Array.Copy(hash, 0, outArray, 0, length);
			}
			return outArray;
		}

		private bool IsOwnerPassword(string password)
		{
			if (algorithm == CipherAlgorithm.AesBits256)
				return IsOwnerPassword256(password);

			encryptionKey = ComputeEncryptionKey(password, userEntry);
			byte[] entry = ComputeRc4KeyEntry();

			if (KeyLength() == 2)
				return BytesEqual(entry, ownerEntry);
			return BytesEqualPrefix(entry, ownerEntry, 16);
		}

		private bool IsOwnerPassword256(string password)
		{
			if (!HasAes256Entries())
				return false;

			byte[] validationSalt = new byte[8];
			byte[] expected = new byte[32];
			ownerSalt = new byte[16];

			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(ownerEntry, 0, expected, 0, expected.Length);
			Array.Copy(ownerEntry, 32, ownerSalt, 0, 16);
			Array.Copy(ownerSalt, 0, validationSalt, 0, validationSalt.Length);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);

			byte[] hash = Sha256Provider().ComputeHash(input);
			bool x = false;

			if (hash.Length == expected.Length)
			{
				int k = 0;
				while (k < hash.Length && hash[k] == expected[k])
					k++;
				if (k == hash.Length)
					x = true;
			}

			DecryptFileKey(password);
			return x;
		}

		private bool IsUserPassword(string password)
		{
			if (algorithm == CipherAlgorithm.AesBits256)
				return IsUserPassword256(password);

			encryptionKey = ComputeRc4Key(password);
			byte[] entry = userEntry;

			if (KeyLength() == 2)
			{
				entry = Rc4(entry, encryptionKey);
			}
			else if (KeyLength() > 2)
			{
				entry = userEntry;
				for (int k = 0; k < 20; k++)
				{
					byte[] roundKey = XorBytes(encryptionKey, (byte)(20 - k - 1));
					entry = Rc4(entry, roundKey);
				}
			}

			encryptionKey = null;
			string recovered = GetPasswordFromPadded(entry);

			if (!IsOwnerPassword(recovered))
				return false;

			ownerPassword = recovered;
			userPassword = password;
			return true;
		}

		private bool IsUserPassword256(string password)
		{
			if (!HasAes256Entries())
				return false;

			byte[] validationSalt = new byte[8];
			byte[] expected = new byte[32];
			userSalt = new byte[16];
			byte[] entry = new byte[48];

			Array.Copy(ownerEntry, 0, entry, 0, 48);
			byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(userEntry, 0, expected, 0, expected.Length);
			Array.Copy(userEntry, 32, userSalt, 0, 16);
			Array.Copy(userSalt, 0, validationSalt, 0, validationSalt.Length);

			byte[] input = new byte[passwordBytes.Length + validationSalt.Length + entry.Length];
			Array.Copy(passwordBytes, 0, input, 0, passwordBytes.Length);
			Array.Copy(validationSalt, 0, input, passwordBytes.Length, validationSalt.Length);
			Array.Copy(entry, 0, input, passwordBytes.Length + validationSalt.Length, entry.Length);

			byte[] hash = Sha256Provider().ComputeHash(input);
			bool x = false;

			if (hash.Length == expected.Length)
			{
				int k = 0;
				while (k < hash.Length && hash[k] == expected[k])
					k++;
				if (k == hash.Length)
					x = true;
			}

			DecryptFileKey(password);
			return x;
		}

		private bool HasAes256Entries()
		{
			return ownerEntry != null && ownerEntry.Length >= 48
				&& userEntry != null && userEntry.Length >= 48
				&& ownerKeyEntry != null && ownerKeyEntry.Length == 32
				&& userKeyEntry != null && userKeyEntry.Length == 32;
		}

		/// <summary>
		/// Gets the password text from a padded password, cut where the padding starts
		/// </summary>
		private string GetPasswordFromPadded(byte[] data)
		{
			int length = data.Length;

			for (int k = 0; k < length; k++)
			{
				if (data[k] == paddingBytes[0] && k < length - 1 && data[k + 1] == paddingBytes[1])
				{
					length = k;
					break;
				}
			}

			return PdfString.ToLatin1String(data, length);
		}

		private bool BytesEqual(byte[] first, byte[] second)
		{
			if (first == null || second == null)
				return first == second;

			if (first.Length != second.Length)
				return false;

			for (int j = 0, len = first.Length; j < len; j++)
			{
				if (first[j] != second[j])
				{
					return false;
				}
			}

			return true;
		}

		private bool BytesEqualPrefix(byte[] first, byte[] second, int count)
		{
			if (first == null || second == null)
				return first == second;

			if (first.Length < count || second.Length < count)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			if (first.Length != second.Length)
				return false;

			for (int j = 0; j < count; ++j)
			{
				if (first[j] != second[j])
				{
					return false;
				}
			}
			return true;
		}

		private PdfDictionary CreateCryptFilters()
		{
			int j = 9;

			PdfDictionary filters = new PdfDictionary();
			PdfDictionary filter = new PdfDictionary();

			if (!filter.HasKey(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))))
			{
				if (Algorithm() == CipherAlgorithm.AesBits256)
					filter.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)));
				else
					filter.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)));
			}

			if (!filter.HasKey(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))))
				filter.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)));

			if (!filter.HasKey(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))))
			{
				if (Algorithm() == CipherAlgorithm.AesBits256)
					filter.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), new LongItem(32L));
				else
					filter.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), new LongItem(128L));
			}

			if (!filters.HasKey(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j))))
				filters.SetElement(new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", j)), filter);

			return filters;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			ComputeKeys();
			UpdateDictionary();
			base.Serialize(writer);
		}

		private void UpdateDictionary()
		{
			WriteEncryptDictionary(this);
		}
	}
}
