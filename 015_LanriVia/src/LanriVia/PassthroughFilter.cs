/*
 * Passes data through unchanged: its byte-array and stream methods return their argument as is,
 * and its two string methods convert through PdfUtilities.ToPdfBytes. Every method throws on null
 * input, each with its own message code. Its kind is None and its name is empty.
 */
namespace LanriVia
{
    using System;
    using System.IO;

    internal class PassthroughFilter : Filter
    {
        [System.Runtime.CompilerServices.SpecialName]
        public string FilterName() =>
            string.Empty;

        [System.Runtime.CompilerServices.SpecialName]
        public FilterKind Kind() => FilterKind.None;

        public byte[] RequireBytes(byte[] A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 12));
            }

            // Returns the same array, not a copy, so later changes by the caller show through.
            return A_0;
        }

        public Stream RequireStream(Stream A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 9));
            }

            return A_0;
        }

        public byte[] EncodeString(string A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 6));
            }

            // EncodeString and EncodeStringChecked differ only in the message code used when the
            // input is null.
            return PdfUtilities.ToPdfBytes(A_0);
        }

        public byte[] EncodeStringChecked(string A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 11));
            }

            return PdfUtilities.ToPdfBytes(A_0);
        }

        public byte[] RequireBytesAlt(byte[] A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 13));
            }

            return A_0;
        }

        public Stream RequireStreamAlt(Stream A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 15));
            }

            // Returns the caller's stream itself; its position and open state are left as they
            // were.
            return A_0;
        }
    }
}
