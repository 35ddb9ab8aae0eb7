// Stand-in for the crypt32 functions the certificate code calls through CryptApi (CryptSignMessage,
// CryptDecodeObject for X509_NAME, CertDuplicateCertificateContext, CertFreeCertificateContext) and for the
// CERT_CONTEXT, CERT_INFO and CRYPT_SIGN_MESSAGE_PARA structures it reads. A certificate context is unmanaged
// memory laid out as crypt32 lays it out, made from an X509Certificate2 by CreateContext; names are decoded
// from their DER bytes; the detached PKCS#7 signature is made with SignedCms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace LanriVia
{
    /// <summary>CRYPT_INTEGER_BLOB</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct EncodedData
    {
        public int cbData;
        public IntPtr pbData;
    }

    /// <summary>CRYPT_ALGORITHM_IDENTIFIER</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AlgorithmId
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public EncodedData Parameters;
    }

    /// <summary>CERT_CONTEXT</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CertBlobHolder
    {
        public uint dwCertEncodingType;
        public IntPtr pbCertEncoded;
        public uint cbCertEncoded;
        public IntPtr pCertInfo;
        public IntPtr hCertStore;
    }

    /// <summary>The start of CERT_INFO, up to the subject</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CertificateRecord
    {
        public int dwVersion;
        public EncodedData SerialNumber;
        public AlgorithmId SignatureAlgorithm;
        public EncodedData Issuer;
        public FILETIME NotBefore;
        public FILETIME NotAfter;
        public EncodedData Subject;
    }

    /// <summary>CRYPT_SIGN_MESSAGE_PARA</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SignMessagePara
    {
        public uint cbSize;
        public uint dwMsgEncodingType;
        public IntPtr pSigningCert;
        public AlgorithmId HashAlgorithm;
        public IntPtr pvHashAuxInfo;
        public uint cMsgCert;
        public IntPtr rgpMsgCert;
        public uint cMsgCrl;
        public IntPtr rgpMsgCrl;
        public uint cAuthAttr;
        public IntPtr rgAuthAttr;
        public uint cUnauthAttr;
        public IntPtr rgUnauthAttr;
        public uint dwFlags;
        public uint dwInnerContentType;
    }

    /// <summary>CERT_NAME_INFO: the count and the array of relative names</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CertNameInfo
    {
        public int cRDN;
        public IntPtr rgRDN;
    }

    /// <summary>CERT_RDN: the count and the array of attributes</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AttributeList
    {
        public int cRDNAttr;
        public IntPtr rgRDNAttr;
    }

    /// <summary>CERT_RDN_ATTR: object identifier, value type, value</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct AttributeEntry
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public int dwValueType;
        public EncodedData Value;
    }

    internal static class CryptApi
    {
        private static readonly Dictionary<IntPtr, X509Certificate2> certificates = new Dictionary<IntPtr, X509Certificate2>();

        /// <summary>Makes a certificate context of the certificate, laid out as crypt32 lays it out</summary>
        public static IntPtr CreateContext(X509Certificate2 certificate)
        {
            byte[] encoded = certificate.RawData;
            byte[] serial = certificate.GetSerialNumber();
            CertificateRecord info = new CertificateRecord();
            info.dwVersion = certificate.Version - 1;
            info.SerialNumber = Blob(serial);
            info.SignatureAlgorithm.pszObjId = certificate.SignatureAlgorithm.Value;
            info.Issuer = Blob(certificate.IssuerName.RawData);
            info.NotBefore = FileTime(certificate.NotBefore);
            info.NotAfter = FileTime(certificate.NotAfter);
            info.Subject = Blob(certificate.SubjectName.RawData);
            IntPtr infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertificateRecord)));
            Marshal.StructureToPtr(info, infoPtr, false);
            CertBlobHolder context = new CertBlobHolder();
            context.dwCertEncodingType = 65537;
            context.pbCertEncoded = Blob(encoded).pbData;
            context.cbCertEncoded = (uint)encoded.Length;
            context.pCertInfo = infoPtr;
            IntPtr handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(CertBlobHolder)));
            Marshal.StructureToPtr(context, handle, false);
            lock (certificates)
            {
                certificates[handle] = certificate;
            }
            return handle;
        }

        /// <summary>The context stays until it is freed; the duplicate is the same context</summary>
        public static IntPtr CertDuplicateCertificateContext(IntPtr context)
        {
            return context;
        }

        public static bool CertFreeCertificateContext(IntPtr context)
        {
            lock (certificates)
            {
                // Only the entry CryptSignMessage looks up is removed; the unmanaged blocks
                // CreateContext allocated stay. A context that is not known gives false, where
                // crypt32's function always returns nonzero.
                return certificates.Remove(context);
            }
        }

        /// <summary>
        /// Decodes an X509_NAME (7) into a CERT_NAME_INFO with its relative names and attributes in one buffer.
        /// With no buffer it gives the size the buffer needs.
        /// </summary>
        public static bool CryptDecodeObject(int encoding, IntPtr structType, IntPtr encoded, int encodedSize, int flags, IntPtr output, ref int size)
        {
            // Only X509_NAME is decoded, and the encoding type and flags are not read, where
            // crypt32 decodes many structure types and honours its decode flags.
            if (structType.ToInt64() != 7 || encoded == IntPtr.Zero)
            {
                return false;
            }
            byte[] der = new byte[encodedSize];
            Marshal.Copy(encoded, der, 0, encodedSize);
            List<List<KeyValuePair<string, KeyValuePair<int, byte[]>>>> names = ParseName(der);
            int pointer = IntPtr.Size;
            int nameInfoSize = Marshal.SizeOf(typeof(CertNameInfo));
            int rdnSize = Marshal.SizeOf(typeof(AttributeList));
            int attributeSize = Marshal.SizeOf(typeof(AttributeEntry));
            int needed = nameInfoSize + names.Count * rdnSize;
            foreach (List<KeyValuePair<string, KeyValuePair<int, byte[]>>> rdn in names)
            {
                needed += rdn.Count * attributeSize;
                foreach (KeyValuePair<string, KeyValuePair<int, byte[]>> attribute in rdn)
                {
                    needed += Align(attribute.Key.Length + 1, pointer) + Align(attribute.Value.Value.Length, pointer);
                }
            }
            // A buffer that is too small gives false with the needed size, as in crypt32, but no
            // last error is set here, where crypt32 sets ERROR_MORE_DATA.
            if (output == IntPtr.Zero || size < needed)
            {
                size = needed;
                return output == IntPtr.Zero;
            }
            long rdnStart = output.ToInt64() + nameInfoSize;
            long attributeStart = rdnStart + names.Count * rdnSize;
            long dataStart = attributeStart;
            foreach (List<KeyValuePair<string, KeyValuePair<int, byte[]>>> rdn in names)
            {
                dataStart += rdn.Count * attributeSize;
            }
            CertNameInfo nameInfo = new CertNameInfo();
            nameInfo.cRDN = names.Count;
            nameInfo.rgRDN = new IntPtr(rdnStart);
            Marshal.StructureToPtr(nameInfo, output, false);
            for (int i = 0; i < names.Count; i++)
            {
                AttributeList list = new AttributeList();
                list.cRDNAttr = names[i].Count;
                list.rgRDNAttr = new IntPtr(attributeStart);
                Marshal.StructureToPtr(list, new IntPtr(rdnStart + i * rdnSize), false);
                foreach (KeyValuePair<string, KeyValuePair<int, byte[]>> attribute in names[i])
                {
                    byte[] oid = Encoding.ASCII.GetBytes(attribute.Key + "\0");
                    Marshal.Copy(oid, 0, new IntPtr(dataStart), oid.Length);
                    IntPtr oidPtr = new IntPtr(dataStart);
                    dataStart += Align(oid.Length, pointer);
                    byte[] value = attribute.Value.Value;
                    Marshal.Copy(value, 0, new IntPtr(dataStart), value.Length);
                    Marshal.WriteIntPtr(new IntPtr(attributeStart), oidPtr);
                    Marshal.WriteInt32(new IntPtr(attributeStart + pointer), attribute.Value.Key);
                    Marshal.WriteInt32(new IntPtr(attributeStart + 2 * pointer), value.Length);
                    Marshal.WriteIntPtr(new IntPtr(attributeStart + 3 * pointer), new IntPtr(dataStart));
                    dataStart += Align(value.Length, pointer);
                    attributeStart += attributeSize;
                }
            }
            size = needed;
            return true;
        }

        /// <summary>
        /// Makes the detached PKCS#7 signature of the data with the signing certificate of the parameters.
        /// With no buffer it gives the size the buffer needs.
        /// </summary>
        public static bool CryptSignMessage(ref SignMessagePara para, bool detached, uint count, IntPtr[] items, int[] sizes, IntPtr output, ref uint size)
        {
            X509Certificate2 certificate;
            lock (certificates)
            {
                if (!certificates.TryGetValue(para.pSigningCert, out certificate))
                {
                    return false;
                }
            }
            MemoryStream content = new MemoryStream();
            for (int i = 0; i < count; i++)
            {
                byte[] data = new byte[sizes[i]];
                Marshal.Copy(items[i], data, 0, data.Length);
                content.Write(data, 0, data.Length);
            }
            SignedCms cms = new SignedCms(new ContentInfo(content.ToArray()), detached);
            // Of the parameters only the signing certificate and the hash algorithm are read. The
            // certificate, CRL and attribute arrays, the flags and the inner content type are not,
            // so the certificates embedded follow CmsSigner's default include option, where
            // crypt32 embeds those given in rgpMsgCert.
            CmsSigner signer = new CmsSigner(certificate);
            if (!string.IsNullOrEmpty(para.HashAlgorithm.pszObjId))
            {
                signer.DigestAlgorithm = new Oid(para.HashAlgorithm.pszObjId);
            }
            cms.ComputeSignature(signer, true);
            byte[] signature = cms.Encode();
            if (output == IntPtr.Zero)
            {
                size = (uint)signature.Length + 256;
                return true;
            }
            if (size < signature.Length)
            {
                size = (uint)signature.Length;
                return false;
            }
            Marshal.Copy(signature, 0, output, signature.Length);
            for (int i = signature.Length; i < size; i++)
            {
                Marshal.WriteByte(output, i, 0);
            }
            size = (uint)signature.Length;
            return true;
        }

        private static EncodedData Blob(byte[] data)
        {
            EncodedData blob = new EncodedData();
            blob.cbData = data.Length;
            blob.pbData = Marshal.AllocHGlobal(Math.Max(1, data.Length));
            Marshal.Copy(data, 0, blob.pbData, data.Length);
            return blob;
        }

        private static FILETIME FileTime(DateTime time)
        {
            long value = time.ToFileTimeUtc();
            FILETIME fileTime = new FILETIME();
            fileTime.dwLowDateTime = (int)(value & 0xFFFFFFFF);
            fileTime.dwHighDateTime = (int)(value >> 32);
            return fileTime;
        }

        private static int Align(int value, int alignment)
        {
            return (value + alignment - 1) / alignment * alignment;
        }

        /// <summary>
        /// Reads a DER Name: a sequence of sets of (object identifier, value) sequences. Values keep their
        /// crypt32 type: printable (4), IA5 (7), teletex (5) as bytes; BMP and UTF-8 strings as UTF-16 (12).
        /// </summary>
        private static List<List<KeyValuePair<string, KeyValuePair<int, byte[]>>>> ParseName(byte[] der)
        {
            List<List<KeyValuePair<string, KeyValuePair<int, byte[]>>>> names = new List<List<KeyValuePair<string, KeyValuePair<int, byte[]>>>>();
            int position = 0;
            int end = ReadHeader(der, ref position);
            end += position;
            while (position < end)
            {
                int setLimit = ReadHeader(der, ref position);
                setLimit += position;
                List<KeyValuePair<string, KeyValuePair<int, byte[]>>> rdn = new List<KeyValuePair<string, KeyValuePair<int, byte[]>>>();
                while (position < setLimit)
                {
                    ReadHeader(der, ref position);
                    int oidLength = ReadHeader(der, ref position);
                    string oid = DecodeOid(der, position, oidLength);
                    position += oidLength;
                    byte tag = der[position];
                    int valueLength = ReadHeader(der, ref position);
                    byte[] value = new byte[valueLength];
                    Array.Copy(der, position, value, 0, valueLength);
                    position += valueLength;
                    int type = 3;
                    if (tag == 0x13)
                    {
                        type = 4;
                    }
                    else if (tag == 0x16)
                    {
                        type = 7;
                    }
                    else if (tag == 0x14)
                    {
                        type = 5;
                    }
                    else if (tag == 0x1E)
                    {
                        type = 12;
                        value = Encoding.Unicode.GetBytes(Encoding.BigEndianUnicode.GetString(value));
                    }
                    else if (tag == 0x0C)
                    {
                        type = 12;
                        value = Encoding.Unicode.GetBytes(Encoding.UTF8.GetString(value));
                    }
                    rdn.Add(new KeyValuePair<string, KeyValuePair<int, byte[]>>(oid, new KeyValuePair<int, byte[]>(type, value)));
                }
                names.Add(rdn);
            }
            return names;
        }

        /// <summary>Reads a tag and a length; returns the length, position is then at the contents</summary>
        private static int ReadHeader(byte[] der, ref int position)
        {
            position++;
            int length = der[position++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = length << 8 | der[position++];
                }
            }
            return length;
        }

        private static string DecodeOid(byte[] der, int offset, int length)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(der[offset] / 40).Append('.').Append(der[offset] % 40);
            long value = 0;
            for (int i = offset + 1; i < offset + length; i++)
            {
                value = value << 7 | (long)(der[i] & 0x7F);
                if ((der[i] & 0x80) == 0)
                {
                    builder.Append('.').Append(value);
                    value = 0;
                }
            }
            return builder.ToString();
        }
    }
}
