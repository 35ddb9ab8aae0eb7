/*
 * Runs one PDF conversion through a separate helper process and collects what it returns.
 * PdfDocument_ProcessPdfDocumentFromBuffer starts the helper, writes three messages in a fixed
 * order: a run-time limit, a parameter block followed by the passwords, and the raw PDF bytes. It
 * then reads back a result code, a document-info header, and, when converting to HTML, one record
 * per page through LoadPageOutput until a last-page flag arrives. LoadPdfInfo reads the metadata
 * strings last. Every read must follow the helper's write order, because it all travels on one
 * output stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LanriVia;

namespace DradaVexPdf
{
    // The conversion itself: sends the PDF document to the helper process and reads back the HTML code and the image of each page
    public partial class PdfToHtml
    {
        /// <summary>
        /// The pages come back in one of three ways. In event mode each page goes to
        /// PdfPageConvertedToHtmlEvent. In save mode each page is written to a file. Otherwise the
        /// pages are collected into pdfPagesHtmlCode. pdfPageCount and m_PdfInfo are filled in
        /// every mode, and the helper process is killed on exit whether the conversion succeeded or
        /// failed.
        /// </summary>
        private void PdfDocument_ProcessPdfDocumentFromBuffer(Byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber,
            ConversionMode action, bool isInHtmlEvent, bool isSaveAction,
            string outputDirectory, string outputFileName,
            ref PdfPageHtmlCode[] pdfPagesHtmlCode, ref uint pdfPageCount)
        {
            // A missing buffer is rejected before any process is started.
            if (pdfBuffer == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            // initialize output path
            if (isSaveAction)
            {
                // A null directory becomes empty, so Path.Combine later yields bare file names
                // that resolve against the current directory.
                if (outputDirectory == null) outputDirectory = string.Empty;
                // A null or empty base name is replaced by a decoded default, so page files always
                // get a non-empty prefix.
                if (outputFileName == null || outputFileName.Length == 0)
                    outputFileName = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
            }

            // Worked out once here; when true, every page image is decoded and re-encoded in the
            // loop below instead of being passed through as received.
            bool isEvaluation = CanvasEventFactory.Create(SerialNumber).HasExpired();

            // initialize params
            if (action == ConversionMode.ConvertToHtml && !isInHtmlEvent)
                pdfPagesHtmlCode = new PdfPageHtmlCode[0];

            // The request carries a decoded value, the RDA file path and the impersonation
            // setting, and it also supplies the timeout used for every read and write below.
            ConversionRequest pageSource = new ConversionRequest(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), m_RdaFilePath, UserImpersonation);
            ProcessLauncher converter = new ProcessLauncher(pageSource);
            // The outer finally kills the helper on every exit path, including success, so no
            // helper process outlives this call.
            try
            {
                // run the conversion
                converter.Start();
                // A failed start is reported with the launcher's own message before anything is
                // sent.
                if (converter.HasFailed)
                    throw new DradaVexPdfException(converter.ErrorMessage);

                IntPtr ptr = IntPtr.Zero;

                // send the maximum run time
                try
                {
                    // This first message holds only the command value and the configured maximum
                    // run time. It is marshalled into unmanaged memory because the launcher sends
                    // raw bytes from a pointer.
                    NativePageCountInfo2 runTimeParams = new NativePageCountInfo2();
                    int runTimeParamsSize = Marshal.SizeOf(runTimeParams);
                    runTimeParams.Command = 3;
                    runTimeParams.MaxRunTime = (uint)m_MaxRunTime;
                    ptr = Marshal.AllocHGlobal(runTimeParamsSize);
                    // The memory was just allocated and holds no earlier structure, so there is
                    // nothing to release first, hence false.
                    Marshal.StructureToPtr(runTimeParams, ptr, false);
                    converter.WaitForExit(converter.StdinWrite, ptr, (uint)runTimeParamsSize, pageSource.TimeoutMs());
                }
                catch (Exception ex)
                {
                    // Kill failures are ignored so that the original error is the one that reaches
                    // the caller.
                    try { converter.Kill(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message), new object[0]));
                }
                finally
                {
                    // The memory is freed in finally on both success and failure. Resetting ptr
                    // lets the next block reuse the variable and run the same zero check.
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // create the converter params object and send it together with the PDF document
                try
                {
                    // The parameter block tells the helper the action, the page range, the PDF
                    // length, the image quality flag, the DPI and the zoom. It is followed in
                    // memory by a variable-length password area.
                    ConvertParams convertParams = new ConvertParams();
                    int convertParamsSize = Marshal.SizeOf(convertParams);
                    convertParams.Action = (uint)action;
                    convertParams.FirstPageNumber = (uint)firstPdfPageNumber;
                    convertParams.LastPageNumber = (uint)lastPdfPageNumber;
                    // The helper learns from this length how many PDF bytes to expect after the
                    // parameter message.
                    convertParams.PdfLength = (uint)pdfBuffer.Length;
                    convertParams.PreserveImageQuality = (byte)(m_ExtraOption ? 1 : 0);
                    convertParams.Dpi = (uint)this.m_Dpi;
                    convertParams.Zoom = (uint)this.m_Zoom;
                    // Offsets are counted from the start of the password area, not from the start
                    // of the structure; each string's length is added as it is placed.
                    uint passwordOffset = 0;

                    // ASCIIEncoding.UTF8 resolves to the inherited Encoding.UTF8, so the password
                    // is UTF-8 encoded. One extra byte holds a zero terminator, so a null or empty
                    // password still takes one byte.
                    byte[] ownerPasswordBytes = ASCIIEncoding.UTF8.GetBytes(this.m_OwnerPassword == null ? string.Empty : this.m_OwnerPassword);
                    byte[] ownerPasswordBytesAsciiZ = new byte[ownerPasswordBytes.Length + 1];
                    System.Array.Copy(ownerPasswordBytes, ownerPasswordBytesAsciiZ, ownerPasswordBytes.Length);
                    ownerPasswordBytesAsciiZ[ownerPasswordBytesAsciiZ.Length - 1] = 0;

                    convertParams.OwnerPasswordOffset = passwordOffset;
                    convertParams.OwnerPasswordLength = (uint)ownerPasswordBytesAsciiZ.Length;
                    // Worked example: an owner password "ab" becomes 3 bytes at offset 0, and an
                    // empty user password becomes 1 byte at offset 3, so PasswordsLength is 4.
                    passwordOffset += convertParams.OwnerPasswordLength;

                    byte[] userPasswordBytes = ASCIIEncoding.UTF8.GetBytes(this.m_UserPassword == null ? string.Empty : this.m_UserPassword);
                    byte[] userPasswordBytesAsciiZ = new byte[userPasswordBytes.Length + 1];
                    System.Array.Copy(userPasswordBytes, userPasswordBytesAsciiZ, userPasswordBytes.Length);
                    userPasswordBytesAsciiZ[userPasswordBytesAsciiZ.Length - 1] = 0;

                    convertParams.UserPasswordOffset = passwordOffset;
                    convertParams.UserPasswordLength = (uint)userPasswordBytesAsciiZ.Length;
                    passwordOffset += convertParams.UserPasswordLength;

                    convertParams.PasswordsLength = passwordOffset;

                    // The message size is the marshalled structure size plus the password area,
                    // for example sizeof(ConvertParams) + 4 in the case above.
                    uint allocationSize = passwordOffset + (uint)convertParamsSize;

                    // allocate unmanaged memory and copy converter params there
                    ptr = Marshal.AllocHGlobal((int)allocationSize);
                    Marshal.StructureToPtr(convertParams, ptr, false);

                    // copy password strings
                    IntPtr passesPtr = new IntPtr(ptr.ToInt64() + convertParamsSize);
                    // The passwords are written right after the structure's bytes, each at its own
                    // offset within that area, matching the offsets stored in the structure.
                    IntPtr copyPtr = IntPtr.Zero;

                    copyPtr = new IntPtr(passesPtr.ToInt64() + convertParams.OwnerPasswordOffset);
                    Marshal.Copy(ownerPasswordBytesAsciiZ, 0, copyPtr, (int)convertParams.OwnerPasswordLength);
                    copyPtr = new IntPtr(passesPtr.ToInt64() + convertParams.UserPasswordOffset);
                    Marshal.Copy(userPasswordBytesAsciiZ, 0, copyPtr, (int)convertParams.UserPasswordLength);

                    // The parameter block must go before the PDF bytes, because PdfLength in it
                    // tells the helper how much data follows.
                    converter.WaitForExit(converter.StdinWrite, ptr, allocationSize, pageSource.TimeoutMs());
                    converter.Communicate(converter.StdinWrite, pdfBuffer, (uint)pdfBuffer.Length, pageSource.TimeoutMs());
                }
                catch (Exception ex)
                {
                    try { converter.Kill(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message), new object[0]));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // get the conversion result code
                NativeCounts counts = new NativeCounts();
                // The first reply is a fixed-size counts structure whose ErrorCode decides whether
                // anything else will follow.
                uint countsSize = (uint)Marshal.SizeOf(counts);
                try
                {
                    ptr = Marshal.AllocHGlobal((int)countsSize);
                    converter.Communicate(converter.StdoutRead, ptr, countsSize, pageSource.TimeoutMs());
                    counts = (NativeCounts)Marshal.PtrToStructure(ptr, typeof(NativeCounts));
                }
                catch (Exception ex)
                {
                    try { converter.Kill(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // A non-zero code ends the conversion before any page or document data is read.
                if (counts.ErrorCode != 0)
                {
                    try { converter.Kill(); }
                    catch { }

                    // The code is looked up in the launcher's message table. An unknown code
                    // yields null, and a decoded fallback text is used in its place.
                    string errorMessage = ProcessLauncher.ErrorMessages[counts.ErrorCode] as string;
                    string errorFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
                    throw new DradaVexPdfException(string.Format(string.Format(errorFormat,
                        errorMessage == null ? RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) : errorMessage), new object[0]));
                }

                // get the return params
                DocumentInfoParams returnParams = new DocumentInfoParams();
                uint returnSize = (uint)Marshal.SizeOf(returnParams);
                try
                {
                    ptr = Marshal.AllocHGlobal((int)returnSize);
                    converter.Communicate(converter.StdoutRead, ptr, returnSize, pageSource.TimeoutMs());
                    returnParams = (DocumentInfoParams)Marshal.PtrToStructure(ptr, typeof(DocumentInfoParams));
                }
                catch (Exception ex)
                {
                    try { converter.Kill(); }
                    catch { }
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr);
                        ptr = IntPtr.Zero;
                    }
                }

                // compute the Pdf page count
                pdfPageCount = returnParams.PdfPageCount;
                // The page count is reported through the ref parameter and also stored on
                // m_PdfInfo. This happens before the page loop, so it is set even if a page read
                // fails later.
                m_PdfInfo.PdfPageCount = (int)pdfPageCount;

                // Only this action produces page records; for any other action the next bytes on
                // the stream are the metadata strings.
                if (action == ConversionMode.ConvertToHtml)
                {
                    List<PdfPageHtmlCode> pdfPagesHtmlCodeList = new List<PdfPageHtmlCode>();
                    string htmlPageFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 9);
                    StringBuilder indexBuilder = null;

                    // The index is built only when saving with index creation on. It starts with
                    // the page header format filled with "Index" and a full-size body tag.
                    if (isSaveAction && m_CreateHtmlPagesIndex)
                    {
                        indexBuilder = new StringBuilder();
                        indexBuilder.AppendFormat(htmlPageFormat, "Index");
                        indexBuilder.AppendLine("<body style='margin:0px;padding:0px;width:100%;height:100%;'>");
                    }

                    // the pages come one by one until the last page flag is set
                    while (true)
                    {
                        MemoryStream htmlCodeStream = null;
                        MemoryStream imageStream = null;
                        PageOutputParams outputParams = new PageOutputParams();
                        // Each call reads one page record. The streams are created fresh per page,
                        // and the record is read in full even when it turns out to be the
                        // terminator.
                        LoadPageOutput(converter, pageSource, ref outputParams, ref htmlCodeStream, ref imageStream);
                        // The terminator record carries no HTML or image, so the loop ends before
                        // any page work is done.
                        if (outputParams.IsLastPage != 0)
                            break;

                        int pdfPageNumber = (int)outputParams.PdfPageNumber;
                        string htmlCode = string.Empty;
                        if (htmlCodeStream != null)
                        {
                            try
                            {
                                // GetBuffer can return more bytes than were written, so decoding
                                // is limited to Length. A decoding failure leaves the HTML empty
                                // rather than stopping the conversion.
                                htmlCode = Encoding.UTF8.GetString(htmlCodeStream.GetBuffer(), 0, (int)htmlCodeStream.Length);
                            }
                            catch { }
                            finally
                            {
                                htmlCodeStream.Dispose();
                                htmlCodeStream = null;
                            }
                        }

                        string imageData = string.Empty;
                        if (imageStream != null)
                        {
                            try
                            {
                                // The image is decoded, passed to CreateSelectionStatus with a
                                // decoded text, and saved again as PNG. If any of these steps
                                // fails, imageData stays empty and the page is kept without an
                                // image.
                                if (isEvaluation)
                                {
                                    try
                                    {
                                        Image pageImage = Image.FromStream(imageStream);
                                        CreateSelectionStatus(pageImage, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                                        MemoryStream pngStream = new MemoryStream();
                                        pageImage.Save(pngStream, ImageFormat.Png);
                                        imageData = System.Convert.ToBase64String(pngStream.GetBuffer(), 0, (int)pngStream.Length);
                                        pngStream.Dispose();
                                        pngStream = null;
                                    }
                                    catch { }
                                }
                                else
                                {
                                    // Otherwise the helper's image bytes are base64-encoded
                                    // exactly as received, in whatever format the helper produced.
                                    imageData = System.Convert.ToBase64String(imageStream.GetBuffer(), 0, (int)imageStream.Length);
                                }
                            }
                            finally
                            {
                                imageStream.Dispose();
                                imageStream = null;
                            }
                        }

                        // complete the html code with the page image
                        StringBuilder sb = new StringBuilder();
                        // Each page is wrapped in the same header format the index uses, with a
                        // decoded argument, and the helper's HTML is appended after it.
                        sb.AppendFormat(htmlPageFormat, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        sb.Append(htmlCode);
                        // Every occurrence of a decoded marker is replaced by the same marker
                        // followed by the base64 image text, which puts the image inline at that
                        // spot. With no image, the marker is left followed by nothing.
                        sb.Replace(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), RepeatingCanvasInPdfPageEventParams.DecodeString("", 9) + imageData);
                        htmlCode = sb.ToString();
                        sb.Length = 0;
                        PdfPageHtmlCode pdfPageHtmlCode = new PdfPageHtmlCode(htmlCode, pdfPageNumber);

                        // Event mode takes priority over save mode. Pages handed to the event are
                        // neither saved nor added to the list, so the returned array stays empty.
                        if (isInHtmlEvent)
                        {
                            // raise the pdfPageConvertedToHtml event
                            if (PdfPageConvertedToHtmlEvent != null)
                            {
                                PdfPageConvertedToHtmlParams pdfPageConvertedParams = new PdfPageConvertedToHtmlParams(pdfPageHtmlCode);
                                PdfPageConvertedToHtmlEvent(pdfPageConvertedParams);
                            }
                        }
                        else if (isSaveAction)
                        {
                            try
                            {
                                // For example, base name "report" and page 3 give "report_3.html",
                                // written as UTF-8 into outputDirectory.
                                string htmlPageFileName = string.Format("{0}_{1}.html", outputFileName, pdfPageHtmlCode.PdfPageNumber);
                                System.IO.File.WriteAllText(System.IO.Path.Combine(outputDirectory, htmlPageFileName), pdfPageHtmlCode.HtmlCode, System.Text.Encoding.UTF8);

                                if (m_CreateHtmlPagesIndex)
                                {
                                    indexBuilder.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), htmlPageFileName, pdfPageHtmlCode.PdfPageNumber);
                                    indexBuilder.AppendLine("");
                                }
                            }
                            finally
                            {
                                // A saved page is disposed even if the write throws, and it is
                                // never returned to the caller.
                                pdfPageHtmlCode.Dispose();
                            }
                        }
                        else
                        {
                            // Only when the call is neither in event mode nor saving are pages
                            // kept, and they are kept in the order the helper sent them.
                            pdfPagesHtmlCodeList.Add(pdfPageHtmlCode);
                        }
                    }

                    // The index is finished and written only after the last page, so a failure
                    // partway through leaves no index file.
                    if (isSaveAction && m_CreateHtmlPagesIndex)
                    {
                        indexBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        System.IO.File.WriteAllText(System.IO.Path.Combine(outputDirectory, RepeatingCanvasInPdfPageEventParams.DecodeString("", 9)), indexBuilder.ToString(), System.Text.Encoding.UTF8);
                        indexBuilder.Length = 0;
                    }

                    // This overwrites the ref array in every HTML conversion. In event or save
                    // mode the list is empty, so the caller receives a zero-length array.
                    pdfPagesHtmlCode = new PdfPageHtmlCode[pdfPagesHtmlCodeList.Count];
                    pdfPagesHtmlCodeList.CopyTo(pdfPagesHtmlCode);
                }

                // load the PDF document info
                LoadPdfInfo(converter, pageSource, ref returnParams);
            }
            finally
            {
                // The helper is stopped even after a complete conversion; a Kill failure is
                // ignored because the process may already have exited.
                try { converter.Kill(); }
                catch { }
            }
        }

        /// <summary>
        /// Save the PDF info 
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="pageSource"></param>
        /// <param name="returnParams"></param>
        private void LoadPdfInfo(ProcessLauncher converter, ConversionRequest pageSource, ref DocumentInfoParams returnParams)
        {
            // Up to eight metadata strings are read in a fixed order: title, subject, keywords,
            // author, creator, producer, creation date and modification date. Each is read only if
            // its size in the header is non-zero, so a field of size zero keeps its previous value
            // in m_PdfInfo.
            try
            {
                // The stream is given the exact capacity, and the launcher fills it with exactly
                // TitleSize bytes from the helper's output.
                if (returnParams.TitleSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.TitleSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.TitleSize, pageSource.TimeoutMs());
                    // As elsewhere, decoding uses Length instead of the whole buffer, and
                    // ASCIIEncoding.UTF8 is the UTF-8 encoding.
                    m_PdfInfo.Title = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.SubjectSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.SubjectSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.SubjectSize, pageSource.TimeoutMs());
                    m_PdfInfo.Subject = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.KeywordsSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.KeywordsSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.KeywordsSize, pageSource.TimeoutMs());
                    m_PdfInfo.Keywords = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.AuthorSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.AuthorSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.AuthorSize, pageSource.TimeoutMs());
                    m_PdfInfo.Author = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.CreatorSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.CreatorSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.CreatorSize, pageSource.TimeoutMs());
                    m_PdfInfo.Creator = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.ProducerSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.ProducerSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.ProducerSize, pageSource.TimeoutMs());
                    m_PdfInfo.Producer = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.CreationDateSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.CreationDateSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.CreationDateSize, pageSource.TimeoutMs());
                    m_PdfInfo.CreationDate = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
                if (returnParams.LastModificationDateSize > 0)
                {
                    MemoryStream infoBytesChunk = new MemoryStream((int)returnParams.LastModificationDateSize);
                    converter.Communicate(converter.StdoutRead, infoBytesChunk, returnParams.LastModificationDateSize, pageSource.TimeoutMs());
                    m_PdfInfo.LastModificationDate = ASCIIEncoding.UTF8.GetString(infoBytesChunk.GetBuffer(), 0, (int)infoBytesChunk.Length);
                    infoBytesChunk.Close();
                    infoBytesChunk = null;
                }
            }
            catch (Exception ex)
            {
                // Any read or decode failure among the eight fields kills the helper and is
                // reported as one wrapped error, and later fields are not read.
                try { converter.Kill(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message));
            }
        }

        /// <summary>
        /// Reads the output params, the HTML code and the image of the next converted page
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="pageSource"></param>
        /// <param name="outputParams"></param>
        /// <param name="htmlCodeStream"></param>
        /// <param name="imageStream"></param>
        private void LoadPageOutput(ProcessLauncher converter, ConversionRequest pageSource,
                ref PageOutputParams outputParams, ref MemoryStream htmlCodeStream, ref MemoryStream imageStream)
        {
            // The fixed-size header is always read first, because its sizes tell how many HTML and
            // image bytes follow.
            outputParams = new PageOutputParams();
            uint outputParamsSize = (uint)Marshal.SizeOf(outputParams);
            IntPtr ptr = IntPtr.Zero;

            try
            {
                ptr = Marshal.AllocHGlobal((int)outputParamsSize);
                // The header is marshalled back from unmanaged memory, which is freed in finally
                // even when the read fails.
                converter.Communicate(converter.StdoutRead, ptr, outputParamsSize, pageSource.TimeoutMs());
                outputParams = (PageOutputParams)Marshal.PtrToStructure(ptr, typeof(PageOutputParams));
            }
            catch (Exception ex)
            {
                try { converter.Kill(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                    ptr = IntPtr.Zero;
                }
            }

            // On the terminator record both streams are left untouched, so the caller's null
            // values stay null.
            if (outputParams.IsLastPage != 0)
                return;

            uint htmlCodeSize = outputParams.HtmlCodeSize;
            // MemoryStream capacity is an int, so a size above int.MaxValue is rejected before
            // allocation. This throws a plain Exception, and the caller's outer finally still
            // kills the helper.
            if (htmlCodeSize > (uint)int.MaxValue)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            try
            {
                // The HTML bytes come right after the header, and the image bytes come right after
                // the HTML, so these two reads must stay in this order.
                htmlCodeStream = new MemoryStream((int)htmlCodeSize);
                converter.Communicate(converter.StdoutRead, htmlCodeStream, htmlCodeSize, pageSource.TimeoutMs());
            }
            catch (Exception ex)
            {
                try { converter.Kill(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }

            uint imageSize = outputParams.ImageSize;
            if (imageSize > (uint)int.MaxValue)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            try
            {
                // The image is read in full here; the caller disposes both streams after it has
                // converted their contents.
                imageStream = new MemoryStream((int)imageSize);
                converter.Communicate(converter.StdoutRead, imageStream, imageSize, pageSource.TimeoutMs());
            }
            catch (Exception ex)
            {
                try { converter.Kill(); }
                catch { }
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), ex.Message));
            }
        }
    }
}
