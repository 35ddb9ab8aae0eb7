/*
 * Checks EncryptingStream over FileWriter by encrypting into a temporary file. The test then
 * decrypts the whole file in one TransformFinalBlock, using a decryptor from the same Aes object
 * so the key and IV match. Getting the input back shows that no byte was lost or repeated and that
 * padding came only at the end. FileWriter must also wrap a failed open in an IOException that
 * carries the cause.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using App.Encryption;
using Xunit;

// Mono's runtime now and then crashes when two test classes start at once: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    public class EncryptingStreamTests
    {
        [Fact]
        public void WritesThroughFileWriterWhatDecryptsBackToTheInput()
        {
            // More than one full buffer (16 * 10000 bytes for AES), so both the block and the final path run.
            byte[] data = new byte[160000 + 37];
            new Random(1).NextBytes(data);
            string path = Path.GetTempFileName();
            try
            {
                using (Aes aes = Aes.Create())
                {
                    EncryptingStream stream = new EncryptingStream(new FileWriter(path), aes.CreateEncryptor());
                    // The first byte goes through WriteByte and the other 160036 through Write, so
                    // both entry points must feed the same cipher stream.
                    stream.WriteByte(data[0]);
                    stream.Write(data, 1, data.Length - 1);
                    stream.Close();
                    // The file is read only after Close, which must have written the last padded
                    // block, or the one-shot decryption could not return the input.
                    byte[] encrypted = File.ReadAllBytes(path);
                    byte[] decrypted = aes.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length);
                    Assert.Equal(data, decrypted);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FlushingMidwayKeepsOneCipherStream()
        {
            byte[] data = new byte[100];
            new Random(2).NextBytes(data);
            string path = Path.GetTempFileName();
            try
            {
                using (Aes aes = Aes.Create())
                {
                    EncryptingStream stream = new EncryptingStream(new FileWriter(path), aes.CreateEncryptor());
                    stream.Write(data, 0, 40);
                    // Flush must not finish the cipher. If it wrote a padded block after 40 bytes,
                    // the decrypted file would not equal the 100 input bytes.
                    stream.Flush();
                    stream.Write(data, 40, 60);
                    stream.Close();
                    byte[] encrypted = File.ReadAllBytes(path);
                    Assert.Equal(data, aes.CreateDecryptor().TransformFinalBlock(encrypted, 0, encrypted.Length));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FileWriterTurnsAnOpenFailureIntoIOException()
        {
            // A folder named by a new GUID does not exist yet, so opening a file inside it fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "out.bin");
            IOException e = Assert.Throws<IOException>(() => new FileWriter(path));
            Assert.NotNull(e.InnerException);
        }
    }
}
