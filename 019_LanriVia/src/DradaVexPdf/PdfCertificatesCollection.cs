using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DradaVexPdf
{
	public class PdfCertificatesCollection : IEnumerable
	{
		LanriVia.NativeCertificateList certificates;

		PdfCertificatesCollection()
		{
		}

		internal static PdfCertificatesCollection FromNative(LanriVia.NativeCertificateList nativeList)
		{
			PdfCertificatesCollection result;

			if (nativeList == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), new object[0]));
			}
			else if (nativeList.GetItems() == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), new object[0]));
			}

			result = new PdfCertificatesCollection();

			try
			{
				result.certificates = nativeList;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), new object[0]));
			}

			return result;
		}

		/// <summary>
		/// Get an enumerator over the certificates collection
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new CertificateEnumerator(this);
		}

		/// <summary>
		/// Get the number of certificates in the collection
		/// </summary>
		public int Count
		{
			get
			{
				try
				{
					return certificates.GetItems().Count;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), new object[0]));
				}
			}
		}

		/// <summary>
		/// Create a certificates collection containing all certificates found in the 
		/// default system certificates store
		/// </summary>
		/// <returns>Certificates collection</returns>
		public static PdfCertificatesCollection FromSystemStore()
		{
			PdfCertificatesCollection result;

			try
			{
				result = FromNative(LanriVia.ElementFactory2.CreateDefault());
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), new object[0]));
			}

			return result;
		}

		/// <summary>
		/// Create a certificates collection containing all certificates found in a 
		/// given system certificates store of the local user 
		/// </summary>
		/// <param name="systemStoreType">System certificates store type</param>
		/// <returns>Certificates collection</returns>
		public static PdfCertificatesCollection FromSystemStore(CertificatesStoreTypes systemStoreType)
		{
			PdfCertificatesCollection result;

			try
			{
				result = FromNative(LanriVia.ElementFactory2.CreateFromSource(LanriVia.PdfEnumConverter.ToInternalCertificateStore(systemStoreType)));
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), new object[0]));
			}

			return result;
		}

		/// <summary>
		/// Create a certificates collection from a file containing one or more certificates
		/// </summary>
		/// <param name="certificateFile">File</param>
		/// <returns>Certificates collection</returns>
		/// <remarks>The supported file formats are .PFX (PKCS#12)</remarks>
		public static PdfCertificatesCollection FromFile(string certificateFile)
		{
			return FromFile(certificateFile, null);
		}

		/// <summary>
		/// Create a certificates collection from a file containing one or more certificates
		/// </summary>
		/// <param name="pfxFile">PKCS#12 (.PFX) file</param>
		/// <param name="password">PFX file password</param>
		/// <returns>Certificates collection</returns>
		public static PdfCertificatesCollection FromFile(string pfxFile, string password)
		{
			PdfCertificatesCollection result;

			try
			{
				result = FromNative(LanriVia.ElementFactory2.CreateFromNamedSource(pfxFile, password));
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), new object[0]));
			}

			return result;
		}

		/// <summary>
		/// Gets the certificate at a given index in the collection
		/// </summary>
		/// <param name="index">Index</param>
		public PdfCertificate this[int index]
		{
			get
			{
				PdfCertificate result;

				try
				{
					result = PdfCertificate.FromNative(certificates.GetItems()[index]);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), new object[0]));
				}

				return result;
			}
		}

		private class CertificateEnumerator : IEnumerator
		{
			private PdfCertificatesCollection collection;
			private IEnumerator enumerator;

			public CertificateEnumerator(PdfCertificatesCollection certificatesCollection)
			{
				collection = certificatesCollection;
				try
				{
					enumerator = certificatesCollection.certificates.GetItems().GetEnumerator();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
				}
			}

			public bool MoveNext()
			{
				bool result;

				try
				{
					result = enumerator.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
				}

				return result;
			}

			public void Reset()
			{
				try
				{
					enumerator.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
				}
			}

			public object Current
			{
				get
				{
					object result;

					try
					{
						result = PdfCertificate.FromNative((LanriVia.NativeCertificate)enumerator.Current);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
					}

					return result;
				}
			}
		}
	}
}
