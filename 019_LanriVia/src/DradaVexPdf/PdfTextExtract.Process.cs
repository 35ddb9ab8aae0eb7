/*
 * Extracts text from, or searches text in, a PDF held in memory, using the same helper-process
 * exchange pattern as RasterizePdf. ProcessPdf writes a run-time block, then a parameter header
 * with a data area for the passwords and search text, then the PDF bytes. It then reads a status
 * block, a result block, either the extracted text or the search hit values, and finally the
 * document information strings into m_pdfInfo. These reads must happen in this order because each
 * consumes the next bytes of the helper's output. The helper is killed when the exchange ends, and
 * when the HasExpired check is true, AddHeader is applied to the text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DradaVexPdf
{
	// The extraction itself: sends the PDF document to the helper process and reads back the text, the found items and the document information
	public partial class PdfTextExtract
	{
        /// <summary>
        /// With actionType First the text comes back in extractedText; with Second the found items
        /// come back in pdfTextSearchItems. Only the matching output is initialised, to an empty
        /// string or an empty array, and the other is left as passed. pageCount and m_pdfInfo are
        /// filled in both cases.
        /// </summary>
        private void ProcessPdf(byte[] pdfBuffer,
            int firstPdfPageNumber,
            int lastPdfPageNumber,
            LanriVia.StateKind actionType,
            string searchText,
            bool matchCase,
            bool matchWholeWord,
            ref string extractedText,
            ref PdfTextSearchItem[] pdfTextSearchItems,
            ref uint pageCount)
        {
            bool evaluation = false;
            LanriVia.ConversionRequest lanriViaLib = null;
            LanriVia.ProcessLauncher lanriVia = null;
            IntPtr resultPointer = IntPtr.Zero;
            LanriVia.NativeCounts exportStatus = new LanriVia.NativeCounts();
            uint exportStatusSize = 0;
            LanriVia.BlockData exportResult = new LanriVia.BlockData();
            uint exportResultSize = 0;

            // A null buffer is rejected before any helper process is created.
            if (pdfBuffer == ((null)))
            {
                throw new DradaVexPdfException(("The input buffer is null"));
            }

            // The HasExpired result is kept until the very end, where it decides whether AddHeader
            // is applied to extractedText.
            evaluation = LanriVia.CanvasEventFactory.Create(SerialNumber).HasExpired();

            if (actionType == LanriVia.StateKind.First)
                extractedText = string.Empty;
            else if (actionType == LanriVia.StateKind.Second)
                pdfTextSearchItems = new PdfTextSearchItem[0];

            lanriViaLib = new LanriVia.ConversionRequest(("RdtRdaServer.dll"), m_rdaFilePath, (UserImpersonation));
            lanriVia = new LanriVia.ProcessLauncher(lanriViaLib);

            try
            {
                // Start reports failure through HasFailed and ErrorMessage, not by throwing, so
                // the flag is checked before anything is sent.
                lanriVia.Start();
                if (lanriVia.HasFailed)
                {
                    throw new DradaVexPdfException(lanriVia.ErrorMessage);
                }

                // send the run time limit
                try
                {
                    // The first block carries Command 0 and m_maxRunTime and is marshalled into
                    // unmanaged memory for the pointer-based write. resultPointer is reused for
                    // every unmanaged block and is freed and reset after each stage.
                    LanriVia.NativePageCountInfo2 runOptions = new LanriVia.NativePageCountInfo2();
                    int runOptionsSize = Marshal.SizeOf(runOptions);
                    runOptions.Command = 0;
                    runOptions.MaxRunTime = (uint)m_maxRunTime;
                    resultPointer = Marshal.AllocHGlobal(runOptionsSize);
                    Marshal.StructureToPtr(runOptions, resultPointer, false);
                    lanriVia.WaitForExit(lanriVia.StdinWrite, resultPointer, (uint)runOptionsSize, lanriViaLib.TimeoutMs());
                }
                catch (Exception e)
                {
                    // Each stage kills the helper before throwing so it stops at once. Errors from
                    // Kill are swallowed so that the stage's own message is the one reported.
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(string.Format(("Cannot start text extraction - {0}"), e.Message), new object[0]));
                }
                finally
                {
                    if (resultPointer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPointer);
                        resultPointer = IntPtr.Zero;
                    }
                }

                // send the extraction parameters and the PDF document
                try
                {
                    // Parameters travel as the PackedState struct followed by a data area whose
                    // offsets are measured from the end of the struct. Slot1 holds actionType,
                    // Slot8 and Slot9 the page range, Slot10 the page-break flag, Slot11
                    // m_extractMode and Slot3 the PDF length.
                    LanriVia.PackedState extractParams = new LanriVia.PackedState();
                    int extractParamsSize = Marshal.SizeOf(extractParams);
                    extractParams.Slot1 = (uint)actionType;
                    extractParams.Slot8 = (uint)firstPdfPageNumber;
                    extractParams.Slot9 = (uint)lastPdfPageNumber;
                    extractParams.Slot10 = (byte)(m_addPageBreaks ? 1 : 0);
                    extractParams.Slot11 = (uint)m_extractMode;
                    extractParams.Slot3 = (uint)pdfBuffer.Length;
                    uint offset = 0;

                    // Passwords are encoded as UTF-8 plus one zero byte, so a null or empty
                    // password still occupies one byte. Their offsets go in Slot4 and Slot6, and
                    // their lengths in Slot5 and Slot7.
                    byte[] ownerPasswordUtf8 = Encoding.UTF8.GetBytes(m_ownerPassword == null ? string.Empty : m_ownerPassword);
                    byte[] ownerPasswordBytes = new byte[ownerPasswordUtf8.Length + 1];
                    Array.Copy(ownerPasswordUtf8, ownerPasswordBytes, ownerPasswordUtf8.Length);
                    ownerPasswordBytes[ownerPasswordBytes.Length - 1] = 0;
                    extractParams.Slot4 = offset;
                    extractParams.Slot5 = (uint)ownerPasswordBytes.Length;
                    offset += extractParams.Slot5;

                    byte[] userPasswordUtf8 = Encoding.UTF8.GetBytes(m_userPassword == null ? string.Empty : m_userPassword);
                    byte[] userPasswordBytes = new byte[userPasswordUtf8.Length + 1];
                    Array.Copy(userPasswordUtf8, userPasswordBytes, userPasswordUtf8.Length);
                    userPasswordBytes[userPasswordBytes.Length - 1] = 0;
                    extractParams.Slot6 = offset;
                    extractParams.Slot7 = (uint)userPasswordBytes.Length;
                    offset += extractParams.Slot7;

                    // Unlike the passwords, the search text is UTF-32 with no terminator. Its
                    // offset goes in Slot12 and its byte length in Slot13, which stays 0 when
                    // searchText is null. Example: owner "ab" (3 bytes) and an empty user password
                    // (1 byte) put the search text at offset 4; "hi" adds 8 bytes, so Slot2, the
                    // data-area length, becomes 12.
                    extractParams.Slot12 = offset;
                    extractParams.Slot13 = 0;
                    extractParams.Slot14 = (byte)(matchCase ? 1 : 0);
                    extractParams.Slot15 = (byte)(matchWholeWord ? 1 : 0);

                    byte[] searchTextBytes = null;
                    if (searchText != null)
                    {
                        searchTextBytes = Encoding.UTF32.GetBytes(searchText);
                        extractParams.Slot13 = (uint)searchTextBytes.Length;
                        offset += extractParams.Slot13;
                    }

                    extractParams.Slot2 = offset;
                    // The buffer holds the struct plus the data area; with the example above that
                    // is Marshal.SizeOf(extractParams) + 12 bytes.
                    uint paramsSize = offset + (uint)extractParamsSize;
                    resultPointer = Marshal.AllocHGlobal((int)paramsSize);
                    Marshal.StructureToPtr(extractParams, resultPointer, false);

                    // dataPointer is the start of the data area. Each piece is copied to
                    // dataPointer plus its recorded offset, so the bytes sit where the slots say.
                    IntPtr dataPointer = new IntPtr(resultPointer.ToInt64() + extractParamsSize);
                    Marshal.Copy(ownerPasswordBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Slot4), (int)extractParams.Slot5);
                    Marshal.Copy(userPasswordBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Slot6), (int)extractParams.Slot7);
                    if (searchText != null)
                    {
                        Marshal.Copy(searchTextBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Slot12), (int)extractParams.Slot13);
                    }

                    // The header and data area go out in one write, followed by the raw PDF bytes,
                    // whose length is already in Slot3.
                    lanriVia.WaitForExit(lanriVia.StdinWrite, resultPointer, paramsSize, lanriViaLib.TimeoutMs());
                    lanriVia.Communicate(lanriVia.StdinWrite, pdfBuffer, (uint)pdfBuffer.Length, lanriViaLib.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(string.Format(("Cannot send the PDF document - {0}"), e.Message), new object[0]));
                }
                finally
                {
                    if (resultPointer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPointer);
                        resultPointer = IntPtr.Zero;
                    }
                }

                // read the extraction status
                exportStatus = new LanriVia.NativeCounts();
                // The status block is read first, and a non-zero ErrorCode stops the call before
                // the result block is read.
                exportStatusSize = (uint)Marshal.SizeOf(exportStatus);
                try
                {
                    resultPointer = Marshal.AllocHGlobal((int)exportStatusSize);
                    lanriVia.Communicate(lanriVia.StdoutRead, resultPointer, exportStatusSize, lanriViaLib.TimeoutMs());
                    exportStatus = (LanriVia.NativeCounts)Marshal.PtrToStructure(resultPointer, typeof(LanriVia.NativeCounts));
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(("Cannot get text extraction status - {0}"), e.Message));
                }
                finally
                {
                    if (resultPointer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPointer);
                        resultPointer = IntPtr.Zero;
                    }
                }

                if (exportStatus.ErrorCode != 0)
                {
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    // The helper has already been killed at this point. The code is looked up in
                    // the shared ErrorMessages table, and "Unknown error" is used when that lookup
                    // yields no string.
                    string errorMessage = LanriVia.ProcessLauncher.ErrorMessages[exportStatus.ErrorCode] as string;
                    throw new DradaVexPdfException(string.Format(string.Format(("Error extracting text from PDF - {0}"), errorMessage != null ? errorMessage : ("Unknown error")), new object[0]));
                }

                // read the extraction result
                exportResult = new LanriVia.BlockData();
                // BlockData gives the page count in Slot3, the text byte count in Slot1, the
                // number of search values in Slot2, and the lengths of the eight information
                // strings in Slot4 through Slot11.
                exportResultSize = (uint)Marshal.SizeOf(exportResult);
                try
                {
                    resultPointer = Marshal.AllocHGlobal((int)exportResultSize);
                    lanriVia.Communicate(lanriVia.StdoutRead, resultPointer, exportResultSize, lanriViaLib.TimeoutMs());
                    exportResult = (LanriVia.BlockData)Marshal.PtrToStructure(resultPointer, typeof(LanriVia.BlockData));
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(("Cannot get page count - {0}"), e.Message));
                }
                finally
                {
                    if (resultPointer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(resultPointer);
                        resultPointer = IntPtr.Zero;
                    }
                }

                // pageCount is reported for both actions and copied into m_pdfInfo.
                pageCount = exportResult.Slot3;
                m_pdfInfo.PdfPageCount = (int)pageCount;

                if (actionType == LanriVia.StateKind.First)
                {
                    uint extractedTextSize = exportResult.Slot1;
                    // Slot1 is unsigned while the MemoryStream capacity is int, so sizes above
                    // int.MaxValue are refused before allocating. This throw sits outside a stage
                    // handler, so the helper is stopped only by the outer finally.
                    if (extractedTextSize > int.MaxValue)
                    {
                        throw new Exception(("Conversion result is too big"));
                    }

                    try
                    {
                        MemoryStream extractedTextMemStream = new MemoryStream((int)extractedTextSize);
                        lanriVia.Communicate(lanriVia.StdoutRead, extractedTextMemStream, extractedTextSize, lanriViaLib.TimeoutMs());
                        // Only the first Length bytes of GetBuffer are decoded, because the
                        // internal array may be larger than the data read.
                        extractedText = Encoding.UTF8.GetString(extractedTextMemStream.GetBuffer(), 0, (int)extractedTextMemStream.Length);
                        extractedTextMemStream.Close();
                        extractedTextMemStream = null;
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            lanriVia.Kill();
                        }
                        catch
                        {
                        }
                        throw new DradaVexPdfException(string.Format(("Cannot get extracted text - {0}"), e.Message));
                    }
                }
                else if (actionType == LanriVia.StateKind.Second)
                {
                    // Search results arrive as a flat array of doubles, five per found item, and
                    // the byte count is the value count times 8. Example: Slot2 = 10 means 80
                    // bytes and two items, built from values 0 to 4 and 5 to 9.
                    uint valuesCount = exportResult.Slot2;
                    uint valuesSize = valuesCount * (uint)Marshal.SizeOf(typeof(double));
                    double[] itemsRectanglesArray = new double[valuesCount];

                    try
                    {
                        resultPointer = Marshal.AllocHGlobal((int)valuesSize);
                        lanriVia.Communicate(lanriVia.StdoutRead, resultPointer, valuesSize, lanriViaLib.TimeoutMs());
                        Marshal.Copy(resultPointer, itemsRectanglesArray, (0), (int)valuesCount);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            lanriVia.Kill();
                        }
                        catch
                        {
                        }
                        throw new DradaVexPdfException(string.Format(("Cannot get search text result - {0}"), e.Message));
                    }
                    finally
                    {
                        if (resultPointer != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(resultPointer);
                            resultPointer = IntPtr.Zero;
                        }
                    }

                    List<PdfTextSearchItem> foundItems = new List<PdfTextSearchItem>();
                    // valuesCount / 5 is integer division, so any values past the last full group
                    // of five are not turned into items.
                    for (int i = 0; i < valuesCount / 5; i++)
                    {
                        foundItems.Add(new PdfTextSearchItem(itemsRectanglesArray[i * 5], itemsRectanglesArray[i * 5 + 1], itemsRectanglesArray[i * 5 + 2], itemsRectanglesArray[i * 5 + 3], itemsRectanglesArray[i * 5 + 4]));
                    }

                    pdfTextSearchItems = new PdfTextSearchItem[foundItems.Count];
                    foundItems.CopyTo(pdfTextSearchItems);
                }

                // The information strings follow the text or the search values in the order title,
                // subject, keywords, author, creator, producer, creation date, last modification
                // date. Each is read only when its Slot length is non-zero, and a zero length
                // leaves the m_pdfInfo field as it was.
                try
                {
                    // allocate the title string
                    if (exportResult.Slot4 > 0)
                    {
                        MemoryStream titleMemStream = new MemoryStream((int)exportResult.Slot4);
                        lanriVia.Communicate(lanriVia.StdoutRead, titleMemStream, exportResult.Slot4, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Title = Encoding.UTF8.GetString(titleMemStream.GetBuffer(), 0, (int)titleMemStream.Length);
                        titleMemStream.Close();
                        titleMemStream = null;
                    }

                    // allocate the subject string
                    if (exportResult.Slot5 > 0)
                    {
                        MemoryStream subjectMemStream = new MemoryStream((int)exportResult.Slot5);
                        lanriVia.Communicate(lanriVia.StdoutRead, subjectMemStream, exportResult.Slot5, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Subject = Encoding.UTF8.GetString(subjectMemStream.GetBuffer(), 0, (int)subjectMemStream.Length);
                        subjectMemStream.Close();
                        subjectMemStream = null;
                    }

                    // allocate the keywords string
                    if (exportResult.Slot6 > 0)
                    {
                        MemoryStream keywordsMemStream = new MemoryStream((int)exportResult.Slot6);
                        lanriVia.Communicate(lanriVia.StdoutRead, keywordsMemStream, exportResult.Slot6, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Keywords = Encoding.UTF8.GetString(keywordsMemStream.GetBuffer(), 0, (int)keywordsMemStream.Length);
                        keywordsMemStream.Close();
                        keywordsMemStream = null;
                    }

                    // allocate the author string
                    if (exportResult.Slot7 > 0)
                    {
                        MemoryStream authorMemStream = new MemoryStream((int)exportResult.Slot7);
                        lanriVia.Communicate(lanriVia.StdoutRead, authorMemStream, exportResult.Slot7, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Author = Encoding.UTF8.GetString(authorMemStream.GetBuffer(), 0, (int)authorMemStream.Length);
                        authorMemStream.Close();
                        authorMemStream = null;
                    }

                    // allocate the creator string
                    if (exportResult.Slot8 > 0)
                    {
                        MemoryStream creatorMemStream = new MemoryStream((int)exportResult.Slot8);
                        lanriVia.Communicate(lanriVia.StdoutRead, creatorMemStream, exportResult.Slot8, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Creator = Encoding.UTF8.GetString(creatorMemStream.GetBuffer(), 0, (int)creatorMemStream.Length);
                        creatorMemStream.Close();
                        creatorMemStream = null;
                    }

                    // allocate the producer string
                    if (exportResult.Slot9 > 0)
                    {
                        MemoryStream producerMemStream = new MemoryStream((int)exportResult.Slot9);
                        lanriVia.Communicate(lanriVia.StdoutRead, producerMemStream, exportResult.Slot9, lanriViaLib.TimeoutMs());
                        m_pdfInfo.Producer = Encoding.UTF8.GetString(producerMemStream.GetBuffer(), 0, (int)producerMemStream.Length);
                        producerMemStream.Close();
                        producerMemStream = null;
                    }

                    // allocate the creation date string
                    if (exportResult.Slot10 > 0)
                    {
                        MemoryStream creationDateMemStream = new MemoryStream((int)exportResult.Slot10);
                        lanriVia.Communicate(lanriVia.StdoutRead, creationDateMemStream, exportResult.Slot10, lanriViaLib.TimeoutMs());
                        m_pdfInfo.CreationDate = Encoding.UTF8.GetString(creationDateMemStream.GetBuffer(), 0, (int)creationDateMemStream.Length);
                        creationDateMemStream.Close();
                        creationDateMemStream = null;
                    }

                    // allocate the last modification date string
                    if (exportResult.Slot11 > 0)
                    {
                        MemoryStream lastModificationDateMemStream = new MemoryStream((int)exportResult.Slot11);
                        lanriVia.Communicate(lanriVia.StdoutRead, lastModificationDateMemStream, exportResult.Slot11, lanriViaLib.TimeoutMs());
                        m_pdfInfo.LastModificationDate = Encoding.UTF8.GetString(lastModificationDateMemStream.GetBuffer(), 0, (int)lastModificationDateMemStream.Length);
                        lastModificationDateMemStream.Close();
                        lastModificationDateMemStream = null;
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Kill();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(("Cannot get PDF info - {0}"), e.Message));
                }
            }
            finally
            {
                // The helper is killed whether the exchange succeeded or failed. Errors from Kill
                // are ignored so that they cannot replace an exception already on its way out.
                try
                {
                    lanriVia.Kill();
                }
                catch
                {
                }
            }

            // This is reached only after a successful exchange, because every failure above throws
            // first. AddHeader receives extractedText even when actionType was Second.
            if (evaluation)
            {
                extractedText = AddHeader(extractedText);
            }
        }
    }
}
