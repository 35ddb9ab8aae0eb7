/*
 * Checks the library's PDF encryption pieces against values computed independently with .NET's Aes
 * and MD5. Encrypt drives the internal CbcCipher in the order the handler uses it. The output is
 * then decrypted as standard CBC, with its first 16 bytes used as the IV. The other tests rebuild
 * the file key from the password, owner key, permissions and file identifier, and rebuild the
 * per-object AES key, then compare them with what the handlers produce.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>
    /// The AES chaining, the standard security handler's file identifier, password padding and key, and the AES key of
    /// each object, reached through their internal classes.
    /// </summary>
    public class EncryptionTests
    {
        /// <summary>The 32 bytes that the PDF standard pads passwords with.</summary>
        static readonly byte[] Padding =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A,
        };

        /// <summary>Encrypts the data as the security handler does: the cipher's whole blocks, then its padded last block.</summary>
        static byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            object cipher = New("LanriVia.CbcCipher", key, iv, true);
            // AlignDownToBlock gives the length that whole blocks fill, and TransformBlocks writes
            // them into that array.
            byte[] blocks = new byte[(int)Call(cipher, "AlignDownToBlock", data.Length)];
            Call(cipher, "TransformBlocks", data, 0, data.Length, blocks, 0);
            // The buffered count is read only after TransformBlocks, since it must cover the bytes
            // that call held back for the final, padded block.
            byte[] last = new byte[(int)Call(cipher, "GetBufferIndex")];
            Call(cipher, "TransformFinalBlock", last);
            return blocks.Concat(last).ToArray();
        }

        [Fact]
        public void AesOutputStartsWithAnIvOfItsOwnPerMessageAndDecryptsAsStandardCbc()
        {
            // The key bytes are 1 to 16, which makes a 128-bit AES key. The two messages differ
            // only in the IV they are given.
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            byte[] text = Encoding.ASCII.GetBytes("Same text in both messages");
            byte[] first = Encrypt(key, Enumerable.Repeat((byte)0x11, 16).ToArray(), text);
            byte[] second = Encrypt(key, Enumerable.Repeat((byte)0x22, 16).ToArray(), text);

            Assert.NotEqual(first.Take(16), second.Take(16));
            foreach (byte[] message in new[] { first, second })
            {
                // Aes.Create defaults to CBC with PKCS7 padding, so this decrypt passes only if
                // the library pads the same way.
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, message.Take(16).ToArray()))
                    Assert.Equal(text, decryptor.TransformFinalBlock(message, 16, message.Length - 16));
            }
        }

        [Fact]
        public void EachEncryptedDocumentGetsItsOwnFileIdentifier()
        {
            // A document cannot be set up here, so the handlers belong to a bare one.
            object document = Blank("LanriVia.ElementWalker");
            object one = New("LanriVia.EncryptionHandler", document);
            object other = New("LanriVia.EncryptionHandler", document);

            // Both handlers share one document, so their different identifiers cannot come from
            // the document alone.
            Assert.NotEqual((byte[])Call(one, "GetFileId"), (byte[])Call(other, "GetFileId"));
        }

        [Fact]
        public void TheFileKeyIsTheOneAReaderDerivesFromThePasswordPaddedWithTheStandardBytes()
        {
            object document = Blank("LanriVia.ElementWalker");
            object handler = New("LanriVia.EncryptionHandler", document);
            // A 40-bit key is 5 bytes long, which is why only the first 5 bytes of the MD5 hash
            // are compared.
            Call(handler, "SetKeyStrength", Enum.Parse(Library.GetType("LanriVia.ElementTarget", true), "Key40Bit"));
            Call(handler, "SetUserPassword", "user");

            // The 4-byte password is filled to 32 bytes with the first 28 padding bytes. Then come
            // the owner key, the permission value as 4 bytes from BitConverter and the file
            // identifier, in that order.
            byte[] input = Encoding.ASCII.GetBytes("user").Concat(Padding).Take(32)
                .Concat((byte[])Call(handler, "GetOwnerKey"))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(Call(handler, "GetPasswordSource"))))
                .Concat((byte[])Call(handler, "GetFileId")).ToArray();
            using (MD5 md5 = MD5.Create())
                Assert.Equal(md5.ComputeHash(input).Take(5), (byte[])Call(handler, "GetEncryptedUserPassword"));
        }

        [Fact]
        public void AnAesObjectIsEncryptedWithTheKeyOfItsNumberAndTheStandardSalt()
        {
            // Passing true to CreateInstance allows a non-public parameterless constructor.
            object handler = Activator.CreateInstance(Library.GetType("LanriVia.PdfSecurityHandler", true), true);
            Call(handler, "SetCryptMethod", Enum.Parse(Library.GetType("CryptFilterKind", true), "Aes"));
            byte[] text = Encoding.ASCII.GetBytes("Content of object 7");

            // Object number 7 with the flag true returns the encrypted bytes, with the IV first.
            byte[] encrypted = (byte[])Call(handler, "ComputeObjectKey", 7L, text, true);

            byte[] key;
            using (MD5 md5 = MD5.Create())
                key = md5.ComputeHash(((byte[])Call(handler, "EncryptionKey")).Concat(new byte[] { 7, 0, 0, 0, 0 }).Concat(Encoding.ASCII.GetBytes("sAlT")).ToArray());
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, encrypted.Take(16).ToArray()))
                Assert.Equal(text, decryptor.TransformFinalBlock(encrypted, 16, encrypted.Length - 16));
        }
    }
}
