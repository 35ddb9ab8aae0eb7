using System;

namespace DradaVexPdf
{
	public class PdfCertificate
	{
		internal LanriVia.NativeCertificate Handle;

		PdfCertificate()
		{
		}

		internal static PdfCertificate FromNative(LanriVia.NativeCertificate nativeCertificate)
		{
			if (nativeCertificate == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			return new PdfCertificate
			{
				Handle = nativeCertificate
			};
		}

		/// <summary>
		/// Get the version number
		/// </summary>
		public int Version
		{
			get
			{
				return Handle.GetVersion();
			}
		}

		/// <summary>
		/// Get the serial number
		/// </summary>
		public byte[] SerialNumber
		{
			get
			{
				return Handle.GetSerialNumber();
			}
		}

		/// <summary>
		/// Get the issuer distinguished name
		/// </summary>
		public string Issuer
		{
			get
			{
				return Handle.GetIssuer();
			}
		}

		/// <summary>
		/// Get the subject distinguished name
		/// </summary>
		public string Subject
		{
			get
			{
				return Handle.GetSubject();
			}
		}

		/// <summary>
		/// Get the date before which the certificate is valid
		/// </summary>
		public DateTime ValidFrom
		{
			get
			{
				return Handle.GetValidFrom();
			}
		}

		/// <summary>
		/// Get the date after which the certificate is valid
		/// </summary>
		public DateTime ValidTo
		{
			get
			{
				return Handle.GetValidTo();
			}
		}
	}
}
