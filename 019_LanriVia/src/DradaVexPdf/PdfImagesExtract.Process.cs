/*
 * Runs image extraction in a separate helper process over its standard input and output. m_convert
 * starts the process and writes a run-time record, then an extraction request with the owner and
 * user passwords appended, then the raw PDF bytes. It reads back a status record, the
 * document-information sizes, an image stream in Extract mode, and finally the text fields.
 * WriteStructure, ReadStructure, ReadData and ReadText move these fixed-layout records and sized
 * payloads, so every read must follow the exact order in which the process writes. Each image is
 * combined with its optional soft mask and mask, then raised as an event, saved to a file or
 * collected, and the process is killed at the end.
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
    // The extraction itself: sends the PDF document to the helper process and reads back the images with their masks
    public partial class PdfImagesExtract
    {
        /// <summary>
        /// Each extracted image goes to exactly one place: the event when raiseEvent is set,
        /// otherwise one file per image when saveImages is set, otherwise the extractedImages
        /// array. extractedImages is only replaced in Extract mode, while pageCount and m_pdfInfo
        /// are filled in every mode. Any exception that is not already a DradaVexPdfException is
        /// wrapped in one that carries the internal-error message and ex.Message.
        /// </summary>
        private void m_convert(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, ImageExtractionMode mode,
            bool raiseEvent, bool saveImages, string outputDirectory, string outputFileName, ImageFormat imageFormat,
            ref ExtractedPdfImage[] extractedImages, ref uint pageCount)
        {
            if (pdfBuffer == null)
                throw new DradaVexPdfException(RP.GetString("DradaVexPdfMissingParameter"));

            // A null directory becomes empty, so Path.Combine yields just the file name, which is
            // relative to the current directory. A null or empty base name falls back to a
            // resource default.
            if (saveImages)
            {
                if (outputDirectory == null)
                    outputDirectory = string.Empty;
                if (outputFileName == null || outputFileName.Length == 0)
                    outputFileName = RP.GetString("DradaVexPdfDefaultImageFileName");
            }

            bool isEvaluation = CanvasEventFactory.Create(SerialNumber).HasExpired();

            // Callers get an empty array rather than what they passed in if the run fails before
            // the final list is assigned.
            if (mode == ImageExtractionMode.Extract && !raiseEvent)
                extractedImages = new ExtractedPdfImage[0];

            ConversionRequest request = new ConversionRequest(RP.GetString("DradaVexPdfInvalidParameter"), m_rdaFilePath, UserImpersonation);
            ProcessLauncher launcher = new ProcessLauncher(request);

            try
            {
                launcher.Start();
                if (launcher.HasFailed)
                    throw new DradaVexPdfException(launcher.ErrorMessage);

                // send the maximum run time
                NativePageCountInfo2 runTimeInfo = new NativePageCountInfo2();
                // This path sends Command 2 in the run-time record, while the printing path sends
                // 4 in the same record type.
                runTimeInfo.Command = 2;
                runTimeInfo.MaxRunTime = (uint)m_nativeRenderingMaxTime;
                WriteStructure(launcher, request, runTimeInfo, null);

                // send the extraction request, the passwords and the PDF document
                ImageExtractRequest extractRequest = new ImageExtractRequest();
                extractRequest.Mode = (uint)mode;
                extractRequest.FirstPageNumber = (uint)firstPdfPageNumber;
                extractRequest.LastPageNumber = (uint)lastPdfPageNumber;
                extractRequest.PdfLength = (uint)pdfBuffer.Length;

                // Each password is UTF-8 followed by a zero byte, so a null or empty password
                // still takes one byte. For example, owner "ab" gives 3 bytes at offset 0 and an
                // empty user password gives 1 byte at offset 3, so DataLength is 4.
                byte[] ownerPasswordData = Encoding.UTF8.GetBytes((m_ownerPassword != null ? m_ownerPassword : string.Empty) + "\0");
                byte[] userPasswordData = Encoding.UTF8.GetBytes((m_userPassword != null ? m_userPassword : string.Empty) + "\0");
                extractRequest.OwnerPasswordOffset = 0;
                extractRequest.OwnerPasswordLength = (uint)ownerPasswordData.Length;
                extractRequest.UserPasswordOffset = extractRequest.OwnerPasswordLength;
                extractRequest.UserPasswordLength = (uint)userPasswordData.Length;
                extractRequest.DataLength = extractRequest.OwnerPasswordLength + extractRequest.UserPasswordLength;

                byte[] passwords = new byte[extractRequest.DataLength];
                Array.Copy(ownerPasswordData, 0, passwords, 0, ownerPasswordData.Length);
                Array.Copy(userPasswordData, 0, passwords, ownerPasswordData.Length, userPasswordData.Length);
                // The request struct and the password block go out in a single write, and the PDF
                // bytes follow as a separate write of PdfLength bytes.
                WriteStructure(launcher, request, extractRequest, passwords);
                launcher.Communicate(launcher.StdinWrite, pdfBuffer, (uint)pdfBuffer.Length, request.TimeoutMs());

                // read the error code
                NativeCounts counts = ReadStructure<NativeCounts>(launcher, request);
                // A non-zero code is looked up in ProcessLauncher.ErrorMessages, and a code with
                // no entry falls back to the unknown-error text inside the formatted message.
                if (counts.ErrorCode != 0)
                {
                    string errorMessage = ProcessLauncher.ErrorMessages[counts.ErrorCode] as string;
                    throw new DradaVexPdfException(string.Format(RP.GetString("DradaVexPdfImagesExtractError"), errorMessage != null ? errorMessage : RP.GetString("DradaVexPdfUnknownError")));
                }

                // read the page count and the lengths of the document information
                DocumentInfoParams documentInfo = ReadStructure<DocumentInfoParams>(launcher, request);
                // documentInfo holds only the sizes of the text fields here. The text itself
                // arrives after the image stream and is read at the end using these sizes.
                pageCount = documentInfo.PdfPageCount;
                m_pdfInfo.PdfPageCount = (int)pageCount;

                if (mode == ImageExtractionMode.Extract)
                {
                    List<ExtractedPdfImage> imageList = new List<ExtractedPdfImage>();
                    int imageIndex = 0;

                    // Each record is an ImageHeaderInfo followed by DataSize bytes. When
                    // HasSoftMask is set, a second header and its data follow, then a third for
                    // HasMask, in that order. A header with EndOfImages non-zero ends the stream
                    // and carries no data.
                    while (true)
                    {
                        ImageHeaderInfo imageInfo = ReadStructure<ImageHeaderInfo>(launcher, request);
                        if (imageInfo.EndOfImages != 0)
                            break;

                        MemoryStream imageMs = ReadData(launcher, request, imageInfo.DataSize);

                        ImageHeaderInfo softMaskInfo = new ImageHeaderInfo();
                        MemoryStream softMaskMs = null;
                        if (imageInfo.HasSoftMask != 0)
                        {
                            softMaskInfo = ReadStructure<ImageHeaderInfo>(launcher, request);
                            softMaskMs = ReadData(launcher, request, softMaskInfo.DataSize);
                        }

                        ImageHeaderInfo maskInfo = new ImageHeaderInfo();
                        MemoryStream maskMs = null;
                        if (imageInfo.HasMask != 0)
                        {
                            maskInfo = ReadStructure<ImageHeaderInfo>(launcher, request);
                            maskMs = ReadData(launcher, request, maskInfo.DataSize);
                        }

                        Image image = composeImage(imageInfo, imageMs, m_transparentImages, softMaskMs != null, softMaskInfo, softMaskMs, maskMs != null, maskInfo, maskMs);
                        // By this point the image and its masks have already been read, so
                        // skipping an image that composeImage could not build keeps the stream
                        // aligned. imageIndex is not advanced, so saved file numbers stay
                        // consecutive.
                        if (image == null)
                            continue;

                        if (isEvaluation)
                            drawImageText(image, RP.GetString("DradaVexPdfEvaluationMessage"));

                        ExtractedPdfImage extractedImage = new ExtractedPdfImage(image, (int)imageInfo.PdfPageNumber);
                        imageIndex++;

                        if (raiseEvent)
                        {
                            if (PdfImageExtractedEvent != null)
                                PdfImageExtractedEvent(new PdfImageExtractedParams(extractedImage));
                        }
                        else if (saveImages)
                        {
                            try
                            {
                                // The name is the base, the page number, the running index and the
                                // extension. For example, base "img", page 3 and fourth image give
                                // img_3_4 followed by the extension that GetImageExtension
                                // returns.
                                string fileName = string.Format("{0}_{1}_{2}{3}", outputFileName, extractedImage.PdfPageNumber, imageIndex, GetImageExtension(imageFormat));
                                extractedImage.ImageObject.Save(Path.Combine(outputDirectory, fileName), imageFormat);
                            }
                            finally
                            {
                                // The image is released even if Save throws, and that exception
                                // then ends the whole extraction through the outer catch.
                                extractedImage.Dispose();
                            }
                        }
                        else
                        {
                            imageList.Add(extractedImage);
                        }
                    }

                    extractedImages = imageList.ToArray();
                }

                // read the document information
                m_pdfInfo.Title = ReadText(launcher, request, documentInfo.TitleSize, m_pdfInfo.Title);
                // Each text field, starting with Title above, is read only when its size is
                // non-zero. Otherwise ReadText returns the current value, so values already in
                // m_pdfInfo are kept.
                m_pdfInfo.Subject = ReadText(launcher, request, documentInfo.SubjectSize, m_pdfInfo.Subject);
                m_pdfInfo.Keywords = ReadText(launcher, request, documentInfo.KeywordsSize, m_pdfInfo.Keywords);
                m_pdfInfo.Author = ReadText(launcher, request, documentInfo.AuthorSize, m_pdfInfo.Author);
                m_pdfInfo.Creator = ReadText(launcher, request, documentInfo.CreatorSize, m_pdfInfo.Creator);
                m_pdfInfo.Producer = ReadText(launcher, request, documentInfo.ProducerSize, m_pdfInfo.Producer);
                m_pdfInfo.CreationDate = ReadText(launcher, request, documentInfo.CreationDateSize, m_pdfInfo.CreationDate);
                m_pdfInfo.LastModificationDate = ReadText(launcher, request, documentInfo.LastModificationDateSize, m_pdfInfo.LastModificationDate);
            }
            catch (DradaVexPdfException)
            {
                // Library exceptions pass through unchanged so their messages are not wrapped a
                // second time.
                throw;
            }
            catch (Exception ex)
            {
                throw new DradaVexPdfException(string.Format(RP.GetString("DradaVexPdfInternalError"), ex.Message));
            }
            finally
            {
                try
                {
                    // The helper process is ended after success and failure alike. Errors from
                    // Kill are swallowed so they cannot replace the exception being thrown.
                    launcher.Kill();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Marshals the struct into one unmanaged block and appends the optional trailer bytes
        /// directly after it. It then hands size plus trailer length to launcher.WaitForExit on
        /// StdinWrite with the request timeout. The block is freed even when that call throws.
        /// </summary>
        private static void WriteStructure(ProcessLauncher launcher, ConversionRequest request, object structure, byte[] trailer)
        {
            int size = Marshal.SizeOf(structure);
            int trailerLength = trailer != null ? trailer.Length : 0;
            IntPtr buffer = Marshal.AllocHGlobal(size + trailerLength);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                if (trailerLength > 0)
                    Marshal.Copy(trailer, 0, new IntPtr(buffer.ToInt64() + size), trailerLength);
                launcher.WaitForExit(launcher.StdinWrite, buffer, (uint)(size + trailerLength), request.TimeoutMs());
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The byte count read from StdoutRead is Marshal.SizeOf(T), so T's layout decides how much
        /// of the stream is consumed. The bytes are then converted back into a T.
        /// </summary>
        private static T ReadStructure<T>(ProcessLauncher launcher, ConversionRequest request)
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                launcher.Communicate(launcher.StdoutRead, buffer, (uint)size, request.TimeoutMs());
                return (T)Marshal.PtrToStructure(buffer, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static MemoryStream ReadData(ProcessLauncher launcher, ConversionRequest request, uint size)
        {
            // MemoryStream capacity is an int, so sizes above int.MaxValue are rejected before the
            // cast.
            if (size > int.MaxValue)
                throw new DradaVexPdfException(RP.GetString("DradaVexPdfInternalError"));

            MemoryStream stream = new MemoryStream((int)size);
            // A zero size returns an empty stream without reading from the process.
            if (size > 0)
                launcher.Communicate(launcher.StdoutRead, stream, size, request.TimeoutMs());
            return stream;
        }

        private static string ReadText(ProcessLauncher launcher, ConversionRequest request, uint size, string current)
        {
            // A zero size means the field was not sent, so the caller's current value is kept.
            if (size == 0)
                return current;

            MemoryStream stream = ReadData(launcher, request, size);
            // GetBuffer may be larger than the data, so decoding is bounded by the stream's
            // Length.
            return Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
        }
    }
}
