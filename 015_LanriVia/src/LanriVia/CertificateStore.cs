/*
 * Loads certificates either from a named Windows system store or from a password-protected PFX
 * file, and wraps each one as a CertificateHandle in a CertificateList. Each constructor runs one
 * loader. That loader builds a fresh list, enumerates the native store, duplicates every context
 * so it survives enumeration, then closes the native store. The Find methods check for null and
 * then forward to the list. Dispose disposes each held entry once and drops the list, after which
 * Certificates returns null.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace LanriVia
{
    internal class CertificateStore : NativeCertificateStore, IDisposable
    {
        private CertificateList certificates;
        private bool disposed;
        public CertificateList Certificates
        {
            get
            {
                return this.certificates;
            }
        }
        /// <summary>
        /// With no argument the store kind defaults to MY.
        /// </summary>
        public CertificateStore()
        {
            this.OpenSystemStore(CertificateStoreKind.MY);
        }
        public CertificateStore(CertificateStoreKind storeKind)
        {
            this.OpenSystemStore(storeKind);
        }
        public CertificateStore(string fileName, string password)
        {
            this.LoadFromFile(fileName, password);
        }
        public void Dispose()
        {
            // The disposed flag turns repeated Dispose calls into no-ops, so no entry is disposed
            // twice.
            if (!this.disposed)
            {
                if (this.certificates != null)
                {
                    int index = 0;
                    int count = this.Certificates.Count;
                    while (index < count)
                    {
                        this.Certificates[index].Dispose();
                        ++index;
                    }
                    this.certificates = null;
                }
                this.disposed = true;
                // Finalization is skipped because the entries have already been released here.
                GC.SuppressFinalize((object)this);
            }
        }
        public CertificateEntry FindByHash(byte[] hash)
        {
            if (hash == null)
            {
                // The null check happens here as well, so callers get this class's message before
                // the list's own check runs.
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 7));
            }
            else
            {
                return this.certificates.FindByHash(hash);
            }
        }
        public CertificateEntry FindBySubject(string subject)
        {
            if (subject == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 18));
            }
            else
            {
                return this.certificates.FindBySubject(subject);
            }
        }
        public CertificateEntry FindByThumbprint(string thumbprint)
        {
            if (thumbprint == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 8));
            }
            else
            {
                return this.certificates.FindByThumbprint(thumbprint);
            }
        }
        private void OpenSystemStore(CertificateStoreKind storeKind)
        {
            this.certificates = new CertificateList();
            // The enum member's name, such as MY, is passed as the store name. A zero handle means
            // the open failed, and the Win32 error code is formatted into the exception.
            IntPtr store = NativeCrypt.CertOpenSystemStore(IntPtr.Zero, storeKind.ToString());
            if (store == IntPtr.Zero)
            {
                uint lastError = KernelNative.GetLastError();
                throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 15), (object)lastError));
            }
            // Passing the previous context back to CertEnumCertificatesInStore releases it and
            // returns the next one. That is why each context is duplicated before the next call.
            // The loop ends when a zero pointer comes back.
            IntPtr certContext = NativeCrypt.CertEnumCertificatesInStore(store, (IntPtr)0);
            while (certContext != IntPtr.Zero)
            {
                this.certificates.Add((CertificateEntry)new CertificateHandle(NativeCrypt.CertDuplicateCertificateContext(certContext)));
                certContext = NativeCrypt.CertEnumCertificatesInStore(store, certContext);
            }
            if (store != IntPtr.Zero)
            {
                // Closing with flags 0 lets the duplicated contexts stay usable after the store
                // handle is released.
                NativeCrypt.CertCloseStore(store, 0);
            }
        }
        private void LoadFromFile(string fileName, string password)
        {
            // The existence check comes first so that a missing path raises FileNotFoundException
            // carrying the file name.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 10), fileName);
            }
            else
            {
                byte[] bytes = ReadFile(fileName);
                this.LoadFromBlob(bytes, password);
            }
        }
        private void LoadFromBlob(byte[] data, string password)
        {
            IntPtr intPtr = IntPtr.Zero;
            DataBlob pbBlob = default(DataBlob);
            pbBlob.ᜀ = data.Length;
            // The managed bytes are copied into memory from AllocHGlobal, because the native PFX
            // calls read the data through pbBlob.
            pbBlob.ᜁ = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, pbBlob.ᜁ, data.Length);
            // Data that PFXIsPFXBlob does not recognise is rejected before any import with the
            // password is tried.
            if (!NativeCrypt.PFXIsPFXBlob(ref pbBlob))
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䕎䝐塒䕔", 2));
            }
            intPtr = NativeCrypt.PFXImportCertStore(ref pbBlob, password, 32U);
            // A zero store handle becomes an exception with the system's text for the code from
            // Marshal.GetLastWin32Error.
            if (intPtr == IntPtr.Zero)
            {
                int lastWin32Error = Marshal.GetLastWin32Error();
                throw new Exception(new Win32Exception(lastWin32Error).Message);
            }
            // The unmanaged copy is released before enumeration, which works only through the
            // imported store handle.
            Marshal.FreeHGlobal(pbBlob.ᜁ);
            // The list is created only after the import succeeds, and it is filled the same way as
            // for a system store.
            this.certificates = new CertificateList();
            IntPtr certContext = NativeCrypt.CertEnumCertificatesInStore(intPtr, (IntPtr)0);
            while (certContext != IntPtr.Zero)
            {
                CertificateHandle certificate2 = new CertificateHandle(NativeCrypt.CertDuplicateCertificateContext(certContext));
                this.certificates.Add((CertificateEntry)certificate2);
                certContext = NativeCrypt.CertEnumCertificatesInStore(intPtr, certContext);
            }
            if (intPtr != IntPtr.Zero)
            {
                NativeCrypt.CertCloseStore(intPtr, 0);
            }
        }
        private static byte[] ReadFile(string fileName)
        {
            // Returns null for a missing file. LoadFromFile checks existence before it calls this
            // method.
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(fileName))
            {
                // The buffer is sized from the stream length cast to int, so a 2,048-byte file
                // gives a 2,048-byte array.
                int length = (int)stream.Length;
                byte[] buffer = new byte[length];
                stream.Seek(0L, SeekOrigin.Begin);
                stream.Read(buffer, 0, length);
                return buffer;
            }
        }
    }
}
