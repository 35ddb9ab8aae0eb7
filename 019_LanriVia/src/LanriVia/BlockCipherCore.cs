/*
 * Runs AES in ECB mode without padding on one 16 byte block per call, reading input from index 0
 * and writing 16 bytes at outputOffset; any chaining across blocks is up to the caller.
 */
using System.Security.Cryptography;

namespace LanriVia
{
	/// <summary>The AES block cipher on single 16 byte blocks; the chaining is the caller's</summary>
	internal class BlockCipherCore
	{
		internal enum KeyVariant
		{
			Key128,
			Key256
		}

		private ICryptoTransform encryptor;

		private ICryptoTransform decryptor;

		public BlockCipherCore(KeyVariant variant, byte[] key)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			// Key128 gives a 128 bit key; any other variant gives 256.
			aes.KeySize = variant == KeyVariant.Key128 ? 128 : 256;
			aes.Key = key;
			encryptor = aes.CreateEncryptor();
			decryptor = aes.CreateDecryptor();
		}

		public int EncryptBlock(byte[] input, byte[] output, int outputOffset)
		{
			return encryptor.TransformBlock(input, 0, 16, output, outputOffset);
		}

		public int DecryptBlock(byte[] input, byte[] output, int outputOffset)
		{
			return decryptor.TransformBlock(input, 0, 16, output, outputOffset);
		}
	}
}
