namespace LanriVia
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	internal class CertificateStore: dh, IDisposable
	{
		private CertificateCollection certificates;

		private bool disposed;
		
		[SpecialName]
		public CertificateCollection Certificates()
		{
			return certificates;
		}

		public 
		CertificateStore()
			: this(StoreName.MY)
		{
		}

		public 
		CertificateStore(StoreName A_0)
		{
			LoadFromSystemStore(A_0);
		}

		public 
		CertificateStore(string A_0, string A_1)
		{
			LoadFromFile(A_0, A_1);
		}

		public void 
		Dispose()
		{
			if (disposed)
			{
				return;
			}
			if (certificates != null)
			{
				int signatureVerificationResult = this.Certificates().Count;
				for (int i = 0; i < signatureVerificationResult; i++)
				{
					Certificate verificationResult = this.Certificates().ᜁ(i);
					verificationResult.Dispose();
				}
				this.certificates = null;
			}
			disposed = true;
			System.GC.SuppressFinalize(this);
		}

		public Certificate GetCertificateFromBytes(byte[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 9));
			}
			return certificates.ᜁ(A_0);
		}

		public Certificate GetCertificate(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
			}
			return certificates.ᜁ(A_0);
		}

		public Certificate GetCertificateByName(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 16));
			}
			return certificates.ᜂ(A_0);
		}

		private void 
		LoadFromSystemStore(StoreName A_0)
		{
			IntPtr hSystemStore;
			IntPtr pCertContext;
			uint lastError;
			IntPtr cert;
			CertificateContext x509Cert;

			certificates = new CertificateCollection();
			hSystemStore = NativeCrypt.CertOpenSystemStore(IntPtr.Zero, A_0.ToString());
			if (hSystemStore == IntPtr.Zero)
			{
				lastError = NativeKernel.GetLastError();
				throw new Exception(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", 3), lastError));
			}
			pCertContext = NativeCrypt.CertEnumCertificatesInStore(hSystemStore, IntPtr.Zero);
			while (pCertContext != IntPtr.Zero)
			{
				cert = NativeCrypt.CertDuplicateCertificateContext(pCertContext);
				x509Cert = new CertificateContext(cert);
				this.certificates.ᜁ(x509Cert);
				pCertContext = NativeCrypt.CertEnumCertificatesInStore(hSystemStore, pCertContext);
			}
			if (hSystemStore != IntPtr.Zero)
			{
				NativeCrypt.CertCloseStore(hSystemStore, 0);
			}
		}

		private void 
		LoadFromPfx(byte[] A_0, string A_1)
		{
			int errorCode;
			IntPtr hSystemStore;
			IntPtr result;
			String message;
			IntPtr pCertContext;
			CertificateContext x509Cert;
			CryptDataBlob blobRef;
			
			hSystemStore = IntPtr.Zero;
			blobRef = default(CryptDataBlob);
			blobRef.ᜀ = A_0.Length;
			blobRef.ᜁ = Marshal.AllocHGlobal(A_0.Length);
			Marshal.Copy(A_0, 0, blobRef.ᜁ, A_0.Length);
			if (!NativeCrypt.PFXIsPFXBlob(ref blobRef))
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));
			}
			hSystemStore = NativeCrypt.PFXImportCertStore(ref blobRef, A_1, 32);
			errorCode = 0;
			if (hSystemStore == IntPtr.Zero)
			{
				errorCode = Marshal.GetLastWin32Error();
			}
			if (hSystemStore == IntPtr.Zero)
			{
				message = (new Win32Exception(errorCode)).Message;
				throw new Exception(message);
			}
			Marshal.FreeHGlobal(blobRef.ᜁ);
			certificates = new CertificateCollection();
			result = NativeCrypt.CertEnumCertificatesInStore(hSystemStore, IntPtr.Zero);
			while (result != IntPtr.Zero)
			{
				pCertContext = NativeCrypt.CertDuplicateCertificateContext(result);
				x509Cert = new CertificateContext(pCertContext);
				this.certificates.ᜁ(x509Cert);
				result = NativeCrypt.CertEnumCertificatesInStore(hSystemStore, result);
			}
			if (hSystemStore != IntPtr.Zero)
			{
				NativeCrypt.CertCloseStore(hSystemStore, 0);
			}
		}

		private void 
		LoadFromFile(string A_0, string A_1)
		{
			byte[] privateKeyPFX;
			
			if (!File.Exists(A_0))
			{
				throw new FileNotFoundException(DradaVexPdf.PdfDocumentControl.DecryptString("", 17), A_0);
			}
			privateKeyPFX = ReadFileBytes(A_0);
			this.LoadFromPfx(privateKeyPFX, A_1);
		}

		private static byte[] 
		ReadFileBytes(string A_0)
		{
			if (!File.Exists(A_0))
			{
				return null;
			}
			using (Stream stream = File.OpenRead(A_0))
			{
				int fileSize = (int)stream.Length;
				byte[] result = new byte[fileSize];
				stream.Seek(0, SeekOrigin.Begin);
				stream.Read(result, 0, fileSize);
				return result;
			}
		}
	}
}
