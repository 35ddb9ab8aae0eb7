/*
 * Checks that TRpsSign signs text with the private key of a certificate that it finds in the
 * current user's personal store by a name inside the subject. The test builds a self-signed
 * certificate by hand from DER pieces and stores its private key in the container where the store
 * looks. It adds the certificate to the store, asks for a signature and verifies it with the
 * certificate's public key. The certificate is removed again in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RpsSignLibrary;
using Xunit;

namespace RpsSignLibrary.Tests
{
    public class TRpsSignTests
    {
        /// <summary>
        /// A static constructor runs before any test in the class, so the store and the key
        /// containers land in a new temporary folder rather than the user's own.
        /// </summary>
        static TRpsSignTests()
        {
            // Mono keeps the CurrentUser store and its key containers under this folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "rpssign-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Encodes one element as tag, length and content, where content is the parts joined. A
        /// length below 128 takes one byte, below 256 takes 0x81 and one byte, and otherwise 0x82
        /// and two big-endian bytes; for example, 300 bytes give 82 01 2C.
        /// </summary>
        static byte[] Der(byte tag, params byte[][] parts)
        {
            byte[] content = parts.SelectMany(p => p).ToArray();
            int n = content.Length;
            byte[] length = n < 0x80 ? new[] { (byte)n } : n < 0x100 ? new byte[] { 0x81, (byte)n } : new byte[] { 0x82, (byte)(n >> 8), (byte)n };
            return new[] { tag }.Concat(length).Concat(content).ToArray();
        }

        static byte[] Integer(byte[] bigEndian)
        {
            // A leading zero byte is added when the top bit is set, so a value such as a 2048-bit
            // modulus is not read as negative.
            return Der(0x02, bigEndian[0] >= 0x80 ? new byte[] { 0 } : new byte[0], bigEndian);
        }

        /// <summary>Self-signed certificate (SHA-1 with RSA) for the key; puts the key into the container the store looks in.</summary>
        static X509Certificate2 MakeCertificate(string subject, RSA rsa)
        {
            byte[] sha1WithRsa = Der(0x30, new byte[] { 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x05, 0x05, 0x00 });
            byte[] rsaEncryption = Der(0x30, new byte[] { 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 });
            byte[] name = Der(0x30, Der(0x31, Der(0x30, new byte[] { 0x06, 0x03, 0x55, 0x04, 0x03 }, Der(0x0C, Encoding.UTF8.GetBytes(subject)))));
            // Valid from a day before now to a day after now, so the certificate counts as current
            // while the test runs.
            byte[] validity = Der(0x30, Der(0x17, Encoding.ASCII.GetBytes(DateTime.UtcNow.AddDays(-1).ToString("yyMMddHHmmss") + "Z")),
                Der(0x17, Encoding.ASCII.GetBytes(DateTime.UtcNow.AddDays(1).ToString("yyMMddHHmmss") + "Z")));
            RSAParameters key = rsa.ExportParameters(true);
            byte[] publicKey = Der(0x30, rsaEncryption, Der(0x03, new byte[] { 0 }, Der(0x30, Integer(key.Modulus), Integer(key.Exponent))));
            // The same name is used as issuer and subject, which makes the certificate
            // self-signed.
            byte[] tbs = Der(0x30, Der(0xA0, Integer(new byte[] { 2 })), Integer(new byte[] { 1 }), sha1WithRsa, name, validity, name, publicKey);
            // The signed part is signed with the same key, using SHA-1 and PKCS#1 padding to match
            // the algorithm written into it.
            byte[] signature = rsa.SignData(tbs, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            var cert = new X509Certificate2(Der(0x30, tbs, sha1WithRsa, Der(0x03, new byte[] { 0 }, signature)));

            // Mono's store finds a certificate's private key in the key container named after the hash of its signed part.
            string container = BitConverter.ToString(SHA1.Create().ComputeHash(tbs)).Replace("-", "");
            // The private key is imported into the named container, and PersistKeyInCsp keeps it
            // there after this object is gone.
            var stored = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container });
            stored.ImportParameters(key);
            stored.PersistKeyInCsp = true;
            return cert;
        }

        [Fact]
        public void SignsWithTheStoreCertificateWhoseSubjectHoldsTheName()
        {
            // A random name makes the subject unique, so the search cannot match a certificate
            // left over from another run.
            string name = Guid.NewGuid().ToString("N");
            X509Certificate2 cert;
            using (var rsa = new RSACryptoServiceProvider(2048))
                cert = MakeCertificate("RpsSign " + name + " Test", rsa);
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            try
            {
                IRpsSign sign = new TRpsSign();
                sign.setSubjectName(name);
                // The signature comes back as Base64.
                byte[] signature = Convert.FromBase64String(sign.RSAPKCS1Signature("Rechnung 4711"));

                var publicKey = (RSA)cert.PublicKey.Key;
                // Verifying against the ASCII bytes with the public key shows that the matching
                // private key was used; a single changed digit must fail.
                Assert.True(publicKey.VerifyData(Encoding.ASCII.GetBytes("Rechnung 4711"), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                Assert.False(publicKey.VerifyData(Encoding.ASCII.GetBytes("Rechnung 4712"), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            }
            finally
            {
                // Runs even when an assertion fails, so test certificates do not pile up in the
                // store.
                store.Remove(cert);
                store.Close();
            }
        }
    }
}
