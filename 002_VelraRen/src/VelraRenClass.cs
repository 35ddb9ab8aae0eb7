/*
 * Implements the COM conversion interface. Each call builds a converter with fixed A4 portrait
 * defaults and renders either a URL or path or an inline HTML string into the given PDF path. It
 * then asks the shell to open the result. Every outcome, success or failure, is reported through
 * Mensagem instead of being thrown, so callers must read it after each call.
 */
namespace VelraRen
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ClassInterfaceType.None means COM clients see only the members of IEvletecPdf, not the
    /// class's public setter.
    /// </summary>
    [Guid("3A8B6B96-4F23-4EB5-B4B1-243BFBC41A39")]
    [ClassInterface(ClassInterfaceType.None)]
    public class VelraRenClass : IEvletecPdf
    {
        public string Mensagem
        {
            get { return _Mensagem; }
            set { _Mensagem = value; }
        }
        private string _Mensagem;

        /// <summary>
        /// Converte para HTML para PDF e abre o arquivo em default
        /// </summary>
        public void ConvertHtmlToPdf(string CaminhoHTML, string CodigoHTML, string CaminhoPDF)
        {
            DradaVexPdf.HtmlToPdf oConverter = new DradaVexPdf.HtmlToPdf();

            //Defaults
            oConverter.SerialNumber = "YOUR-HIQPDF-SERIAL-NUMBER";
            oConverter.Document.PageSize = DradaVexPdf.PdfPageSize.A4;
            oConverter.Document.PageOrientation = DradaVexPdf.PdfPageOrientation.Portrait;
            oConverter.Document.PdfStandard = DradaVexPdf.PdfStandard.Pdf;
            oConverter.Document.Margins = new DradaVexPdf.PdfMargins(5);
            oConverter.Document.FontEmbedding = true;
            oConverter.TriggerMode = DradaVexPdf.ConversionTriggerMode.Auto;

            // CaminhoHTML takes precedence; when both inputs are non-empty, CodigoHTML is ignored.
            if (!string.IsNullOrEmpty(CaminhoHTML))
            {
                try
                {
                    oConverter.ConvertUrlToFile(CaminhoHTML, CaminhoPDF);
                    Mensagem = "PDF gerado com sucesso.";
                    // AbrePDF runs after the success message is set, so an open failure replaces
                    // it with Msg 04 even though the file was written.
                    AbrePDF(CaminhoPDF);
                }
                catch (Exception ex)
                {
                    Mensagem = "Msg 02: Erro ao gerar PDF (HTML via URL) - " + ex.Message;
                }
            }
            else if (!string.IsNullOrEmpty(CodigoHTML))
            {
                try
                {
                    oConverter.ConvertHtmlToFile(CodigoHTML, null, CaminhoPDF);
                    Mensagem = "PDF gerado com sucesso.";
                    AbrePDF(CaminhoPDF);
                }
                catch (Exception ex)
                {
                    Mensagem = "Msg 03: Erro ao gerar PDF (HTML via codigo) - " + ex.Message;
                }
            }
            else
            {
                Mensagem = "Msg 01: Nenhum html informado";
            }
        }

        private void AbrePDF(string CaminhoPDF)
        {
            try
            {
                // Passing a file path opens it with its associated application; the using block
                // only disposes the returned Process handle and does not wait for the viewer.
                using (Process.Start(CaminhoPDF)) { }
            }
            catch (Exception ex)
            {
                Mensagem = "Msg 04: Erro ao abrir o PDF - " + ex.Message;
            }
        }
    }
}
