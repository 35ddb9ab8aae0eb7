using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace LanriVia
{
	internal class EncryptionHandler : PdfDictionary
	{
		private static byte[] padBytes;
		private bool keysComputed;
		private ElementWalker owner;
		private byte[] rc4State;
		private byte[] fileId;
		private byte[] ownerKey;
		private byte[] userKey;
		private byte[] encryptedUserPassword;
		private int revision;
		private bool modified;
		private MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
		private string ownerPassword = string.Empty;
		private string userPassword = string.Empty;
		private ElementTarget keyStrength = ElementTarget.Key128Bit;
		private ElementFlags passwordSource = ElementFlags.None;

		static EncryptionHandler()
		{
			SetPadBytes(new byte[] { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A });
		}

		public EncryptionHandler(ElementWalker owner)
		{
			if (owner == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			this.owner = owner;
			owner.RegisterElement(this);
			SetRc4State(new byte[256]);
		}

		protected static byte[] GetPadBytes()
		{
			return padBytes;
		}

		protected static void SetPadBytes(byte[] value)
		{
			if (padBytes == value)
			{
				return;
			}
			padBytes = value;
		}

		public string GetFilterName()
		{
			FilterName filterName = FilterName.Standard;
			return filterName.ToString();
		}

		public ElementTarget GetKeyStrength()
		{
			return keyStrength;
		}

		public void SetKeyStrength(ElementTarget value)
		{
			if (keyStrength == value)
			{
				return;
			}
			keyStrength = value;
			modified = true;
			keysComputed = false;
		}

		internal ElementFlags GetPasswordSource()
		{
			return passwordSource;
		}

		internal void SetPasswordSource(ElementFlags value)
		{
			if (passwordSource == value)
			{
				return;
			}
			modified = true;
			passwordSource = value;
			keysComputed = false;
		}

		public int GetRevision()
		{
			if (revision != 0)
			{
				return revision;
			}
			if (GetKeyStrength() == ElementTarget.Key40Bit)
			{
				return 2;
			}
			return 3;
		}

		internal string GetOwnerPassword()
		{
			return ownerPassword;
		}

		internal void SetOwnerPassword(string value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
			}
			if (ownerPassword != value)
			{
				modified = true;
				ownerPassword = value;
				keysComputed = false;
			}
		}

		internal string GetUserPassword()
		{
			return userPassword;
		}

		internal void SetUserPassword(string value)
		{
			if (value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (userPassword != value)
			{
				modified = true;
				userPassword = value;
				keysComputed = false;
			}
		}

		protected byte[] GetFileId()
		{
			if (fileId == null)
			{
				fileId = new byte[16];
				RandomNumberGenerator.Create().GetBytes(fileId);
			}
			return fileId;
		}

		protected byte[] GetRc4State()
		{
			return rc4State;
		}

		protected void SetRc4State(byte[] value)
		{
			if (rc4State == value)
			{
				return;
			}
			rc4State = value;
		}

		protected MD5CryptoServiceProvider GetMd5Provider()
		{
			return md5Provider;
		}

		protected Encoding GetAsciiEncoding()
		{
			return Encoding.ASCII;
		}

		protected byte[] GetEncryptedUserPassword()
		{
			return encryptedUserPassword;
		}

		protected void SetEncryptedUserPassword(byte[] value)
		{
			if (encryptedUserPassword == value)
			{
				return;
			}
			encryptedUserPassword = value;
		}

		internal bool HasPassword()
		{
			if (GetPasswordSource() != ElementFlags.None)
			{
				return true;
			}
			if (userPassword.Length > 0)
			{
				return true;
			}
			return ownerPassword.Length > 0;
		}

		internal byte[] GetUserKey()
		{
			EnsureKeys();
			return userKey;
		}

		internal byte[] GetOwnerKey()
		{
			EnsureKeys();
			return ownerKey;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			EnsureKeys();
			WriteEntries();
			base.Serialize(writer);
		}

		private void WriteEntries()
		{
			WriteFilter();
			WriteVersion();
			WriteRevision();
			WritePermissions();
			WriteOwnerKey();
			WriteUserKey();
			WriteLength();
		}

		private void WriteFilter()
		{
			TextValue filter = MakeKey(GetFilterName());
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), filter);
		}

		private void WriteVersion()
		{
			LongItem version = new LongItem((int)GetKeyStrength());
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), version);
		}

		private void WriteRevision()
		{
			LongItem revisionItem = new LongItem(GetRevision());
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), revisionItem);
		}

		private void WriteLength()
		{
			LongItem length = new LongItem(GetKeyLength() * 8);
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), length);
		}

		private void WritePermissions()
		{
			LongItem permissions = new LongItem((int)GetPasswordSource());
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), permissions);
		}

		private void WriteUserKey()
		{
			PdfString key = new PdfString(GetUserKey());
			key.SetDirty(false);
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), key);
		}

		private void WriteOwnerKey()
		{
			PdfString key = new PdfString(GetOwnerKey());
			key.SetDirty(false);
			SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), key);
		}

		private byte[] PadPassword(string password)
		{
			if (password == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			byte[] bytes = GetAsciiEncoding().GetBytes(password);
			return PadPassword(bytes);
		}

		private byte[] PadPassword(byte[] password)
		{
			if (password == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			byte[] padded = new byte[32];
			int length = password.Length;
			if (length > 0)
			{
				Array.Copy(password, 0, padded, 0, Math.Min(length, 32));
			}
			if (length < 32)
			{
				Array.Copy(GetPadBytes(), 0, padded, length, 32 - length);
			}
			return padded;
		}

		private byte[] Rc4(byte[] data, byte[] key)
		{
			return Rc4(data, key, key.Length);
		}

		private byte[] Rc4(byte[] data, byte[] key, int keyLength)
		{
			byte[] result = new byte[data.Length];
			InitRc4(key, keyLength);
			int dataLength = data.Length;
			int i = 0;
			int j = 0;
			for (int n = 0; n < dataLength; n++)
			{
				i = (i + 1) % 256;
				j = (j + GetRc4State()[i]) % 256;
				byte temp = GetRc4State()[i];
				GetRc4State()[i] = GetRc4State()[j];
				GetRc4State()[j] = temp;
				int index = (GetRc4State()[i] + GetRc4State()[j]) % 256;
				byte keyByte = GetRc4State()[index];
				result[n] = (byte)(data[n] ^ keyByte);
			}
			return result;
		}

		private void InitRc4(byte[] key, int keyLength)
		{
			byte[] keyBytes = new byte[256];
			for (int n = 0; n < 256; n++)
			{
				keyBytes[n] = key[n % keyLength];
				GetRc4State()[n] = (byte)n;
			}
			int j = 0;
			for (int i = 0; i < 256; i++)
			{
				j = (j + GetRc4State()[i] + keyBytes[i]) % 256;
				byte temp = GetRc4State()[i];
				GetRc4State()[i] = GetRc4State()[j];
				GetRc4State()[j] = temp;
			}
		}

		protected internal int GetKeyLength()
		{
			if (revision != 0)
			{
				if (revision == 2)
				{
					return 5;
				}
				return (int)(this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)] as LongItem).GetValue() / 8;
			}
			if (GetKeyStrength() == ElementTarget.Key40Bit)
			{
				return 5;
			}
			if (GetKeyStrength() == ElementTarget.Key128Bit)
			{
				return 16;
			}
			return 0;
		}

		private byte[] ComputeOwnerKey()
		{
			string password;
			if (GetOwnerPassword() == null || GetOwnerPassword().Length == 0)
			{
				password = GetUserPassword();
			}
			else
			{
				password = GetOwnerPassword();
			}
			byte[] rc4Key = ComputeOwnerRc4Key(password);
			byte[] paddedUserPassword = PadPassword(GetUserPassword());
			byte[] result = Rc4(paddedUserPassword, rc4Key, rc4Key.Length);
			if (GetRevision() > 2)
			{
				for (byte i = 1; i < 20; i++)
				{
					byte[] iterationKey = XorKey(rc4Key, i);
					result = Rc4(result, iterationKey, iterationKey.Length);
				}
			}
			return result;
		}

		private byte[] ComputeOwnerRc4Key(string password)
		{
			byte[] padded = PadPassword(password);
			GetMd5Provider().ComputeHash(padded);
			if (GetRevision() > 2)
			{
				for (int i = 0; i < 50; i++)
				{
					byte[] hash = GetMd5Provider().Hash;
					GetMd5Provider().ComputeHash(hash);
				}
			}
			byte[] key = new byte[GetKeyLength()];
			Array.Copy(GetMd5Provider().Hash, key, key.Length);
			return key;
		}

		private byte[] XorKey(byte[] key, byte value)
		{
			if (key == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			byte[] result = new byte[key.Length];
			int length = key.Length;
			for (int i = 0; i < length; i++)
			{
				result[i] = (byte)(key[i] ^ value);
			}
			return result;
		}

		private byte[] ComputeEncryptionKey(string password, byte[] ownerKeyValue)
		{
			if (password == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (ownerKeyValue == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			byte[] padded = PadPassword(password);
			ArrayList list = new ArrayList();
			list.AddRange(padded);
			list.AddRange(ownerKeyValue);
			int permissions = (int)GetPasswordSource();
			byte[] permissionBytes = new byte[] { (byte)permissions, (byte)(permissions >> 8), (byte)(permissions >> 16), (byte)(permissions >> 24) };
			list.AddRange(permissionBytes);
			list.AddRange(GetFileId());
			byte[] data = (byte[])list.ToArray(typeof(byte));
			GetMd5Provider().ComputeHash(data);
			if (GetRevision() > 2)
			{
				for (int i = 0; i < 50; i++)
				{
					byte[] hash = GetMd5Provider().Hash;
					GetMd5Provider().ComputeHash(hash);
				}
			}
			SetEncryptedUserPassword(new byte[GetKeyLength()]);
			Array.Copy(GetMd5Provider().Hash, GetEncryptedUserPassword(), GetEncryptedUserPassword().Length);
			return GetEncryptedUserPassword();
		}

		private byte[] ComputeUserKey()
		{
			byte[] result = null;
			if (GetRevision() == 2)
			{
				result = ComputeUserKeyRevision2();
			}
			else
			{
				result = ComputeUserKeyRevision3();
			}
			return result;
		}

		private byte[] ComputeUserKeyRevision2()
		{
			if (GetEncryptedUserPassword() == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			}
			byte[] padded = PadPassword(string.Empty);
			return Rc4(padded, GetEncryptedUserPassword());
		}

		private byte[] ComputeUserKeyRevision3()
		{
			if (GetEncryptedUserPassword() == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			ArrayList list = new ArrayList();
			byte[] padded = PadPassword(string.Empty);
			list.AddRange(padded);
			list.AddRange(GetFileId());
			byte[] data = (byte[])list.ToArray(typeof(byte));
			byte[] hash = GetMd5Provider().ComputeHash(data);
			byte[] firstBytes = new byte[16];
			Array.Copy(hash, 0, firstBytes, 0, firstBytes.Length);
			byte[] result = Rc4(firstBytes, GetEncryptedUserPassword());
			for (byte i = 1; i < 20; i++)
			{
				byte[] iterationKey = XorKey(GetEncryptedUserPassword(), i);
				result = Rc4(result, iterationKey, iterationKey.Length);
			}
			return PadPassword(result);
		}

		private void EnsureKeys()
		{
			if (keysComputed)
			{
				return;
			}
			ownerKey = ComputeOwnerKey();
			encryptedUserPassword = ComputeEncryptionKey(GetUserPassword(), ownerKey);
			userKey = ComputeUserKey();
			keysComputed = true;
		}
	}
}
