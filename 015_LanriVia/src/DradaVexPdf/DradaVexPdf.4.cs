using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents an X.509 certificate. A certificate is a digitally signed statement from the issuer (a certificate authority) stating that the subject’s identity and a public key belong together.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    public class PdfCertificate
    {
        internal static PdfCertificate FromNative(LanriVia.Certificate x5509Cert)
        {
            if (x5509Cert == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 6));
                        
            PdfCertificate certificate = new PdfCertificate();
            certificate.NativeCertificate = x5509Cert;
            
            return certificate;
        }
                                                      
        /// <summary>
        /// Gets the Certificate version number.
        /// </summary>
        public Int32 Version
        {
            get
            {
                return NativeCertificate.kc();
            }
        }
        
        /// <summary>
        /// Gets the Certificate serial number.
        /// </summary>
        public Byte[] SerialNumber
        {
            get
            {
                return NativeCertificate.kd();
            }
        }
        
        /// <summary>
        /// Gets the name of the certificate authority that issued the X.509 certificate.
        /// </summary>
        public String Issuer
        {
            get
            {
                return NativeCertificate.ke();
            }
        }
        
        /// <summary>
        /// Gets the subject distinguished name from the certificate.
        /// </summary>
        public String Subject
        {
            get
            {
                return NativeCertificate.kf();
            }
        }
        
        /// <summary>
        /// Gets the date and time from which the certificate is valid.
        /// </summary>
        public DateTime ValidFrom
        {
            get
            {
                return NativeCertificate.kh();
            }
        }
        
        /// <summary>
        /// Gets the date and time after which the certificate is no longer valid.
        /// </summary>
        public DateTime ValidTo
        {
            get
            {
                return NativeCertificate.kg();
            }
        }

        PdfCertificate()
        {
        }
        
        internal LanriVia.Certificate NativeCertificate;  // implementation class object
    }
 
    /// <summary>
    /// Represents a collection of X.509 certificates.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    public class PdfCertificatesCollection : IEnumerable
    {
        class CertificateEnumerator : IEnumerator
        {
            public CertificateEnumerator(PdfCertificatesCollection certificateCollectionObj)
            {
                this.collection = certificateCollectionObj;
                
                try
                {
                    this.innerEnumerator = certificateCollectionObj.btd.kj().GetEnumerator();                    
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 3));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    return this.innerEnumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 18));
                }
            }

            public void Reset()
            {
                try
                {
                    this.innerEnumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 13));
                }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        return PdfCertificate.FromNative((LanriVia.Certificate)this.innerEnumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.ResolveString("", 7));
                    }
                }
            }
             
            private PdfCertificatesCollection collection = null;
            private IEnumerator innerEnumerator = null;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCertificatesCollection class from implementation class
        /// </summary>
        internal static PdfCertificatesCollection FromNative(LanriVia.StoreBase implCertColl)
        {
            if (implCertColl == null || implCertColl.kj() == null)
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 4)));
                                
            try
            {
                PdfCertificatesCollection certificatesCollection = new PdfCertificatesCollection();
                certificatesCollection.btd = implCertColl;
                return certificatesCollection;
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 4)));
            }            
        }
                            
        /// <summary>
        /// Gets the number of PdfCertificate objects in the collection
        /// </summary>
        public Int32 Count
        {
            get
            {
                try
                {
                    return btd.kj().Count;
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 6)));
                }
            }
        }

        /// <summary>
        /// Returns a collection of X509 certificates from Personal certificate system store
        /// </summary>
        public static PdfCertificatesCollection FromSystemStore()
        {
            try
            {
                return PdfCertificatesCollection.FromNative(LanriVia.CertificateStore2.ᜀ());
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 8)));
            }
        }

        /// <summary>
        /// Returns a collection of X509 certificates from the specified certificate system store type
        /// </summary>
        /// <param name="systemStoreType">the certificates store type</param>
        public static PdfCertificatesCollection FromSystemStore(CertificatesStoreTypes systemStoreType)
        {
            try
            {
                return PdfCertificatesCollection.FromNative(LanriVia.CertificateStore2.ᜀ(LanriVia.PdfEnumMapper.ToCertificateStoreCode(systemStoreType)));
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 19)));
            }
        }

        /// <summary>
        /// Returns a collection of X509 certificates from the specified certificates file
        /// </summary>
        /// <param name="certificateFile">the certificates file path</param>
        public static PdfCertificatesCollection FromFile(String certificateFile)
        {
            return PdfCertificatesCollection.FromFile(certificateFile, null);
        }

        /// <summary>
        /// Returns a collection of X509 certificates from the specified certificates file protected with password
        /// </summary>
        /// <param name="pfxFile">the certificates file path</param>
        /// <param name="password">the password used to protect the certificates file</param>
        public static PdfCertificatesCollection FromFile(String pfxFile, String password)
        {
            try
            {
                return PdfCertificatesCollection.FromNative(LanriVia.CertificateStore2.ᜀ(pfxFile, password));
            }
            catch
            {
                throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 19)));
            }
        }

        private PdfCertificatesCollection()
        {
        }

        #region IEnumerable Members
        
        /// <summary>
        /// Returns an enumerator for the collection
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new CertificateEnumerator(this);
        }

        #endregion

        /// <summary>
        /// Gets the certificate at the specified index
        /// </summary>
        public PdfCertificate this[Int32 index]
        {
            get
            {
                try
                {                    
                    return PdfCertificate.FromNative(this.btd.kj().ᜁ(index));
                }
                catch
                {
                    throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("", 0)));
                }
            }
        }

                                         
        private LanriVia.StoreBase btd = null; // implementation class object
    }
}
