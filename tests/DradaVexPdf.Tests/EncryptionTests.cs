using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The AES chaining and the standard security handler's file identifier, reached through their internal classes.</summary>
    public class EncryptionTests
    {
        /// <summary>Encrypts the data as the security handler does: the cipher's whole blocks, then its padded last block.</summary>
        static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            object cipher = New("LanriVia.CbcCipher", key, iv, true);
            byte[] blocks = new byte[(int)Call(cipher, "AlignDownToBlock", data.Length)];
            Call(cipher, "TransformBlocks", data, 0, data.Length, blocks, 0);
            byte[] last = new byte[(int)Call(cipher, "GetBufferIndex")];
            Call(cipher, "TransformFinalBlock", last);
            return blocks.Concat(last).ToArray();
        }

        [Fact]
        public void AesOutputStartsWithAnIvOfItsOwnPerMessageAndDecryptsAsStandardCbc()
        {
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] text = Encoding.ASCII.GetBytes("Same text in both messages");
            byte[] first = Encrypt(key, Enumerable.Repeat((byte)0x11, 16).ToArray(), text);
            byte[] second = Encrypt(key, Enumerable.Repeat((byte)0x22, 16).ToArray(), text);

            Assert.NotEqual(first.Take(16), second.Take(16));
            foreach (byte[] message in new[] { first, second })
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, message.Take(16).ToArray()))
                    Assert.Equal(text, decryptor.TransformFinalBlock(message, 16, message.Length - 16));
            }
        }

        [Fact]
        public void EachEncryptedDocumentGetsItsOwnFileIdentifier()
        {
            // A document cannot be set up here, so the handlers belong to a bare one.
            object document = FormatterServices.GetUninitializedObject(Library.GetType("LanriVia.ElementWalker", true));
            object one = New("LanriVia.EncryptionHandler", document);
            object other = New("LanriVia.EncryptionHandler", document);

            Assert.NotEqual((byte[])Call(one, "GetFileId"), (byte[])Call(other, "GetFileId"));
        }
    }
}
