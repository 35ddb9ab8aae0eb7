using System.Collections;
using System.Collections.Generic;

namespace DradaVexPdf
{
    /// <summary>
    /// Defines a collection of certificates
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfCertificatesCollection : IEnumerable
    {
        // private methods

        private LanriVia.NativeCertificateStore _certificateStore;

        /// <summary>
        /// Converts an internal certificate store to a PdfCertificatesCollection
        /// </summary>
        /// <param name="certificateStore">The internal certificate store</param>
        /// <returns>The PdfCertificatesCollection object</returns>
        static internal PdfCertificatesCollection FromStore(LanriVia.NativeCertificateStore certificateStore)
        {
            int errorId = 13;
            if ((certificateStore == null) || (certificateStore.kj() == null))
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜊᜀ", errorId)));

            PdfCertificatesCollection pdfCertificatesCollection = new PdfCertificatesCollection();

            try
            {
                pdfCertificatesCollection._certificateStore = certificateStore;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕥᜀᜀᜇ", errorId)));
            }

            return pdfCertificatesCollection;
        }

        /// <summary>
        /// Builds a new PdfCertificatesCollection object
        /// </summary>
        private PdfCertificatesCollection()
        { }

        /// <summary>
        /// Gets an IEnumerator that can be iterate through the PdfCertificate objects collection.
        /// </summary>
        /// <returns>The enumerator</returns>
        public IEnumerator GetEnumerator()
        {
            return new CertificateEnumerator(this);
        }

        #region IEnumerator

        private class CertificateEnumerator : IEnumerator
        {
            #region private fields

            private PdfCertificatesCollection _collection;

            // the wrapped object enumerator
            private IEnumerator _wrappedObjectEnumerator;

            #endregion private fields
			
            /// <summary>
            /// Builds a new instance of CertificateEnumerator
            /// </summary>
            /// <param name="collection">The certificates collection to enumerate</param>
            public CertificateEnumerator(PdfCertificatesCollection collection)
            {
                int errorId = 7;
                _collection = collection;

                try
                {
                    _wrappedObjectEnumerator = _collection._certificateStore.kj().GetEnumerator();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕥᜀᜀᜉ", errorId));
                }
            }

            // public methods

            /// <summary>
            /// Implement the IEnumerator MoveNext method
            /// </summary>
            /// <returns>True if enumerator move succeeded</returns>
            public bool MoveNext()
            {
                int errorId = 6;
                try
                {
                    return _wrappedObjectEnumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕡᜀᜀᜊ", errorId));
                }
            }

            /// <summary>
            /// Implement the IEnumerator Reset method
            /// </summary>
            public void Reset()
            {
                int errorId = 19;
                try
                {
                    _wrappedObjectEnumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕡᜀᜀᜌ", errorId));
                }
            }

            // public properties

            /// <summary>
            /// Implement the IEnumerator Current property
            /// </summary>
            public object Current
            {
                get
                {
                    int errorId = 10;
                    try
                    {
                        return PdfCertificate.FromHandle((LanriVia.CertificateEntry)_wrappedObjectEnumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜀᜋ", errorId));
                    }
                }
            }
        }
		
        #endregion IEnumerator


        // public methods

        #region public static methods - load collection of certificates

        /// <summary>
        /// Loads a certificate collection from the Windows personal system store location
        /// </summary>
        /// <returns>The certificate collection</returns>
        public static PdfCertificatesCollection FromSystemStore()
        {
            int errorId = 11;
            try
            {
                return FromStore(LanriVia.ImageFrameFactory.ᜀ());
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜀᜍ", errorId)));
            }
        }

        /// <summary>
        /// Loads a certificate collection from a specified operating system certificates store
        /// </summary>
        /// <param name="systemStoreType">The system store type</param>
        /// <returns>The certificate collection</returns>
        public static PdfCertificatesCollection FromSystemStore(CertificatesStoreTypes systemStoreType)
        {
            int errorId = 12;
            try
            {
                return FromStore(LanriVia.ImageFrameFactory.ᜀ(LanriVia.PdfEnumConverter.ToInternalCertificateStore(systemStoreType)));
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜀᜍ", errorId)));
            }
        }

        /// <summary>
        /// Loads a certificate from a X509 certificate file
        /// </summary>
        /// <param name="certificateFile">The X509 certificate file path</param>
        /// <returns>The certificate load from file</returns>
        public static PdfCertificatesCollection FromFile(string certificateFile)
        {
            return FromFile(certificateFile, null);
        }

        /// <summary>
        /// Loads a certificate from a PKCS12 file
        /// </summary>
        /// <param name="pfxFile">The PKCS12 file path</param>
        /// <param name="password">The certificate password if the PKCS12 file is protected</param>
        /// <returns>The certificate load from file</returns>
        public static PdfCertificatesCollection FromFile(string pfxFile, string password)
        {
            int errorId = 19;
            PdfCertificatesCollection certificatesCollection;
            try
            {
                certificatesCollection = FromStore(LanriVia.ImageFrameFactory.ᜀ(pfxFile, password));
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜀᜏ", errorId)));
            }

            return certificatesCollection;
        }

        #endregion public static methods - load collection of certificates

        #region public properties


        /// <summary>
        /// Gets the number of certificates contained in the collection
        /// </summary>
        public int Count
        {
            get
            {
                int errorId = 18;
                try
                {
                    return _certificateStore.kj().Count;
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕥᜀᜀᜑ", errorId)));
                }
            }
        }

        /// <summary>
        /// Gets the certificate at a specified index
        /// </summary>
        public PdfCertificate this[int index]
        {
            get
            {
                int errorId = 8;
                try
                {
                    return PdfCertificate.FromHandle(_certificateStore.kj().ᜁ(index));
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕡᜀᜀᜈ", errorId)));
                }
            }
        }
		
        #endregion public properties
    }
}
