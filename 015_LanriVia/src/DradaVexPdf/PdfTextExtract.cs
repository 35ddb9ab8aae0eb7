namespace DradaVexPdf
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Drawing.Imaging;

    using LanriVia;

    /// <summary>
    /// This class is used for extracting text from PDF files, searching text and retrieving bounding
    /// rectangles in PDF files or getting the PDF document information
    /// </summary>
    public class PdfTextExtract
    {
        #region Fields
        private string userPassword;
        private string ownerPassword;
        private bool pageBreaksEnabled;
        private PdfTextExtractMode textExtractMode;
        private string serialNumber;
        private string rdaFilePath;
        private PageOptions userImpersonation = new PageOptions();
        private PdfInfo pdfInfo = new PdfInfo();
        private int maxRunTime = (((60 * 120)));
        #endregion
        #region Constructor

        /// <summary>
        /// Creates a PDF text extraction object
        /// </summary>
        public PdfTextExtract()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the maximum run time of the text extraction
        /// </summary>
        public int MaxRunTime
        {
            get { return maxRunTime; }
            set { maxRunTime = value; }
        }

        /// <summary>
        /// Gets or sets the text extraction resulting text mode
        /// </summary>
        public PdfTextExtractMode TextExtractMode
        {
            get { return textExtractMode; }
            set { textExtractMode = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating if the page break character is inserted in the result string
        /// between the text of pages
        /// </summary>
        public bool PageBreaksEnabled
        {
            get { return pageBreaksEnabled; }
            set { pageBreaksEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the user password value for accessing PDF documents that are password protected for user access
        /// </summary>
        public string UserPassword
        {
            get { return userPassword; }
            set { userPassword = value; }
        }

        /// <summary>
        /// Gets or sets the owner password value for accessing PDF documents that are password protected
        /// for owner access - this can be used to change document's permissions
        /// </summary>
        public string OwnerPassword
        {
            get { return ownerPassword; }
            set { ownerPassword = value; }
        }

        /// <summary>
        /// Gets or sets the serial number of the DradaVexPdf library purchased by the developer
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        internal PageOptions UserImpersonation
        {
            get { return userImpersonation; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sets the file path for the RDA file used by the text extraction engine
        /// </summary>
        /// <param name="filePath">The file path for the RDA file used by the text extraction engine</param>
        public void SetRdaFilePath(string filePath)
        {
            rdaFilePath = (filePath);
        }

        /// <summary>
        /// Gets the Pdf info that contains the total page count and document properties values
        /// </summary>
        public PdfInfo PdfInfo
        {
            get { return pdfInfo; }
        }

        /// <summary>
        /// Extracts text from a PDF file
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(string pdfFile)
        {
            return ExtractText((pdfFile), (1), (0));
        }

        /// <summary>
        /// Extracts text from a PDF file starting with a specified page number
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(string pdfFile, int firstPdfPageNumber)
        {
            return ExtractText((pdfFile), (firstPdfPageNumber), (0));
        }

        /// <summary>
        /// Extracts text from a PDF file starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfFile != ((null)))
            {
                Stream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    return ExtractText(pdfStream, firstPdfPageNumber, lastPdfPageNumber);
                }
                finally
                {
                    pdfStream.Close();
                }
            }
            else
            {
                throw new DradaVexPdfException(("Error extracting text from PDF - the input pdfFile is null"));
            }
        }

        /// <summary>
        /// Extracts text from a PDF in a stream
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(Stream pdfStream)
        {
            return ExtractText((pdfStream), (1), (0));
        }

        /// <summary>
        /// Extracts text from a PDF in a stream starting with a specified page number
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(Stream pdfStream, int firstPdfPageNumber)
        {
            return ExtractText((pdfStream), (firstPdfPageNumber), (0));
        }

        /// <summary>
        /// Extracts text from a PDF in a stream starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            if (pdfStream == ((null)))
                throw new DradaVexPdfException(("Error extracting text from PDF - the input pdfStream is null"));
            
            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);
            return ExtractText(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber);
        }

        /// <summary>
        /// Extracts text from a PDF in a buffer
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(byte[] pdfBuffer)
        {
            return ExtractText((pdfBuffer), (1), (0));
        }

        /// <summary>
        /// Extracts text from a PDF in a buffer starting with a specified page number
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(byte[] pdfBuffer, int firstPdfPageNumber)
        {
            return ExtractText((pdfBuffer), (firstPdfPageNumber), (0));
        }

        /// <summary>
        /// Extracts text from a PDF in a buffer starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <returns>The text resulted</returns>
        public string ExtractText(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
        {
            uint pageCount = 0;
            string extractedText = null;
            PdfTextSearchItem[] pdfTextSearchItems = null;

            ExtractText(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, BlockKind.Alpha, null, false, false, ref extractedText, ref pdfTextSearchItems, ref pageCount);

            return extractedText;
        }

        /// <summary>
        /// Gets the total page count in a PDF file
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <returns>The page count</returns>
        public int PdfPageCount(string pdfFile)
        {
            if (pdfFile != ((null)))
            {
                Stream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    return PdfPageCount(pdfStream);

                }
                finally
                {
                    pdfStream.Close();
                }
            }
            else
            {
                throw new DradaVexPdfException(("Error getting PDF page count - the input pdfFile is null"));
            }
        }

        /// <summary>
        /// Gets the total page count in a PDF in a stream
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <returns>The page count</returns>
        public int PdfPageCount(Stream pdfStream)
        {
            if (pdfStream == ((null)))
                throw new DradaVexPdfException(("Error getting PDF page count - the input pdfStream is null"));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);
            return PdfPageCount(pdfBuffer);

        }

        /// <summary>
        /// Gets the total page count in a PDF in a buffer
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <returns>The page count</returns>
        public int PdfPageCount(byte[] pdfBuffer)
        {
            uint pageCount = 0;
            string extractedText = null;
            PdfTextSearchItem[] pdfTextSearchItems = null;

            ExtractText(pdfBuffer, 1, 0, BlockKind.Gamma, null, false, false, ref extractedText, ref pdfTextSearchItems, ref pageCount);

            return ((int)pageCount);
        }

        /// <summary>
        /// Searches text in a PDF file
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <param name="text">The text string to search</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(string pdfFile, string text, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfFile, text, (1), (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF file starting with a specified page number
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(string pdfFile, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfFile, text, firstPdfPageNumber, (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF file starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfFile">The file name of the PDF file</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(string pdfFile, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            if (pdfFile != ((null)))
            {
                Stream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                try
                {
                    return SearchText(pdfStream, text, firstPdfPageNumber, lastPdfPageNumber, matchCase, matchWholeWord);
                }
                finally
                {
                    pdfStream.Close();
                }
            }
            else
            {
                throw new DradaVexPdfException(("Error searching text in PDF - the input pdfFile is null"));
            }
        }

        /// <summary>
        /// Searches text in a PDF in a stream
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfStream, text, (1), (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF in a stream starting with a specified page number
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfStream, text, firstPdfPageNumber, (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF in a stream starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfStream">The stream containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            if (pdfStream == ((null)))
                throw new DradaVexPdfException(("Error searching text in PDF - the input pdfStream is null"));

            byte[] pdfBuffer = PdfUtilities.ReadWholeStream(pdfStream);
            return SearchText(pdfBuffer, text, firstPdfPageNumber, lastPdfPageNumber, matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF in a buffer
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfBuffer, text, (1), (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF in a buffer starting with a specified page number
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            return SearchText(pdfBuffer, text, firstPdfPageNumber, (0), matchCase, matchWholeWord);
        }

        /// <summary>
        /// Searches text in a PDF in a buffer starting with a specified page number and ending with another
        /// specified page number
        /// </summary>
        /// <param name="pdfBuffer">The buffer containing the PDF</param>
        /// <param name="text">The text string to search</param>
        /// <param name="firstPdfPageNumber">Number of the fist PDF page</param>
        /// <param name="lastPdfPageNumber">Number of the last PDF page</param>
        /// <param name="matchCase">Set to true to use a case sensitive search</param>
        /// <param name="matchWholeWord">Set to true to match whole words</param>
        /// <returns>An array of items each representing a found text string with it's bounding rectangle, page number
        /// and other useful information</returns>
        public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
        {
            uint pageCount = 0;
            string extractedText = null;
            PdfTextSearchItem[] pdfTextSearchItems = null;

            ExtractText(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, BlockKind.Beta, text, matchCase, matchWholeWord, ref extractedText, ref pdfTextSearchItems, ref pageCount);

            return pdfTextSearchItems;
        }

        #endregion
        #region Private methods
        void ExtractText(byte[] pdfBuffer,
            int firstPdfPageNumber,
            int lastPdfPageNumber,
            BlockKind actionType,
            string searchText,
            bool matchCase,
            bool matchWholeWord,
            ref string extractedText,
            ref PdfTextSearchItem[] pdfTextSearchItems,
            ref uint pageCount)
        {
            bool evaluation = false;
            PageSource lanriViaLib = null;
            ProcessLauncher lanriVia = null;
            IntPtr resultPointer = IntPtr.Zero;
            NativeCounts exportStatus = new NativeCounts();
            uint exportStatusSize = 0;
            DataBlock exportResult = new DataBlock();
            uint exportResultSize = 0;

            if (pdfBuffer == ((null)))
            {
                throw new DradaVexPdfException(("The input buffer is null"));
            }

            evaluation = ElementFactory.Create(SerialNumber).IsEvaluation();

            if (actionType == BlockKind.Alpha)
                extractedText = string.Empty;
            else if (actionType == BlockKind.Beta)
                pdfTextSearchItems = new PdfTextSearchItem[0];

            lanriViaLib = new PageSource(("RdtRdaServer.dll"), rdaFilePath, (UserImpersonation));
            lanriVia = new ProcessLauncher(lanriViaLib);

            try
            {
                lanriVia.Launch();
                if (lanriVia.HasFailed())
                {
                    throw new DradaVexPdfException(lanriVia.ErrorMessage());
                }

                // send the run time limit
                try
                {
                    NativePageCountInfo2 runOptions = new NativePageCountInfo2();
                    int runOptionsSize = Marshal.SizeOf(runOptions);
                    runOptions.Flags = 0;
                    runOptions.MaxRunTime = (uint)maxRunTime;
                    resultPointer = Marshal.AllocHGlobal(runOptionsSize);
                    Marshal.StructureToPtr(runOptions, resultPointer, false);
                    lanriVia.Write(lanriVia.StdInputWrite, resultPointer, (uint)runOptionsSize, lanriViaLib.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Shutdown();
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
                    StateBlock extractParams = new StateBlock();
                    int extractParamsSize = Marshal.SizeOf(extractParams);
                    extractParams.Word0 = (uint)actionType;
                    extractParams.Word7 = (uint)firstPdfPageNumber;
                    extractParams.Word8 = (uint)lastPdfPageNumber;
                    extractParams.Tag = (byte)(pageBreaksEnabled ? 1 : 0);
                    extractParams.Word9 = (uint)textExtractMode;
                    extractParams.Word2 = (uint)pdfBuffer.Length;
                    uint offset = 0;

                    byte[] ownerPasswordUtf8 = Encoding.UTF8.GetBytes(ownerPassword == null ? string.Empty : ownerPassword);
                    byte[] ownerPasswordBytes = new byte[ownerPasswordUtf8.Length + 1];
                    Array.Copy(ownerPasswordUtf8, ownerPasswordBytes, ownerPasswordUtf8.Length);
                    ownerPasswordBytes[ownerPasswordBytes.Length - 1] = 0;
                    extractParams.Word3 = offset;
                    extractParams.Word4 = (uint)ownerPasswordBytes.Length;
                    offset += extractParams.Word4;

                    byte[] userPasswordUtf8 = Encoding.UTF8.GetBytes(userPassword == null ? string.Empty : userPassword);
                    byte[] userPasswordBytes = new byte[userPasswordUtf8.Length + 1];
                    Array.Copy(userPasswordUtf8, userPasswordBytes, userPasswordUtf8.Length);
                    userPasswordBytes[userPasswordBytes.Length - 1] = 0;
                    extractParams.Word5 = offset;
                    extractParams.Word6 = (uint)userPasswordBytes.Length;
                    offset += extractParams.Word6;

                    extractParams.Word10 = offset;
                    extractParams.Word11 = 0;
                    extractParams.Flag = (byte)(matchCase ? 1 : 0);
                    extractParams.Mode = (byte)(matchWholeWord ? 1 : 0);

                    byte[] searchTextBytes = null;
                    if (searchText != null)
                    {
                        searchTextBytes = Encoding.UTF32.GetBytes(searchText);
                        extractParams.Word11 = (uint)searchTextBytes.Length;
                        offset += extractParams.Word11;
                    }

                    extractParams.Word1 = offset;
                    uint paramsSize = offset + (uint)extractParamsSize;
                    resultPointer = Marshal.AllocHGlobal((int)paramsSize);
                    Marshal.StructureToPtr(extractParams, resultPointer, false);

                    IntPtr dataPointer = new IntPtr(resultPointer.ToInt64() + extractParamsSize);
                    Marshal.Copy(ownerPasswordBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Word3), (int)extractParams.Word4);
                    Marshal.Copy(userPasswordBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Word5), (int)extractParams.Word6);
                    if (searchText != null)
                    {
                        Marshal.Copy(searchTextBytes, 0, new IntPtr(dataPointer.ToInt64() + extractParams.Word10), (int)extractParams.Word11);
                    }

                    lanriVia.Write(lanriVia.StdInputWrite, resultPointer, paramsSize, lanriViaLib.TimeoutMs());
                    lanriVia.Write(lanriVia.StdInputWrite, pdfBuffer, (uint)pdfBuffer.Length, lanriViaLib.TimeoutMs());
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Shutdown();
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
                exportStatus = new NativeCounts();
                exportStatusSize = (uint)Marshal.SizeOf(exportStatus);
                try
                {
                    resultPointer = Marshal.AllocHGlobal((int)exportStatusSize);
                    lanriVia.Read(lanriVia.StdOutputRead, resultPointer, exportStatusSize, lanriViaLib.TimeoutMs());
                    exportStatus = (NativeCounts)Marshal.PtrToStructure(resultPointer, typeof(NativeCounts));
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Shutdown();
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
                        lanriVia.Shutdown();
                    }
                    catch
                    {
                    }
                    string errorMessage = ProcessLauncher.ErrorMessages[exportStatus.ErrorCode] as string;
                    throw new DradaVexPdfException(string.Format(string.Format(("Error extracting text from PDF - {0}"), errorMessage != null ? errorMessage : ("Unknown error")), new object[0]));
                }

                // read the extraction result
                exportResult = new DataBlock();
                exportResultSize = (uint)Marshal.SizeOf(exportResult);
                try
                {
                    resultPointer = Marshal.AllocHGlobal((int)exportResultSize);
                    lanriVia.Read(lanriVia.StdOutputRead, resultPointer, exportResultSize, lanriViaLib.TimeoutMs());
                    exportResult = (DataBlock)Marshal.PtrToStructure(resultPointer, typeof(DataBlock));
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Shutdown();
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

                pageCount = exportResult.Word2;
                pdfInfo.PdfPageCount = (int)pageCount;

                if (actionType == BlockKind.Alpha)
                {
                    uint extractedTextSize = exportResult.Word0;
                    if (extractedTextSize > int.MaxValue)
                    {
                        throw new Exception(("Conversion result is too big"));
                    }

                    try
                    {
                        MemoryStream extractedTextMemStream = new MemoryStream((int)extractedTextSize);
                        lanriVia.Read(lanriVia.StdOutputRead, extractedTextMemStream, extractedTextSize, lanriViaLib.TimeoutMs());
                        extractedText = Encoding.UTF8.GetString(extractedTextMemStream.GetBuffer(), 0, (int)extractedTextMemStream.Length);
                        extractedTextMemStream.Close();
                        extractedTextMemStream = null;
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            lanriVia.Shutdown();
                        }
                        catch
                        {
                        }
                        throw new DradaVexPdfException(string.Format(("Cannot get extracted text - {0}"), e.Message));
                    }
                }
                else if (actionType == BlockKind.Beta)
                {
                    uint valuesCount = exportResult.Word1;
                    uint valuesSize = valuesCount * (uint)Marshal.SizeOf(typeof(double));
                    double[] itemsRectanglesArray = new double[valuesCount];

                    try
                    {
                        resultPointer = Marshal.AllocHGlobal((int)valuesSize);
                        lanriVia.Read(lanriVia.StdOutputRead, resultPointer, valuesSize, lanriViaLib.TimeoutMs());
                        Marshal.Copy(resultPointer, itemsRectanglesArray, (0), (int)valuesCount);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            lanriVia.Shutdown();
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
                    for (int i = 0; i < valuesCount / 5; i++)
                    {
                        foundItems.Add(new PdfTextSearchItem(itemsRectanglesArray[i * 5], itemsRectanglesArray[i * 5 + 1], itemsRectanglesArray[i * 5 + 2], itemsRectanglesArray[i * 5 + 3], itemsRectanglesArray[i * 5 + 4]));
                    }

                    pdfTextSearchItems = new PdfTextSearchItem[foundItems.Count];
                    foundItems.CopyTo(pdfTextSearchItems);
                }

                try
                {
                    // allocate the title string
                    if (exportResult.Word3 > 0)
                    {
                        MemoryStream titleMemStream = new MemoryStream((int)exportResult.Word3);
                        lanriVia.Read(lanriVia.StdOutputRead, titleMemStream, exportResult.Word3, lanriViaLib.TimeoutMs());
                        pdfInfo.Title = Encoding.UTF8.GetString(titleMemStream.GetBuffer(), 0, (int)titleMemStream.Length);
                        titleMemStream.Close();
                        titleMemStream = null;
                    }

                    // allocate the subject string
                    if (exportResult.Word4 > 0)
                    {
                        MemoryStream subjectMemStream = new MemoryStream((int)exportResult.Word4);
                        lanriVia.Read(lanriVia.StdOutputRead, subjectMemStream, exportResult.Word4, lanriViaLib.TimeoutMs());
                        pdfInfo.Subject = Encoding.UTF8.GetString(subjectMemStream.GetBuffer(), 0, (int)subjectMemStream.Length);
                        subjectMemStream.Close();
                        subjectMemStream = null;
                    }

                    // allocate the keywords string
                    if (exportResult.Word5 > 0)
                    {
                        MemoryStream keywordsMemStream = new MemoryStream((int)exportResult.Word5);
                        lanriVia.Read(lanriVia.StdOutputRead, keywordsMemStream, exportResult.Word5, lanriViaLib.TimeoutMs());
                        pdfInfo.Keywords = Encoding.UTF8.GetString(keywordsMemStream.GetBuffer(), 0, (int)keywordsMemStream.Length);
                        keywordsMemStream.Close();
                        keywordsMemStream = null;
                    }

                    // allocate the author string
                    if (exportResult.Word6 > 0)
                    {
                        MemoryStream authorMemStream = new MemoryStream((int)exportResult.Word6);
                        lanriVia.Read(lanriVia.StdOutputRead, authorMemStream, exportResult.Word6, lanriViaLib.TimeoutMs());
                        pdfInfo.Author = Encoding.UTF8.GetString(authorMemStream.GetBuffer(), 0, (int)authorMemStream.Length);
                        authorMemStream.Close();
                        authorMemStream = null;
                    }

                    // allocate the creator string
                    if (exportResult.Word7 > 0)
                    {
                        MemoryStream creatorMemStream = new MemoryStream((int)exportResult.Word7);
                        lanriVia.Read(lanriVia.StdOutputRead, creatorMemStream, exportResult.Word7, lanriViaLib.TimeoutMs());
                        pdfInfo.Creator = Encoding.UTF8.GetString(creatorMemStream.GetBuffer(), 0, (int)creatorMemStream.Length);
                        creatorMemStream.Close();
                        creatorMemStream = null;
                    }

                    // allocate the producer string
                    if (exportResult.Word8 > 0)
                    {
                        MemoryStream producerMemStream = new MemoryStream((int)exportResult.Word8);
                        lanriVia.Read(lanriVia.StdOutputRead, producerMemStream, exportResult.Word8, lanriViaLib.TimeoutMs());
                        pdfInfo.Producer = Encoding.UTF8.GetString(producerMemStream.GetBuffer(), 0, (int)producerMemStream.Length);
                        producerMemStream.Close();
                        producerMemStream = null;
                    }

                    // allocate the creation date string
                    if (exportResult.Word9 > 0)
                    {
                        MemoryStream creationDateMemStream = new MemoryStream((int)exportResult.Word9);
                        lanriVia.Read(lanriVia.StdOutputRead, creationDateMemStream, exportResult.Word9, lanriViaLib.TimeoutMs());
                        pdfInfo.CreationDate = Encoding.UTF8.GetString(creationDateMemStream.GetBuffer(), 0, (int)creationDateMemStream.Length);
                        creationDateMemStream.Close();
                        creationDateMemStream = null;
                    }

                    // allocate the last modification date string
                    if (exportResult.Word10 > 0)
                    {
                        MemoryStream lastModificationDateMemStream = new MemoryStream((int)exportResult.Word10);
                        lanriVia.Read(lanriVia.StdOutputRead, lastModificationDateMemStream, exportResult.Word10, lanriViaLib.TimeoutMs());
                        pdfInfo.LastModificationDate = Encoding.UTF8.GetString(lastModificationDateMemStream.GetBuffer(), 0, (int)lastModificationDateMemStream.Length);
                        lastModificationDateMemStream.Close();
                        lastModificationDateMemStream = null;
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        lanriVia.Shutdown();
                    }
                    catch
                    {
                    }
                    throw new DradaVexPdfException(string.Format(("Cannot get PDF info - {0}"), e.Message));
                }
            }
            finally
            {
                try
                {
                    lanriVia.Shutdown();
                }
                catch
                {
                }
            }

            if (evaluation)
            {
                extractedText = AddEvaluationBanner(extractedText);
            }
        }

        string AddEvaluationBanner(string text)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(("***********************************************************"));
            builder.AppendLine(("***********************************************************"));
            builder.AppendLine(("***********************************************************"));
            builder.Append(text);

            return builder.ToString();
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Gets or sets the page break character to insert between the pages text when PageBreaksEnabled is set to true
        /// </summary>
        public static char PageBreakChar = '\f';
        #endregion

    }
}
