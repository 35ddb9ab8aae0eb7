/*
 * Stores one value encrypted. The writer draws a fresh random salt on each call and puts it ahead
 * of the cipher text, and the reader takes that salt back before decrypting. Both sides call
 * CreateAes with the passphrase and the salt, so the key and IV can be rebuilt only from the same
 * passphrase.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace CryptoHelper
{
    /// <summary>
    /// Keeps one serializable value in a file, encrypted with AES under a key derived from a
    /// passphrase; the file starts with the random salt of that key.
    /// </summary>
    public class CryptoHelper<T>
    {
        private const int SaltLength = 16;

        public void SerializeToBinaryFileEncrypted(string path, string passPhrase, T value)
        {
            byte[] salt = new byte[SaltLength];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);

            using (FileStream file = File.Create(path))
            using (Aes aes = CreateAes(passPhrase, salt))
            {
                // The salt is written before the CryptoStream opens, so it stays plain text;
                // disposing the CryptoStream writes the final padded block.
                file.Write(salt, 0, salt.Length);
                using (CryptoStream crypto = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    new BinaryFormatter().Serialize(crypto, value);
            }
        }

        public T DeSerializeFromBinaryFileEncrypted(string path, string passPhrase)
        {
            using (FileStream file = File.OpenRead(path))
            {
                byte[] salt = new byte[SaltLength];
                // A file shorter than 16 bytes cannot hold the salt, so reading stops before any
                // key is derived.
                if (file.Read(salt, 0, salt.Length) != salt.Length)
                    throw new InvalidDataException("The file " + path + " is too short.");

                using (Aes aes = CreateAes(passPhrase, salt))
                using (CryptoStream crypto = new CryptoStream(file, aes.CreateDecryptor(), CryptoStreamMode.Read))
                    return (T)new BinaryFormatter().Deserialize(crypto);
            }
        }

        private static Aes CreateAes(string passPhrase, byte[] salt)
        {
            using (Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(passPhrase, salt, 10000))
            {
                Aes aes = Aes.Create();
                // Key and IV are the first 32 and the next 16 bytes of one PBKDF2 output stream: a
                // 256-bit key and a 128-bit IV.
                aes.Key = keyDerivation.GetBytes(32);
                aes.IV = keyDerivation.GetBytes(16);
                return aes;
            }
        }
    }
}
