/*
 * Rasterizes a PDF held in memory by driving an external helper process through its standard input
 * and output handles, using a strict sequential exchange. RasterizePdf first sends a run-time
 * block. It then sends an options header with the passwords after it, followed by the PDF bytes.
 * It reads back a status block, a result block, a stream of page images and finally the document
 * information strings, in exactly that order, because each read consumes the next bytes of the
 * helper's output. ReadPage reads one page header and its image bytes for the page loop. Results
 * go to the ref parameters and the shared pdfInfo object, and the helper is killed once the
 * exchange ends, whether it succeeded or failed.
 */
namespace DradaVexPdf
{
    using LanriVia;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    // The rasterizing itself: sends the PDF document to the helper process and reads back the page images
    public partial class PdfRasterizer
    {
        /// <summary>
        /// With Rasterize, each page goes to exactly one destination, chosen in this order: the
        /// page-rasterized event when raiseEvent is set, one image file per page when saveImages is
        /// set, a multi-page TIFF (tiffFile or tiffBuffer) when saveTiff is set, and otherwise the
        /// images array. Other modes only fill pageCount and pdfInfo.
        /// </summary>
        private void RasterizePdf(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, LanriVia.RasterModes rasterMode,
            bool raiseEvent, bool saveImages, string outputDirectory, string outputFileName, ImageFormat imageFormat,
            bool saveTiff, bool saveTiffToFile, string tiffFile, ref byte[] tiffBuffer, ref PdfPageRasterImage[] images, ref uint pageCount)
        {
            // The outputs are cleared before anything else so nothing the caller passed in
            // survives; each is set again only from data the helper supplies.
            tiffBuffer = null;
            images = null;
            pageCount = 0;

            if (pdfBuffer == null)
                throw new DradaVexPdfException(RP.GetString("DradaVexPdfMissingParameter"));

            // Only file output needs names. A null directory becomes empty, so Path.Combine later
            // yields a name relative to the current directory, and a null or empty base name falls
            // back to a default from resources.
            if (saveImages)
            {
                if (outputDirectory == null)
                    outputDirectory = string.Empty;

                if (outputFileName == null || outputFileName.Length == 0)
                    outputFileName = RP.GetString("DradaVexPdfDefaultImageFileName");
            }

            // The expiry check is made once per call. When it is true, every page whose colour
            // space is not BlackWhite gets a text overlay further down.
            bool isEvaluation = LanriVia.CanvasEventFactory.Create(SerialNumber).HasExpired();

            // In Rasterize mode the array starts empty rather than null, and the page loop later
            // replaces it with the collected list. In any other mode images stays null.
            if (rasterMode == LanriVia.RasterModes.Rasterize && !raiseEvent)
                images = new PdfPageRasterImage[0];

            // The request carries rdaFilePath and UserImpersonation to the launcher and supplies
            // the TimeoutMs value passed to every transfer below.
            LanriVia.ConversionRequest source = new LanriVia.ConversionRequest(RP.GetString("DradaVexPdfInvalidParameter"), this.rdaFilePath, UserImpersonation);
            LanriVia.ProcessLauncher lib = new LanriVia.ProcessLauncher(source);

            try
            {
                // Start reports failure through HasFailed and ErrorMessage rather than by
                // throwing, so the flag must be checked before any data is sent.
                lib.Start();
                if (lib.HasFailed)
                    throw new DradaVexPdfException(lib.ErrorMessage);

                // send the maximum run time
                IntPtr runTimePtr = IntPtr.Zero;
                // The first block written is a fixed-size NativePageCountInfo2 carrying Command 1
                // and maxRunTime. It is marshalled into unmanaged memory because the transfer
                // takes a pointer and a byte count.
                try
                {
                    LanriVia.NativePageCountInfo2 runTimeInfo = new LanriVia.NativePageCountInfo2();
                    int runTimeInfoSize = Marshal.SizeOf(runTimeInfo);
                    runTimeInfo.Command = 1;
                    runTimeInfo.MaxRunTime = (uint)this.maxRunTime;
                    runTimePtr = Marshal.AllocHGlobal(runTimeInfoSize);
                    Marshal.StructureToPtr(runTimeInfo, runTimePtr, false);
                    lib.WaitForExit(lib.StdinWrite, runTimePtr, (uint)runTimeInfoSize, source.TimeoutMs());
                }
                catch (Exception e)
                {
                    // Each stage kills the helper before throwing so the process stops at once.
                    // Errors from Kill itself are swallowed so that the stage's own message is the
                    // one reported.
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message), new object[0]));
                }
                finally
                {
                    // The unmanaged block is freed in finally whether the write succeeded or not,
                    // and resetting the pointer to Zero guards against a second free.
                    if (runTimePtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(runTimePtr);
                        runTimePtr = IntPtr.Zero;
                    }
                }

                // send the rasterization options and the PDF document
                IntPtr optionsPtr = IntPtr.Zero;
                try
                {
                    // The options travel as one buffer: the fixed RasterRequest struct followed by
                    // a variable data area. The offsets stored in the struct are measured from the
                    // end of the struct, not from the start of the buffer.
                    LanriVia.RasterRequest options = new LanriVia.RasterRequest();
                    int size = Marshal.SizeOf(options);
                    options.Mode = (uint)rasterMode;
                    options.FirstPageNumber = (uint)firstPdfPageNumber;
                    options.LastPageNumber = (uint)lastPdfPageNumber;
                    options.PdfLength = (uint)pdfBuffer.Length;
                    options.ColorSpace = (byte)this.colorSpace;
                    options.Dpi = (uint)this.dpi;
                    // pos is the running offset into the data area. Each appended field records
                    // its offset and length, then advances pos by that length.
                    uint pos = 0;

                    // Passwords are sent as UTF-8 with a trailing zero byte, so even a null or
                    // empty password takes one byte. Example: owner "ab" gives 3 bytes at offset
                    // 0, an empty user password gives 1 byte at offset 3, and DataLength becomes
                    // 4.
                    byte[] ownerPasswordBytes = Encoding.UTF8.GetBytes(this.ownerPassword != null ? this.ownerPassword : string.Empty);
                    byte[] ownerPasswordData = new byte[ownerPasswordBytes.Length + 1];
                    Array.Copy(ownerPasswordBytes, ownerPasswordData, ownerPasswordBytes.Length);
                    ownerPasswordData[ownerPasswordData.Length - 1] = 0;
                    options.OwnerPasswordOffset = pos;
                    options.OwnerPasswordLength = (uint)ownerPasswordData.Length;
                    pos += options.OwnerPasswordLength;

                    byte[] userPasswordBytes = Encoding.UTF8.GetBytes(this.userPassword != null ? this.userPassword : string.Empty);
                    byte[] userPasswordData = new byte[userPasswordBytes.Length + 1];
                    Array.Copy(userPasswordBytes, userPasswordData, userPasswordBytes.Length);
                    userPasswordData[userPasswordData.Length - 1] = 0;
                    options.UserPasswordOffset = pos;
                    options.UserPasswordLength = (uint)userPasswordData.Length;
                    pos += options.UserPasswordLength;
                    options.DataLength = pos;

                    // The allocation is the struct size plus the data area; with the example above
                    // that is Marshal.SizeOf(options) + 4 bytes.
                    uint allocSize = pos + (uint)size;
                    optionsPtr = Marshal.AllocHGlobal((int)allocSize);
                    Marshal.StructureToPtr(options, optionsPtr, false);

                    // offsetPtr marks the start of the data area. Each password is copied to
                    // offsetPtr plus its recorded offset, so the bytes sit exactly where the
                    // struct says.
                    IntPtr offsetPtr = new IntPtr(optionsPtr.ToInt64() + size);
                    IntPtr tmpPtr = IntPtr.Zero;
                    tmpPtr = new IntPtr((offsetPtr.ToInt64() + (long)options.OwnerPasswordOffset));
                    Marshal.Copy(ownerPasswordData, 0, tmpPtr, (int)options.OwnerPasswordLength);
                    tmpPtr = new IntPtr((offsetPtr.ToInt64() + (long)options.UserPasswordOffset));
                    Marshal.Copy(userPasswordData, 0, tmpPtr, (int)options.UserPasswordLength);

                    // The header and data area go out in one write, and only then the raw PDF
                    // bytes, whose length the helper already has from PdfLength.
                    lib.WaitForExit(lib.StdinWrite, optionsPtr, allocSize, source.TimeoutMs());

                    lib.Communicate(lib.StdinWrite, pdfBuffer, (uint)pdfBuffer.Length, source.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message), new object[0]));
                }
                finally
                {
                    if (optionsPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(optionsPtr);
                        optionsPtr = IntPtr.Zero;
                    }
                }

                // read the error code
                LanriVia.NativeCounts counts = new LanriVia.NativeCounts();
                uint countsSize = (uint)Marshal.SizeOf(counts);
                IntPtr countsPtr = IntPtr.Zero;
                // The first thing read back after all input is written is a NativeCounts block. A
                // non-zero ErrorCode ends the call here, before the result block is read.
                try
                {
                    countsPtr = Marshal.AllocHGlobal((int)countsSize);
                    lib.Communicate(lib.StdoutRead, countsPtr, countsSize, source.TimeoutMs());
                    counts = (LanriVia.NativeCounts)Marshal.PtrToStructure(countsPtr, typeof(LanriVia.NativeCounts));
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                }
                finally
                {
                    if (countsPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(countsPtr);
                        countsPtr = IntPtr.Zero;
                    }
                }

                // The helper is killed before the code is looked up in the shared ErrorMessages
                // table. When the lookup yields no string, the unknown-error text from resources
                // is used instead.
                if (counts.ErrorCode != 0)
                {
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    string errorMessage = LanriVia.ProcessLauncher.ErrorMessages[counts.ErrorCode] as string;
                    string errorFormat = RP.GetString("DradaVexPdfRasterizerError");
                    throw new DradaVexPdfException(String.Format(String.Format(errorFormat, errorMessage != null ? errorMessage : RP.GetString("DradaVexPdfUnknownError")), new object[0]));
                }

                // read the document results
                LanriVia.ResultEntry result = new LanriVia.ResultEntry();
                uint resultSize = (uint)Marshal.SizeOf(result);
                IntPtr resultPtr = IntPtr.Zero;
                // The ResultEntry block holds the page count and the byte lengths of the eight
                // information strings, which are read at the very end, after any page images.
                try
                {
                    resultPtr = Marshal.AllocHGlobal((int)resultSize);
                    lib.Communicate(lib.StdoutRead, resultPtr, resultSize, source.TimeoutMs());
                    result = (LanriVia.ResultEntry)Marshal.PtrToStructure(resultPtr, typeof(LanriVia.ResultEntry));
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                }
                finally
                {
                    if (resultPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPtr);
                        resultPtr = IntPtr.Zero;
                    }
                }

                // pageCount is reported in every mode and also stored in pdfInfo before any page
                // is processed.
                pageCount = result.PageCount;
                this.pdfInfo.PdfPageCount = (int)pageCount;

                if (rasterMode == LanriVia.RasterModes.Rasterize)
                {
                    bool isFirstPage = true;
                    List<PdfPageRasterImage> imageList = new List<PdfPageRasterImage>();
                    PdfPageRasterImage tiffImage = null;
                    MemoryStream tiffStream = null;

                    // Pages arrive one after another until a header with EndOfPages set, and the
                    // loop consumes them in arrival order.
                    while (true)
                    {
                        MemoryStream imageStream = null;
                        LanriVia.PageImageSource pageHeader = new LanriVia.PageImageSource();
                        // ReadPage fills pageHeader and, unless this is the terminating header,
                        // also fills imageStream with the encoded page bytes.
                        ReadPage(lib, source, ref pageHeader, ref imageStream);
                        if (pageHeader.EndOfPages != 0)
                            break;

                        int pdfPageNumber = (int)pageHeader.PageNumber;
                        // A page for which CreateImage returns null is skipped with continue. That
                        // also skips isFirstPage = false, so the next usable page becomes the base
                        // of the TIFF; for example, if page 1 yields no image, page 2 starts the
                        // multi-frame file.
                        Image image = CreateImage(pageHeader, imageStream);
                        if (image == null)
                            continue;

                        if (isEvaluation && this.colorSpace != RasterImageColorSpace.BlackWhite)
                            DrawTextOnImage(image, RP.GetString("DradaVexPdfEvaluationMessage"));

                        PdfPageRasterImage pageImage = new PdfPageRasterImage(image, pdfPageNumber, imageStream);

                        // With raiseEvent, the page is handed to subscribers and is neither kept
                        // nor disposed here. If nobody is subscribed, the page is simply dropped.
                        if (raiseEvent)
                        {
                            if (this.pdfPageRasterizedEvent != null)
                            {
                                PdfPageRasterizedParams pprp = new PdfPageRasterizedParams(pageImage);
                                this.pdfPageRasterizedEvent(pprp);
                            }
                        }
                        else if (saveImages)
                        {
                            // File names come from a resource format filled with the base name,
                            // the PDF page number and the name from GetImageFormatName, then
                            // joined to outputDirectory.
                            try
                            {
                                string fullFileName = Path.Combine(outputDirectory, String.Format(RP.GetString("DradaVexPdfImageFileNameFormat"), outputFileName, pageImage.PdfPageNumber, GetImageFormatName(imageFormat)));
                                pageImage.ImageObject.Save(fullFileName, imageFormat);
                            }
                            finally
                            {
                                // Each saved page is disposed in finally, so even a failed save
                                // releases the image before the exception leaves the loop.
                                pageImage.Dispose();
                            }
                        }
                        else if (saveTiff)
                        {
                            // The first page sent to the TIFF path opens the multi-frame image:
                            // saving it with the MultiFrame flag starts the document. That page
                            // object is kept in tiffImage until the final flush, because every
                            // later frame is appended through it.
                            if (isFirstPage)
                            {
                                try
                                {
                                    System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                                    EncoderParameters encoderParams = new EncoderParameters(1);
                                    encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
                                    ImageCodecInfo codecInfo = null;
                                    // The TIFF encoder is found by comparing each installed
                                    // encoder's lower-cased MIME type with a resource string. If
                                    // none matches, the call fails before anything is written.
                                    ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                                    for (int encoderIndex = 0; encoderIndex < encoders.Length; encoderIndex++)
                                    {
                                        if (encoders[encoderIndex].MimeType.ToLower() == RP.GetString("DradaVexPdfTiffMimeType"))
                                        {
                                            codecInfo = encoders[encoderIndex];
                                            break;
                                        }
                                    }

                                    if (codecInfo == null)
                                        throw new Exception(RP.GetString("DradaVexPdfInternalErrorNotImplementedMime"));

                                    tiffImage = pageImage;
                                    // saveTiffToFile chooses between writing straight to tiffFile
                                    // and building the TIFF in tiffStream, which is copied to
                                    // tiffBuffer after the loop.
                                    if (saveTiffToFile)
                                    {
                                        tiffImage.ImageObject.Save(tiffFile, codecInfo, encoderParams);
                                    }
                                    else
                                    {
                                        tiffStream = new MemoryStream();
                                        tiffImage.ImageObject.Save(tiffStream, codecInfo, encoderParams);
                                    }
                                }
                                catch (Exception e)
                                {
                                    // On failure, both the partly written TIFF image and its
                                    // stream are released and nulled before the exception is
                                    // rethrown.
                                    if (tiffImage != null)
                                    {
                                        tiffImage.Dispose();
                                        tiffImage = null;
                                    }

                                    if (tiffStream != null)
                                    {
                                        tiffStream.Dispose();
                                        tiffStream = null;
                                    }

                                    throw new Exception(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                                }
                            }
                            else
                            {
                                // Later pages are appended as new frames with SaveAdd and the
                                // FrameDimensionPage flag. Each is then disposed in finally, since
                                // its pixels are already in the TIFF.
                                try
                                {
                                    System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                                    EncoderParameters encoderParams = new EncoderParameters(1);
                                    encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.FrameDimensionPage);
                                    tiffImage.ImageObject.SaveAdd(pageImage.ImageObject, encoderParams);
                                }
                                catch (Exception e)
                                {
                                    if (tiffImage != null)
                                    {
                                        tiffImage.Dispose();
                                        tiffImage = null;
                                    }

                                    if (tiffStream != null)
                                    {
                                        tiffStream.Dispose();
                                        tiffStream = null;
                                    }

                                    throw new Exception(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                                }
                                finally
                                {
                                    pageImage.Dispose();
                                }
                            }
                        }
                        else
                        {
                            // Pages bound for no other destination are collected undisposed and
                            // returned to the caller through images.
                            imageList.Add(pageImage);
                        }

                        isFirstPage = false;
                    }

                    // The Flush flag completes the multi-frame image, and tiffImage is disposed
                    // afterwards whether or not the flush succeeded.
                    if (saveTiff)
                    {
                        try
                        {
                            System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
                            EncoderParameters encoderParams = new EncoderParameters(1);
                            encoderParams.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.Flush);
                            tiffImage.ImageObject.SaveAdd(encoderParams);
                        }
                        catch (Exception e)
                        {
                            tiffStream.Dispose();
                            throw new Exception(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                        }
                        finally
                        {
                            tiffImage.Dispose();
                        }

                        // In memory, only Length bytes are copied, because GetBuffer returns the
                        // stream's whole internal array, which can be longer than the data
                        // written. Example: a 10000-byte TIFF in a 16384-byte array yields a
                        // 10000-byte tiffBuffer.
                        if (!saveTiffToFile)
                        {
                            try
                            {
                                tiffBuffer = new byte[tiffStream.Length];
                                Array.Copy(tiffStream.GetBuffer(), tiffBuffer, tiffBuffer.Length);
                            }
                            catch (Exception e)
                            {
                                throw new Exception(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                            }
                            finally
                            {
                                tiffStream.Dispose();
                            }
                        }
                    }

                    // images is rebuilt from the list on every Rasterize call, so it ends up empty
                    // when pages went to the event, to files or to a TIFF.
                    images = new PdfPageRasterImage[imageList.Count];
                    imageList.CopyTo(images);
                }

                // read the document information
                try
                {
                    MemoryStream pdfStream;
                    // The information strings follow the page stream in a fixed order: title,
                    // subject, keywords, author, creator, producer, creation date, last
                    // modification date. Each is read only when its length is non-zero, and
                    // reading them in another order would assign bytes to the wrong fields.
                    if (result.TitleLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.TitleLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.TitleLength, source.TimeoutMs());
                        // Each string is decoded as UTF-8 from the first Length bytes of the
                        // stream's buffer. A zero-length field leaves the existing pdfInfo value
                        // untouched.
                        this.pdfInfo.Title = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.SubjectLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.SubjectLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.SubjectLength, source.TimeoutMs());
                        this.pdfInfo.Subject = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.KeywordsLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.KeywordsLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.KeywordsLength, source.TimeoutMs());
                        this.pdfInfo.Keywords = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.AuthorLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.AuthorLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.AuthorLength, source.TimeoutMs());
                        this.pdfInfo.Author = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.CreatorLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.CreatorLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.CreatorLength, source.TimeoutMs());
                        this.pdfInfo.Creator = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.ProducerLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.ProducerLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.ProducerLength, source.TimeoutMs());
                        this.pdfInfo.Producer = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.CreationDateLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.CreationDateLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.CreationDateLength, source.TimeoutMs());
                        this.pdfInfo.CreationDate = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }

                    if (result.LastModificationDateLength > 0)
                    {
                        pdfStream = new MemoryStream((int)result.LastModificationDateLength);
                        lib.Communicate(lib.StdoutRead, pdfStream, result.LastModificationDateLength, source.TimeoutMs());
                        this.pdfInfo.LastModificationDate = Encoding.UTF8.GetString(pdfStream.GetBuffer(), 0, (int)pdfStream.Length);
                        pdfStream.Close();
                        pdfStream = null;
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        lib.Kill();
                    }
                    catch { }

                    throw new DradaVexPdfException(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
                }
            }
            finally
            {
                // The helper is killed here whether the exchange succeeded or failed, and any
                // error from Kill is ignored so that it cannot replace an exception already on its
                // way out.
                try
                {
                    lib.Kill();
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads one page from the helper's output. It first reads a fixed-size PageImageSource
        /// header; unless that header marks the end of pages, it then reads exactly ImageSize bytes
        /// into a new MemoryStream returned through imageStream.
        /// </summary>
        private void ReadPage(LanriVia.ProcessLauncher lib, LanriVia.ConversionRequest source, ref LanriVia.PageImageSource header, ref MemoryStream imageStream)
        {
            // header is replaced before reading, so a failed read never leaves the caller's
            // previous header in place.
            header = new LanriVia.PageImageSource();
            uint headerSize = (uint)Marshal.SizeOf(header);
            IntPtr headerPtr = IntPtr.Zero;
            try
            {
                headerPtr = Marshal.AllocHGlobal((int)headerSize);
                lib.Communicate(lib.StdoutRead, headerPtr, headerSize, source.TimeoutMs());
                header = (LanriVia.PageImageSource)Marshal.PtrToStructure(headerPtr, typeof(LanriVia.PageImageSource));
            }
            catch (Exception e)
            {
                try
                {
                    lib.Kill();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
            }
            finally
            {
                if (headerPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(headerPtr);
                    headerPtr = IntPtr.Zero;
                }
            }

            // The terminating header carries no image data, so imageStream is left as the caller
            // passed it (null from RasterizePdf).
            if (header.EndOfPages != 0)
                return;

            uint imageSize = header.ImageSize;
            // ImageSize is unsigned, but the MemoryStream capacity and the cast below are int, so
            // any size above int.MaxValue (0x7FFFFFFF) is rejected before allocating.
            if (imageSize > 0x7FFFFFFF)
                throw new Exception(RP.GetString("DradaVexPdfInternalError"));

            try
            {
                // The stream is pre-sized to ImageSize so the read fills it without regrowing. On
                // failure the helper is killed and the error wrapped like the other stages.
                imageStream = new MemoryStream((int)imageSize);
                lib.Communicate(lib.StdoutRead, imageStream, imageSize, source.TimeoutMs());
            }
            catch (Exception e)
            {
                try
                {
                    lib.Kill();
                }
                catch { }

                throw new DradaVexPdfException(String.Format(RP.GetString("DradaVexPdfInternalError"), e.Message));
            }
        }
    }
}
