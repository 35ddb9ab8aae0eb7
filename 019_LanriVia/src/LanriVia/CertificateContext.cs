using System;
using System.Text;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
namespace LanriVia
{
	/// <summary>
	/// Gets a X509 Certificate context that allows to access a certificate information.
	/// </summary>
	internal class CertificateContext : NativeCertificate, ICloneable, IDisposable
	{
		private SignMessagePara signPara;
		private int version;
		private byte[] serialNumber;
		private string subjectName;
		private string issuerName;
		private IntPtr handle;
		private uint signatureSize;
		private DateTime validFrom;
		private DateTime validTo;
		private bool disposed;

		public int Version()
		{
			return this.version;
		}

		public byte[] SerialNumber()
		{
			return this.serialNumber;
		}

		public string SubjectName()
		{
			return this.subjectName;
		}

		public string IssuerName()
		{
			return this.issuerName;
		}

		//get the certificate valid from date
		public DateTime ValidFrom()
		{
			return this.validFrom;
		}

		//get the certificate valid to date
		public DateTime ValidTo()
		{
			return this.validTo;
		}

		//get the certificate context
		protected internal IntPtr Handle()
		{
			return this.handle;
		}

		public CertificateContext(IntPtr certContext)
		{
			int key = 3;
			if (certContext == IntPtr.Zero)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("割䈶䬸䴺л", key));
			}

			this.SetContext(certContext);
		}

		//get the size of the signature that will be created by the CryptSignMessage function
		protected internal uint SignCurrentDirectory()
		{
			if (signatureSize == 0)
			{
				string directory = Environment.CurrentDirectory;
				byte[] bytes = Encoding.ASCII.GetBytes(directory);
				int[] sizes = new int[1] { bytes.Length };
				IntPtr bytesPtr = Marshal.AllocCoTaskMem(bytes.Length);
				Marshal.Copy(bytes, 0, bytesPtr, bytes.Length);
				IntPtr[] items = new IntPtr[1] { bytesPtr };
				CryptApi.CryptSignMessage(ref this.signPara, true, 1, items, sizes, IntPtr.Zero, ref signatureSize);
			}

			return signatureSize;
		}

		//compute the signature
		protected internal byte[] SignBlobs(byte[][] blobs)
		{
			int key = 17;
			if (blobs == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("にςти", key));
			}

			uint size = this.SignCurrentDirectory();
			int count = blobs.Length;
			byte[] signature = new byte[size];
			IntPtr[] items = new IntPtr[count];
			int[] sizes = new int[count];
			for (int i = 0; i < count; i++)
			{
				byte[] data = blobs[i];
				IntPtr p = Marshal.AllocCoTaskMem(data.Length);
				Marshal.Copy(data, 0, p, data.Length);
				items[i] = p;
				sizes[i] = data.Length;
			}

			IntPtr dataPtr = Marshal.AllocCoTaskMem((int)size);
			CryptApi.CryptSignMessage(ref this.signPara, true, (uint)count, items, sizes, dataPtr, ref size);
			Marshal.Copy(dataPtr, signature, 0, signature.Length);
			return signature;
		}

		//set the certificate context
		private void SetContext(IntPtr certContext)
		{
			this.handle = certContext;
			CertificateRecord info = (CertificateRecord)Marshal.PtrToStructure(((CertBlobHolder)Marshal.PtrToStructure(certContext, typeof(CertBlobHolder))).pCertInfo, typeof(CertificateRecord));
			this.version = info.dwVersion;
			this.serialNumber = new byte[info.SerialNumber.cbData];
			Marshal.Copy(info.SerialNumber.pbData, this.serialNumber, 0, this.serialNumber.Length);
			string algorithmId = info.SignatureAlgorithm.pszObjId;
			this.issuerName = this.DecodeName(info.Issuer);
			this.subjectName = this.DecodeName(info.Subject);
			this.validFrom = this.FileTimeToDateTime(info.NotBefore);
			this.validTo = this.FileTimeToDateTime(info.NotAfter);
			this.signPara = new SignMessagePara();
			this.signPara.cbSize = (uint)Marshal.SizeOf(typeof(SignMessagePara));
			this.signPara.dwMsgEncodingType = 65537;
			this.signPara.pSigningCert = this.handle;
			this.signPara.HashAlgorithm.pszObjId = algorithmId;
			this.signPara.HashAlgorithm.Parameters.cbData = 0;
			this.signPara.pvHashAuxInfo = new IntPtr(0);
			this.signPara.cMsgCert = 1;
			this.signPara.rgpMsgCert = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
			Marshal.StructureToPtr<IntPtr>(this.handle, this.signPara.rgpMsgCert, true);
			this.signPara.cMsgCrl = 0;
			this.signPara.rgpMsgCrl = new IntPtr(0);
			this.signPara.cAuthAttr = 0;
			this.signPara.rgAuthAttr = new IntPtr(0);
			this.signPara.cUnauthAttr = 0;
			this.signPara.rgUnauthAttr = new IntPtr(0);
			this.signPara.dwFlags = 0;
			this.signPara.dwInnerContentType = 0;
		}

		private DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME fileTime)
		{
			SystemTimeStruct systemTime = new SystemTimeStruct();
			IntPtr fileTimePtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(System.Runtime.InteropServices.ComTypes.FILETIME)));
			Marshal.StructureToPtr(fileTime, fileTimePtr, true);
			CharTypeNative.FileTimeToSystemTime(fileTimePtr, ref systemTime);
			return new DateTime((int)systemTime.Year, (int)systemTime.Month, (int)systemTime.Day, (int)systemTime.Hour, (int)systemTime.Minute, (int)systemTime.Second, (int)systemTime.Milliseconds);
		}

		private string DecodeName(EncodedData name)
		{
			int key = 1;
			IntPtr ptr = IntPtr.Zero;
			int size = 0;
			CryptApi.CryptDecodeObject(65537, new IntPtr(7), name.pbData, name.cbData, 0, ptr, ref size);
			ptr = Marshal.AllocHGlobal(size);
			CryptApi.CryptDecodeObject(65537, new IntPtr(7), name.pbData, name.cbData, 0, ptr, ref size);
			CertNameInfo nameInfo = (CertNameInfo)Marshal.PtrToStructure(ptr, typeof(CertNameInfo));
			string attributeId = string.Empty;
			ptr = nameInfo.rgRDN;
			AttributeEntry attribute = new AttributeEntry();
			int i = 0;
			while (DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key) != attributeId && nameInfo.cRDN != i)
			{
				AttributeList list = (AttributeList)Marshal.PtrToStructure(ptr, typeof(AttributeList));
				attribute = (AttributeEntry)Marshal.PtrToStructure(list.rgRDNAttr, typeof(AttributeEntry));
				attributeId = attribute.pszObjId;
				ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(list));
				i++;
			}

			byte[] value = new byte[attribute.Value.cbData];
			if (value.Length == 0)
			{
				return null;
			}

			Marshal.Copy(attribute.Value.pbData, value, 0, value.Length);
			if (attribute.dwValueType == 4)
			{
				return PdfHelper.BytesToString(value);
			}

			if (attribute.dwValueType == 12)
			{
				return Encoding.Unicode.GetString(value, 0, value.Length);
			}

			return string.Empty;
		}

		int NativeCertificate.GetVersion()
		{
			return this.Version();
		}

		byte[] NativeCertificate.GetSerialNumber()
		{
			return this.SerialNumber();
		}

		string NativeCertificate.GetIssuer()
		{
			return this.IssuerName();
		}

		string NativeCertificate.GetSubject()
		{
			return this.SubjectName();
		}

		DateTime NativeCertificate.GetValidFrom()
		{
			return this.ValidFrom();
		}

		DateTime NativeCertificate.GetValidTo()
		{
			return this.ValidTo();
		}

		public void Dispose()
		{
			if (!this.disposed)
			{
				CryptApi.CertFreeCertificateContext(this.handle);
				this.disposed = true;
			}
		}

		public object Clone()
		{
			CertificateContext copy = this.MemberwiseClone() as CertificateContext;
			copy.handle = CryptApi.CertDuplicateCertificateContext(this.handle);
			copy.serialNumber = new byte[this.serialNumber.Length];
			this.serialNumber.CopyTo(copy.serialNumber, 0);
			return copy;
		}
	}

}
