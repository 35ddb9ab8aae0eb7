using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace LanriVia
{
	internal class CertificateCollection : System.Collections.CollectionBase
	{
		public Certificate this[int index]
		{
			get
			{
				return List[index] as Certificate;
			}
		}

		public int Add(Certificate certificate)
		{
			if (certificate == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
			}
			return List.Add(certificate);
		}

		public Certificate FindByThumbprint(byte[] thumbprint)
		{
			if (thumbprint == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 3));
			}
			Certificate result = null;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				Certificate certificate = this[i];
				if (BytesEqual(certificate.kd(), thumbprint))
				{
					result = certificate;
					break;
				}
			}
			return result;
		}

		public Certificate FindBySubjectName(string subjectName)
		{
			if (subjectName == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 1));
			}
			Certificate result = null;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				Certificate certificate = this[i];
				if (certificate.ke() == subjectName)
				{
					result = certificate;
					break;
				}
			}
			return result;
		}

		public Certificate FindByFriendlyName(string friendlyName)
		{
			if (friendlyName == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
			}
			Certificate result = null;
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				Certificate certificate = this[i];
				if (certificate.kf() == friendlyName)
				{
					result = certificate;
					break;
				}
			}
			return result;
		}

		private bool BytesEqual(byte[] first, byte[] second)
		{
			if (first == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 8));
			}
			if (second == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 8));
			}
			bool equal = first.Length == second.Length;
			if (!equal)
			{
				return equal;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					equal = false;
					break;
				}
			}
			return equal;
		}

		public CertificateCollection()
		{
		}
	}

	internal class CertificateStore : StoreBase, IDisposable
	{
		private const uint CryptMachineKeySet = 0x20u;

		private CertificateCollection certificates;
		private bool disposed;

		public CertificateCollection Certificates
		{
			get
			{
				return this.certificates;
			}
		}

		public CertificateStore()
		{
			this.Open(StoreName.MY);
		}

		public CertificateStore(StoreName storeName)
		{
			this.Open(storeName);
		}

		public CertificateStore(string fileName, string password)
		{
			this.LoadFromFile(fileName, password);
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			if (this.certificates != null)
			{
				int count = Certificates.Count;
				for (int i = 0; i < count; i++)
				{
					Certificates[i].Dispose();
				}
				this.certificates = null;
			}
			disposed = true;
			GC.SuppressFinalize(this);
		}

		public Certificate FindByThumbprint(byte[] thumbprint)
		{
			if (thumbprint == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
			}
			return this.certificates.FindByThumbprint(thumbprint);
		}

		public Certificate FindBySubjectName(string subjectName)
		{
			if (subjectName == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10));
			}
			return this.certificates.FindBySubjectName(subjectName);
		}

		public Certificate FindByFriendlyName(string friendlyName)
		{
			if (friendlyName == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			return this.certificates.FindByFriendlyName(friendlyName);
		}

		private void Open(StoreName storeName)
		{
			this.certificates = new CertificateCollection();
			IntPtr storeHandle = Crypt32.CertOpenSystemStore(IntPtr.Zero, storeName.ToString());
			if (storeHandle == IntPtr.Zero)
			{
				uint error = Kernel32.GetLastError();
				throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 6), error));
			}
			IntPtr context = Crypt32.CertEnumCertificatesInStore(storeHandle, IntPtr.Zero);
			while (context != IntPtr.Zero)
			{
				CertificateContext certificate = new CertificateContext(Crypt32.CertDuplicateCertificateContext(context));
				this.certificates.Add(certificate);
				context = Crypt32.CertEnumCertificatesInStore(storeHandle, context);
			}
			if (storeHandle != IntPtr.Zero)
			{
				Crypt32.CertCloseStore(storeHandle, 0);
			}
		}

		private void LoadFromFile(string fileName, string password)
		{
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 10), fileName);
			}
			byte[] data = ReadFile(fileName);
			this.Import(data, password);
		}

		private void Import(byte[] data, string password)
		{
			IntPtr storeHandle = IntPtr.Zero;
			NativeCertBlob blob = default(NativeCertBlob);
			blob.ᜀ = data.Length;
			blob.ᜁ = Marshal.AllocHGlobal(data.Length);
			Marshal.Copy(data, 0, blob.ᜁ, data.Length);
			if (!Crypt32.PFXIsPFXBlob(ref blob))
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 14));
			}
			storeHandle = Crypt32.PFXImportCertStore(ref blob, password, CryptMachineKeySet);
			int error = 0;
			if (storeHandle == IntPtr.Zero)
			{
				error = Marshal.GetLastWin32Error();
			}
			if (storeHandle == IntPtr.Zero)
			{
				throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
			}
			Marshal.FreeHGlobal(blob.ᜁ);
			this.certificates = new CertificateCollection();
			IntPtr context = Crypt32.CertEnumCertificatesInStore(storeHandle, IntPtr.Zero);
			while (context != IntPtr.Zero)
			{
				CertificateContext certificate = new CertificateContext(Crypt32.CertDuplicateCertificateContext(context));
				this.certificates.Add(certificate);
				context = Crypt32.CertEnumCertificatesInStore(storeHandle, context);
			}
			if (storeHandle != IntPtr.Zero)
			{
				Crypt32.CertCloseStore(storeHandle, 0);
			}
		}

		private static byte[] ReadFile(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return null;
			}
			using (FileStream stream = File.OpenRead(fileName))
			{
				int length = (int)stream.Length;
				byte[] buffer = new byte[length];
				stream.Seek(0L, SeekOrigin.Begin);
				stream.Read(buffer, 0, length);
				return buffer;
			}
		}
	}
}
