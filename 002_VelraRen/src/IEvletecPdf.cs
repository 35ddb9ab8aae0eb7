/*
 * Declares the COM-visible dual interface for HTML-to-PDF conversion: one conversion call, plus a
 * read-only message that reports the last call's outcome.
 */
namespace VelraRen
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("0095E40B-8274-4C73-AA46-B913A596C108")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEvletecPdf
    {
        void ConvertHtmlToPdf(string CaminhoHTML, string CodigoHTML, string CaminhoPDF);

        /// <summary>
        /// Outcome message of the last conversion.
        /// </summary>
        string Mensagem { get; }
    }
}
