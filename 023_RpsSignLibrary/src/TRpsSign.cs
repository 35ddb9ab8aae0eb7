/*
 * Signs text with the RSA private key of a certificate taken from the current user's personal
 * store. setSubjectName must be called before RSAPKCS1Signature. Each signing call looks the
 * certificate up again by that name, hashes the input's ASCII bytes with SHA-1, and returns the
 * PKCS#1 v1.5 signature as Base64.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Runtime.InteropServices;

namespace RpsSignLibrary
{
    [Guid("409DEFB2-E70E-46d2-BAC5-D1FF61A9D630"), ClassInterface(ClassInterfaceType.None)]
    public class TRpsSign : IRpsSign
    {
        private string _SubjectName;
        private X509Certificate2 _cert;

        private void LoadCertificate()
        {
            if (string.IsNullOrEmpty(_SubjectName)) throw new Exception("Subject Name not defined");
            _cert = FindCertificateBySubjectName();
            if (_cert == null) throw new Exception("Certify not found");
        }

        private X509Certificate2 FindCertificateBySubjectName()
        {
            X509Store store = new X509Store(StoreName.My);
            store.Open(OpenFlags.MaxAllowed);
            foreach (X509Certificate2 certificate in store.Certificates)
            {
                // The first certificate in store order whose subject contains the name wins, so
                // "CN=Ab" also matches "CN=Abc".
                if (certificate.Subject.Contains(_SubjectName)) return certificate;
            }
            return null;
        }

        #region IRpsSign members
        public string getSubjectName()
        {
            return _SubjectName;
        }

        public void setSubjectName(string Value)
        {
            _SubjectName = Value;
        }

        public string RSAPKCS1Signature(string Value)
        {
            LoadCertificate();
            // The cast throws InvalidCastException when the key is not an
            // RSACryptoServiceProvider.
            RSACryptoServiceProvider cryptoServiceProvider = (RSACryptoServiceProvider)_cert.PrivateKey;
            RSAPKCS1SignatureFormatter rsaFormatter = new RSAPKCS1SignatureFormatter(cryptoServiceProvider);

            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?' before hashing.
            byte[] dataToSign = Encoding.ASCII.GetBytes(Value);
            byte[] hash = sha1.ComputeHash(dataToSign);

            rsaFormatter.SetHashAlgorithm("SHA1");
            return Convert.ToBase64String(rsaFormatter.CreateSignature(hash));
        }

        #endregion
    }
    
}
