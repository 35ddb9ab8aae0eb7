/*
 * Runs a separate renderer executable and exchanges binary data with it over two anonymous pipes,
 * one for the child's standard input and one for its standard output. Run starts the child through
 * LaunchHtmlToPdfService under one of three account choices and writes the serialized conversion
 * options to the child's input. It then reads from the child's output, in a fixed order: a header,
 * a chain of document records, a font table when RenderMode is zero, and a draw-record block when
 * IsTextCompressed is set. Each pipe read and write runs on a worker thread that is joined with
 * the host's timeout. A failing step sets error_ and errorMessage_, closes the pipe and kills the
 * child, and results stay in fields exposed through the properties at the end.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Out-of-process renderer client communicating through anonymous pipes
    /// </summary>
    internal class RendererProcess
    {
        /// <summary>
        /// Set by any failing step and reset at the start of Run; Run checks it after each stage
        /// and stops at the first failure, and IsFailed exposes it.
        /// </summary>
        private bool error_ = false;
        /// <summary>
        /// Receives the renderer's error code from the response header when the renderer reports a
        /// failure.
        /// </summary>
        private int outOfProcessInProgressMethodID_ = 0;
        /// <summary>
        /// Host object that supplies the renderer path, the conversion options and the timeout used
        /// by every pipe read and write.
        /// </summary>
        private ConversionHost repeatingCanvasInPdfPageEventParams_ = null;
        /// <summary>
        /// Child renderer process, looked up by id after launch; every exit path that kills or
        /// closes it also sets it back to null.
        /// </summary>
        private Process HtmlToPdfServiceProcess_ = null;
        /// <summary>
        /// Filled only in image mode, where each image document read replaces the previous one, so
        /// the last one is kept.
        /// </summary>
        private byte[] repeatingImage_ = null;
        /// <summary>
        /// Parsed draw-record data; ReadDrawRecords sets it, and it stays null if that stage never
        /// runs.
        /// </summary>
        private HtmlSection repeatingState_ = null;

        /// <summary>
        /// Static lock, so pipe creation and process launch are serialized across all instances and
        /// no two instances are between creating inheritable pipe ends and starting their child at
        /// the same time.
        /// </summary>
        static private object readWriteJobObject_ = new object();

        private string errorMessage_ = string.Empty;
        private string htmlToPdfServiceExeFullPath_ = string.Empty;
        /// <summary>
        /// Documents in the order they were accepted; Run's exception handler disposes the entries
        /// and sets them to null but leaves the count unchanged.
        /// </summary>
        private ArrayList repeatingDocs_ = new ArrayList();
        /// <summary>
        /// Font data keyed by font name; a second font with the same name replaces the first
        /// because the indexer setter is used.
        /// </summary>
        private Hashtable fontsUsedInRepeatingDocs_ = new Hashtable();

        /// <summary>
        /// The ChildOut pair is the child's output pipe: this process keeps the read end, and the
        /// write end is given to the child and closed here after launch. A handle of zero means it
        /// is not open.
        /// </summary>
        private IntPtr hChildOutReadHandle_ = IntPtr.Zero;
        private IntPtr hChildOutWriteHandle_ = IntPtr.Zero;
        /// <summary>
        /// The ChildIn pair is the child's input pipe: the read end is given to the child, and this
        /// process writes the options through the write end, then closes it.
        /// </summary>
        private IntPtr hChildInReadHandle_ = IntPtr.Zero;
        private IntPtr hChildInWriteHandle_ = IntPtr.Zero;
        /// <summary>
        /// Unmanaged scratch memory reused by every read step; each step allocates it, frees it in
        /// a finally block and sets it back to zero.
        /// </summary>
        private IntPtr interopMemoryBuffer_ = IntPtr.Zero;

        /// <summary>
        /// Message texts keyed by the error code in the response header or in a document record.
        /// </summary>
        static private Hashtable exceptionMessageByResponse_;
        /// <summary>
        /// Detail texts, consulted only when the header's error code is 8, keyed by the header's
        /// ErrorDetail value.
        /// </summary>
        static private Hashtable exceptionMessageByHTTPresponse_;

        /// <summary>
        /// Fills both lookup tables once per process; codes with no entry give null from the
        /// Hashtable, and the callers replace null with a fallback text.
        /// </summary>
        static RendererProcess()
        {
            exceptionMessageByResponse_ = new Hashtable();
            exceptionMessageByResponse_[0] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[1] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[2] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[3] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[4] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[5] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[14] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[6] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[7] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[8] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[9] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[10] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[11] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[12] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[13] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByResponse_[15] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);

            exceptionMessageByHTTPresponse_ = new Hashtable();
            exceptionMessageByHTTPresponse_[0] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[1] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[2] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[3] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[4] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[5] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[6] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[7] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[101] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[102] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[103] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[104] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[105] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[201] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[202] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[203] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[204] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[205] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[301] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[302] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[99] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[199] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[299] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
            exceptionMessageByHTTPresponse_[399] = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
        }

        /// <summary>
        /// Works out the renderer executable path once; Run later starts whatever file this path
        /// names.
        /// </summary>
        public RendererProcess(ConversionHost repeatingCanvasInPdfPageEventParams)
        {
            this.repeatingCanvasInPdfPageEventParams_ = repeatingCanvasInPdfPageEventParams;

            // a renderer path set by the host is used as it is
            if (repeatingCanvasInPdfPageEventParams_.RendererPath != null)
            {
                // Any non-null value is taken without checks, including an empty string.
                htmlToPdfServiceExeFullPath_ = repeatingCanvasInPdfPageEventParams_.RendererPath;
                return;
            }

            // look for the renderer in the same folder as the library file
            string executingAssemblyFolder = null;
            try
            {
                // The three decoded strings are the prefixes that are tested against and stripped
                // from the assembly's code base to turn it into a file system path.
                string prefixConst = RepeatingCanvasInPdfPageEventParams.DecodeString("", 12);
                string uncPrefixConst = RepeatingCanvasInPdfPageEventParams.DecodeString("", 12);
                string uncSchemeConst = RepeatingCanvasInPdfPageEventParams.DecodeString("", 12);
                // CodeBase is a URI-style location, so a matching prefix is cut off and forward
                // slashes are turned into backslashes to get a Windows path.
                string assemblyCodeBase = Assembly.GetExecutingAssembly().CodeBase;
                string executingAssemblyPath = null;
                if (assemblyCodeBase != null)
                {
                    if (assemblyCodeBase.StartsWith(prefixConst))
                    {
                        // A code base that is only the prefix gives no path here and falls through
                        // to Location below.
                        if (assemblyCodeBase.Length > prefixConst.Length)
                        {
                            executingAssemblyPath = assemblyCodeBase.Substring(prefixConst.Length).Replace('/', '\\');
                        }
                    }
                    else if (assemblyCodeBase.StartsWith(uncPrefixConst) && assemblyCodeBase.Length > uncPrefixConst.Length)
                    {
                        // For the second prefix, the cut uses the length of uncSchemeConst, not
                        // the length of the prefix tested, and slashes again become backslashes.
                        executingAssemblyPath = assemblyCodeBase.Substring(uncSchemeConst.Length).Replace('/', '\\');
                    }
                }
                if (executingAssemblyPath == null)
                {
                    // Fallback when CodeBase is null, matches neither prefix, or has nothing after
                    // the prefix.
                    executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
                }
                if (executingAssemblyPath != null && executingAssemblyPath.Length > 0)
                {
                    // Path.GetDirectoryName gives null for a root path, and both null and empty
                    // results are rejected below.
                    executingAssemblyFolder = Path.GetDirectoryName(executingAssemblyPath);
                }
                if (executingAssemblyFolder == null)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                if (executingAssemblyFolder == string.Empty)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            catch (Exception e)
            {
                // Any failure in the lookup, including the two throws above, is rethrown with the
                // inner message, so the constructor either sets a path or throws.
                throw new Exception(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), e.Message));
            }

            // The executable name is joined to the assembly folder, so the renderer must sit
            // beside the library unless the host sets RendererPath.
            htmlToPdfServiceExeFullPath_ = Path.Combine(executingAssemblyFolder, RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
        }

        /// <summary>
        /// Releases the interop buffer, the pipe handles and the renderer process
        /// </summary>
        public void Shutdown()
        {
            // free allocated memory
            Marshal.FreeHGlobal(interopMemoryBuffer_);
            interopMemoryBuffer_ = IntPtr.Zero;

            // close remaining handles
            if (hChildInReadHandle_ != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hChildInReadHandle_);
            }
            if (hChildInWriteHandle_ != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hChildInWriteHandle_);
            }
            if (hChildOutReadHandle_ != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hChildOutReadHandle_);
            }
            if (hChildOutWriteHandle_ != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hChildOutWriteHandle_);
            }
            if (HtmlToPdfServiceProcess_ != null)
            {
                try
                {
                    // Kill throws if the process has already exited; that is ignored, and Close
                    // still releases the Process object.
                    HtmlToPdfServiceProcess_.Kill();
                }
                catch
                {
                    // process may have exited already
                }
                try
                {
                    HtmlToPdfServiceProcess_.Close();
                }
                catch
                {
                }
                HtmlToPdfServiceProcess_ = null;
            }
        }

        /// <summary>
        /// Launches the renderer, sends the conversion options and reads the results
        /// </summary>
        public void Run()
        {
            // initialize for error handling
            error_ = false;

            try
            {
                int processId = 0;
                // The launcher reports failure only through error_, so the flag is checked right
                // after the call.
                LaunchHtmlToPdfService(ref processId);
                if (error_)
                {
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    return;
                }

                HtmlToPdfServiceProcess_ = null;
                try
                {
                    // GetProcessById throws if the child has already exited; that leaves the field
                    // null, which is then treated as a failed start.
                    HtmlToPdfServiceProcess_ = Process.GetProcessById(processId);
                }
                catch
                {
                    // process may have exited already
                }
                if (HtmlToPdfServiceProcess_ == null)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    return;
                }

                // send the conversion options
                ConversionOptions options = repeatingCanvasInPdfPageEventParams_.Options;
                int optionsSize = 0;
                // SerializeOptions returns an unmanaged block and its byte count; a zero pointer
                // means serialization failed.
                interopMemoryBuffer_ = options.SerializeOptions(out optionsSize);
                if (interopMemoryBuffer_ == IntPtr.Zero)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }

                try
                {
                    try
                    {
                        // Blocks until all option bytes are in the pipe or the timeout ends,
                        // because WriteData joins its worker thread.
                        WriteData(hChildInWriteHandle_, interopMemoryBuffer_, (uint)optionsSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                    }
                    catch (Exception e)
                    {
                        errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), e.Message));
                        error_ = true;
                        NativeMethods.CloseHandle(hChildOutReadHandle_);
                        hChildOutReadHandle_ = IntPtr.Zero;
                        if (HtmlToPdfServiceProcess_ != null)
                        {
                            try
                            {
                                HtmlToPdfServiceProcess_.Kill();
                            }
                            catch
                            {
                            }
                            try
                            {
                                HtmlToPdfServiceProcess_.Close();
                            }
                            catch
                            {
                            }
                            HtmlToPdfServiceProcess_ = null;
                        }
                        return;
                    }
                }
                finally
                {
                    // Runs on success and on failure, so the options block is always freed and the
                    // input write end is always closed; once closed, the child reading its input
                    // reaches end-of-file after the options.
                    Marshal.FreeHGlobal(interopMemoryBuffer_);
                    interopMemoryBuffer_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                }

                // read the response header
                TextBlockRecord header = new TextBlockRecord();
                // The header is read as exactly the marshalled size of TextBlockRecord, then
                // parsed from the scratch buffer.
                uint headerSize = (uint)Marshal.SizeOf(header);
                interopMemoryBuffer_ = IntPtr.Zero;
                try
                {
                    try
                    {
                        interopMemoryBuffer_ = Marshal.AllocHGlobal((int)headerSize);
                        ReadData(hChildOutReadHandle_, interopMemoryBuffer_, headerSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                        header = ConversionOptions.ReadTextBlockRecord(interopMemoryBuffer_);

                        // With auto page break on, a header whose signature is not 0x12345678 is
                        // treated as misaligned: 37 minus headerSize more bytes are dropped, so 37
                        // bytes in all are consumed before a fresh header is read. For a 16-byte
                        // header, 21 bytes are dropped. With the option off, the signature is not
                        // checked.
                        if (header.Signature != 0x12345678 && repeatingCanvasInPdfPageEventParams_.Options.IsAutoPageBreakEnabled)
                        {
                            MemoryStream skippedStm = new MemoryStream();
                            ReadData(hChildOutReadHandle_, skippedStm, 37u - headerSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                            skippedStm.Close();
                            ReadData(hChildOutReadHandle_, interopMemoryBuffer_, headerSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                            header = ConversionOptions.ReadTextBlockRecord(interopMemoryBuffer_);
                            // A second mismatch throws an empty exception, which the catch below
                            // turns into a failed conversion.
                            if (header.Signature != 0x12345678)
                                throw new Exception();
                        }
                    }
                    catch (Exception e)
                    {
                        errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), e.Message);
                        error_ = true;
                        NativeMethods.CloseHandle(hChildOutReadHandle_);
                        hChildOutReadHandle_ = IntPtr.Zero;
                        if (HtmlToPdfServiceProcess_ != null)
                        {
                            try
                            {
                                HtmlToPdfServiceProcess_.Kill();
                            }
                            catch
                            {
                            }
                            try
                            {
                                HtmlToPdfServiceProcess_.Close();
                            }
                            catch
                            {
                            }
                            HtmlToPdfServiceProcess_ = null;
                        }
                        return;
                    }
                }
                finally
                {
                    // The catch returns early, but this finally still frees the header buffer on
                    // every path.
                    if (interopMemoryBuffer_ != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                        interopMemoryBuffer_ = IntPtr.Zero;
                    }
                }

                // the renderer reported an error
                if (header.ErrorCode > 0)
                {
                    // An unknown code gives null from the table, and the fallback text is used
                    // instead.
                    string errorText = exceptionMessageByResponse_[header.ErrorCode] as string;
                    // Code 8 is the only code that also uses ErrorDetail: with detail 102 both
                    // looked-up texts go into the message, while a detail of 0 or an unmapped
                    // value uses the fallback text as the second part.
                    if (header.ErrorCode == 8)
                    {
                        string detailText = null;
                        if (header.ErrorDetail != 0)
                        {
                            detailText = exceptionMessageByHTTPresponse_[header.ErrorDetail] as string;
                        }
                        errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), errorText,
                            detailText != null ? detailText : RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
                    }
                    else
                    {
                        errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13),
                            errorText != null ? errorText : RepeatingCanvasInPdfPageEventParams.DecodeString("", 13)));
                    }

                    outOfProcessInProgressMethodID_ = header.ErrorCode;
                    error_ = true;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }

                // The stages must run in the order the renderer writes them: documents, then fonts
                // only when RenderMode is zero, then draw records only when IsTextCompressed is
                // set. Each stage cleans up after itself before setting error_, so the returns
                // here need no more work.
                ReadDocuments(options);
                if (error_)
                    return;

                if (options.RenderMode == 0)
                {
                    ReadFonts();
                }
                if (error_)
                    return;

                if (options.IsTextCompressed)
                {
                    ReadDrawRecords();
                }
                if (error_)
                    return;

                // On success the read end is closed and only the Process object is released; the
                // child is not killed on this path.
                NativeMethods.CloseHandle(hChildOutReadHandle_);
                hChildOutReadHandle_ = IntPtr.Zero;
                try
                {
                    HtmlToPdfServiceProcess_.Close();
                }
                catch
                {
                }
                HtmlToPdfServiceProcess_ = null;
            }
            catch (Exception e)
            {
                errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), e.Message);
                error_ = true;

                // release the fonts and documents read so far
                foreach (string fontName in fontsUsedInRepeatingDocs_.Keys)
                {
                    if (fontsUsedInRepeatingDocs_[fontName] != null)
                    {
                        (fontsUsedInRepeatingDocs_[fontName] as FontFileData).Dispose();
                    }
                }
                // The font table is emptied, so FileEntries is empty after this kind of failure.
                fontsUsedInRepeatingDocs_.Clear();

                for (int i = 0; i < repeatingDocs_.Count; i++)
                {
                    if (repeatingDocs_[i] != null)
                    {
                        // Entries that are not EmbeddedFile are disposed as Image.
                        if (repeatingDocs_[i] is EmbeddedFile)
                        {
                            (repeatingDocs_[i] as EmbeddedFile).Dispose();
                        }
                        else
                        {
                            (repeatingDocs_[i] as Image).Dispose();
                        }
                        repeatingDocs_[i] = null;
                    }
                }

                try
                {
                    Shutdown();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Launches the renderer with redirected standard input and output
        /// </summary>
        /// <param name="processId">the id of the started process</param>
        private void LaunchHtmlToPdfService(ref int processId)
        {
            // Creation flag passed to all three launch variants so that the renderer starts
            // without a console window.
            const uint CreateNoWindow = 0x08000000;

            // Everything from pipe creation to closing the child's pipe ends runs under the static
            // lock.
            lock (readWriteJobObject_)
            {
                // the pipe handles given to the renderer are inheritable
                NativeMethods.StartupInfo sa = new NativeMethods.StartupInfo();
                // This structure is passed to CreatePipe as the pipe attributes; InheritHandle set
                // to 1 makes both ends of each pipe inheritable at first.
                sa.Length = (uint)Marshal.SizeOf(sa);
                sa.InheritHandle = 1;
                sa.SecurityDescriptor = IntPtr.Zero;

                // create a pipe for the renderer stdin
                if (NativeMethods.CreatePipe(out hChildInReadHandle_, out hChildInWriteHandle_, ref sa, 8 * 1024 * 1024) == 0)
                {
                    uint lastError = NativeMethods.GetLastError();
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), lastError);
                    error_ = true;
                    return;
                }

                // create a pipe for the renderer stdout
                if (NativeMethods.CreatePipe(out hChildOutReadHandle_, out hChildOutWriteHandle_, ref sa, 8 * 1024 * 1024) == 0)
                {
                    uint lastError = NativeMethods.GetLastError();
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), lastError);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInReadHandle_);
                    hChildInReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                    return;
                }

                // the ends used by this process are not inherited
                if (NativeMethods.SetHandleInformation(hChildInWriteHandle_, 1, 0) == 0 ||
                    NativeMethods.SetHandleInformation(hChildOutReadHandle_, 1, 0) == 0)
                {
                    uint lastError = NativeMethods.GetLastError();
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), lastError);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInReadHandle_);
                    hChildInReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutWriteHandle_);
                    hChildOutWriteHandle_ = IntPtr.Zero;
                    return;
                }

                // Startup data for the child: its standard output is the output pipe's write end
                // and its standard input is the input pipe's read end. Flag 256 tells process
                // creation to use these handles; standard error is not set.
                NativeMethods.SecurityAttributes si = new NativeMethods.SecurityAttributes();
                si.Size = (uint)Marshal.SizeOf(si);
                si.StdOutput = hChildOutWriteHandle_;
                si.StdInput = hChildInReadHandle_;
                si.Flags |= 256;

                NativeMethods.ProcessInfo pi = new NativeMethods.ProcessInfo();
                bool isOk = false;
                uint createError = 0;

                // Picks the account: a non-empty user name means explicit credentials, otherwise
                // ImpersonateCurrentUser means the caller's token is duplicated, otherwise the
                // child runs under this process's account.
                bool impersonateCurrentUser = repeatingCanvasInPdfPageEventParams_.Options.BrowserProfile.ImpersonateCurrentUser;
                string userName = repeatingCanvasInPdfPageEventParams_.Options.BrowserProfile.Username;
                string userDomain = repeatingCanvasInPdfPageEventParams_.Options.BrowserProfile.UserDomain;
                string password = repeatingCanvasInPdfPageEventParams_.Options.BrowserProfile.Password;
                bool autoLogon = repeatingCanvasInPdfPageEventParams_.Options.BrowserProfile.AutoLogon;

                if (userName != null && userName.Length > 0)
                {
                    if (autoLogon)
                    {
                        // With auto logon, CreateProcessWithLogonW logs on and starts the child in
                        // one call, with logon flag 1.
                        isOk = NativeMethods.CreateProcessWithLogonW(userName, userDomain, password, 1,
                            htmlToPdfServiceExeFullPath_, null, CreateNoWindow, IntPtr.Zero, null, ref si, out pi) != 0;
                        if (!isOk)
                        {
                            createError = NativeMethods.GetLastError();
                        }
                    }
                    else
                    {
                        IntPtr userToken = new IntPtr(0);
                        // Logon type 2 with provider 0 gives a user token; on failure all four
                        // pipe handles are closed and zeroed before returning.
                        if (NativeMethods.LogonUser(userName, userDomain, password, 2, 0, out userToken) == 0)
                        {
                            uint lastError = NativeMethods.GetLastError();
                            errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), lastError);
                            error_ = true;
                            NativeMethods.CloseHandle(hChildInReadHandle_);
                            hChildInReadHandle_ = IntPtr.Zero;
                            NativeMethods.CloseHandle(hChildInWriteHandle_);
                            hChildInWriteHandle_ = IntPtr.Zero;
                            NativeMethods.CloseHandle(hChildOutReadHandle_);
                            hChildOutReadHandle_ = IntPtr.Zero;
                            NativeMethods.CloseHandle(hChildOutWriteHandle_);
                            hChildOutWriteHandle_ = IntPtr.Zero;
                            return;
                        }

                        // The inherit-handles argument of 1 is what passes the pipe ends in si to
                        // the child; the user token is closed right after the attempt, whether it
                        // worked or not.
                        isOk = NativeMethods.CreateProcessAsUser(userToken, htmlToPdfServiceExeFullPath_, null,
                            IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref si, out pi) != 0;
                        if (!isOk)
                        {
                            createError = NativeMethods.GetLastError();
                        }
                        NativeMethods.CloseHandle(userToken);
                    }
                }
                else if (impersonateCurrentUser)
                {
                    IntPtr hToken = new IntPtr(0);
                    // Token of the current Windows identity; it is duplicated because
                    // CreateProcessAsUser needs a primary token, which token type 1 requests.
                    IntPtr accesstoken = WindowsIdentity.GetCurrent().Token;

                    // The pipe attribute structure is rebuilt and reused as the attributes of the
                    // duplicated token.
                    sa = new NativeMethods.StartupInfo();
                    sa.Length = (uint)Marshal.SizeOf(sa);
                    sa.InheritHandle = 1;
                    sa.SecurityDescriptor = IntPtr.Zero;
                    if (NativeMethods.DuplicateTokenEx(accesstoken, 0x10000000, ref sa, 2, 1, ref hToken) == 0)
                    {
                        uint lastError = NativeMethods.GetLastError();
                        errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), lastError);
                        error_ = true;
                        NativeMethods.CloseHandle(hChildInReadHandle_);
                        hChildInReadHandle_ = IntPtr.Zero;
                        NativeMethods.CloseHandle(hChildInWriteHandle_);
                        hChildInWriteHandle_ = IntPtr.Zero;
                        NativeMethods.CloseHandle(hChildOutReadHandle_);
                        hChildOutReadHandle_ = IntPtr.Zero;
                        NativeMethods.CloseHandle(hChildOutWriteHandle_);
                        hChildOutWriteHandle_ = IntPtr.Zero;
                        return;
                    }

                    // Same call as the explicit logon branch, with the duplicated token, which is
                    // closed after the attempt.
                    isOk = NativeMethods.CreateProcessAsUser(hToken, htmlToPdfServiceExeFullPath_, null,
                        IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref si, out pi) != 0;
                    if (!isOk)
                    {
                        createError = NativeMethods.GetLastError();
                    }
                    NativeMethods.CloseHandle(hToken);
                }
                else
                {
                    // The default case starts the child under the current account; inherit handles
                    // is 1 here too.
                    isOk = NativeMethods.CreateProcess(htmlToPdfServiceExeFullPath_, null,
                        IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref si, out pi) != 0;
                    if (!isOk)
                    {
                        createError = NativeMethods.GetLastError();
                    }
                }

                // One failure check covers all three branches; createError holds the last error
                // from whichever call failed, and it is formatted together with the executable
                // path.
                if (!isOk)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), createError, htmlToPdfServiceExeFullPath_);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInReadHandle_);
                    hChildInReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutWriteHandle_);
                    hChildOutWriteHandle_ = IntPtr.Zero;
                    return;
                }

                // Handed back to Run, which opens a Process object by this id.
                processId = (int)pi.ProcessId;

                // close the pipe ends used by the renderer
                if (NativeMethods.CloseHandle(hChildInReadHandle_) == 0)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutWriteHandle_);
                    hChildOutWriteHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(pi.ProcessHandle);
                    NativeMethods.CloseHandle(pi.ThreadHandle);
                    return;
                }
                hChildInReadHandle_ = IntPtr.Zero;

                if (NativeMethods.CloseHandle(hChildOutWriteHandle_) == 0)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                    error_ = true;
                    NativeMethods.CloseHandle(hChildInWriteHandle_);
                    hChildInWriteHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    NativeMethods.CloseHandle(pi.ProcessHandle);
                    NativeMethods.CloseHandle(pi.ThreadHandle);
                    return;
                }
                hChildOutWriteHandle_ = IntPtr.Zero;

                // The native process and thread handles are not kept; the child is tracked only
                // through the Process object Run obtains by id.
                NativeMethods.CloseHandle(pi.ProcessHandle);
                NativeMethods.CloseHandle(pi.ThreadHandle);
            }
        }

        /// <summary>
        /// Reads a fixed-size DrawRecord, then one data block of DataSize bytes. Each offset in the
        /// record points into that block, and each Read call parses count items from there into
        /// repeatingState_. For example, TextItemsOffset 0 with TextItemsCount 3 reads three text
        /// items from the start of the block.
        /// </summary>
        private void ReadDrawRecords()
        {
            DrawRecord record = new DrawRecord();
            uint recordSize = (uint)Marshal.SizeOf(typeof(DrawRecord));
            interopMemoryBuffer_ = IntPtr.Zero;
            try
            {
                interopMemoryBuffer_ = Marshal.AllocHGlobal((int)recordSize);
                ReadData(hChildOutReadHandle_, interopMemoryBuffer_, recordSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                record = ConversionOptions.ReadDrawRecord(interopMemoryBuffer_);
            }
            catch (Exception e)
            {
                errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), e.Message));
                error_ = true;
                NativeMethods.CloseHandle(hChildOutReadHandle_);
                hChildOutReadHandle_ = IntPtr.Zero;
                if (HtmlToPdfServiceProcess_ != null)
                {
                    try
                    {
                        HtmlToPdfServiceProcess_.Kill();
                    }
                    catch
                    {
                    }
                    try
                    {
                        HtmlToPdfServiceProcess_.Close();
                    }
                    catch
                    {
                    }
                    HtmlToPdfServiceProcess_ = null;
                }
                return;
            }
            finally
            {
                if (interopMemoryBuffer_ != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(interopMemoryBuffer_);
                    interopMemoryBuffer_ = IntPtr.Zero;
                }
            }

            // Created before the size check, so a record with DataSize zero or less leaves an
            // empty HtmlSection rather than null.
            repeatingState_ = new HtmlSection();
            if (record.DataSize <= 0)
                return;

            uint dataSize = (uint)record.DataSize;
            interopMemoryBuffer_ = IntPtr.Zero;
            try
            {
                // The whole block is read at once, so every offset is relative to this one buffer,
                // which is freed in the finally below after parsing.
                interopMemoryBuffer_ = Marshal.AllocHGlobal((int)dataSize);
                ReadData(hChildOutReadHandle_, interopMemoryBuffer_, dataSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                IntPtr data = interopMemoryBuffer_;

                ConversionOptions.ReadTextItems(new IntPtr(data.ToInt64() + record.TextItemsOffset), record.TextItemsCount, repeatingState_);
                ConversionOptions.ReadRectangleTextItems(new IntPtr(data.ToInt64() + record.RectanglesOffset), record.RectanglesCount,
                    new IntPtr(data.ToInt64() + record.RectangleTextsOffset), record.RectangleTextsCount, repeatingState_);
                ConversionOptions.ReadRectangleCommands(new IntPtr(data.ToInt64() + record.RectangleCommandsOffset), record.RectangleCommandsCount, repeatingState_);
                ConversionOptions.ReadColoredTextItems(new IntPtr(data.ToInt64() + record.ColoredTextsOffset), record.ColoredTextsCount, repeatingState_);
                ConversionOptions.ReadFontTextItems(new IntPtr(data.ToInt64() + record.FontTextsOffset), record.FontTextsCount, repeatingState_);
                ConversionOptions.ReadPathItems(new IntPtr(data.ToInt64() + record.PathsOffset), record.PathsCount, repeatingState_);
                ConversionOptions.ReadShapeItems(new IntPtr(data.ToInt64() + record.ShapesOffset), record.ShapesCount, repeatingState_);
                // The name-value section is parsed twice, from two offsets, with the last argument
                // false for the first section and true for the extra one.
                ConversionOptions.ReadNameValuePairs(new IntPtr(data.ToInt64() + record.NameValuesOffset), record.NameValuesCount, repeatingState_, false);
                ConversionOptions.ReadNameValuePairs(new IntPtr(data.ToInt64() + record.ExtraNameValuesOffset), record.ExtraNameValuesCount, repeatingState_, true);
                ConversionOptions.ReadSingleRectItems(new IntPtr(data.ToInt64() + record.SingleRectsOffset), record.SingleRectsCount, repeatingState_);
                // The five string-field sections are read in one call, each given as an offset and
                // a count.
                ConversionOptions.ReadStringFields(
                    new IntPtr(data.ToInt64() + record.StringFields1Offset), record.StringFields1Count,
                    new IntPtr(data.ToInt64() + record.StringFields2Offset), record.StringFields2Count,
                    new IntPtr(data.ToInt64() + record.StringFields3Offset), record.StringFields3Count,
                    new IntPtr(data.ToInt64() + record.StringFields4Offset), record.StringFields4Count,
                    new IntPtr(data.ToInt64() + record.StringFields5Offset), record.StringFields5Count,
                    repeatingState_);
            }
            catch (Exception e)
            {
                errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), e.Message));
                error_ = true;
                NativeMethods.CloseHandle(hChildOutReadHandle_);
                hChildOutReadHandle_ = IntPtr.Zero;
                if (HtmlToPdfServiceProcess_ != null)
                {
                    try
                    {
                        HtmlToPdfServiceProcess_.Kill();
                    }
                    catch
                    {
                    }
                    try
                    {
                        HtmlToPdfServiceProcess_.Close();
                    }
                    catch
                    {
                    }
                    HtmlToPdfServiceProcess_ = null;
                }
                return;
            }
            finally
            {
                if (interopMemoryBuffer_ != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(interopMemoryBuffer_);
                    interopMemoryBuffer_ = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Reads the font table: an int count, then for each font a fixed ImageRecord giving
        /// NameSize, DataSize and InfoSize, followed by that many bytes of UTF-8 name, font data
        /// and FontSource data. A count of zero or less reads nothing further.
        /// </summary>
        private void ReadFonts()
        {
            int fontsCount = 0;
            try
            {
                uint intSize = (uint)Marshal.SizeOf(typeof(int));
                interopMemoryBuffer_ = Marshal.AllocHGlobal((int)intSize);
                ReadData(hChildOutReadHandle_, interopMemoryBuffer_, intSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                fontsCount = Marshal.ReadInt32(interopMemoryBuffer_);
            }
            catch (Exception e)
            {
                errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), e.Message);
                error_ = true;
                NativeMethods.CloseHandle(hChildOutReadHandle_);
                hChildOutReadHandle_ = IntPtr.Zero;
                if (HtmlToPdfServiceProcess_ != null)
                {
                    try
                    {
                        HtmlToPdfServiceProcess_.Kill();
                    }
                    catch
                    {
                    }
                    try
                    {
                        HtmlToPdfServiceProcess_.Close();
                    }
                    catch
                    {
                    }
                    HtmlToPdfServiceProcess_ = null;
                }
                return;
            }
            finally
            {
                if (interopMemoryBuffer_ != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(interopMemoryBuffer_);
                    interopMemoryBuffer_ = IntPtr.Zero;
                }
            }

            // Any failure inside the loop returns with error_ set, so fonts read earlier in the
            // loop stay in the table.
            for (int i = 0; i < fontsCount; i++)
            {
                // font record with the sizes of the parts that follow
                ImageRecord fontRecord = new ImageRecord();
                uint fontRecordSize = (uint)Marshal.SizeOf(typeof(ImageRecord));
                interopMemoryBuffer_ = IntPtr.Zero;
                try
                {
                    interopMemoryBuffer_ = Marshal.AllocHGlobal((int)fontRecordSize);
                    ReadData(hChildOutReadHandle_, interopMemoryBuffer_, fontRecordSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                    fontRecord = ConversionOptions.ReadImageRecord(interopMemoryBuffer_);
                }
                catch (Exception e)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), e.Message);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }
                finally
                {
                    if (interopMemoryBuffer_ != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                        interopMemoryBuffer_ = IntPtr.Zero;
                    }
                }

                // font name
                uint nameSize = (uint)fontRecord.NameSize;
                interopMemoryBuffer_ = IntPtr.Zero;
                string fontName = null;
                try
                {
                    interopMemoryBuffer_ = Marshal.AllocHGlobal((int)nameSize);
                    ReadData(hChildOutReadHandle_, interopMemoryBuffer_, nameSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                    byte[] nameBytes = new byte[(int)nameSize];
                    Marshal.Copy(interopMemoryBuffer_, nameBytes, 0, (int)nameSize);
                    // The name is decoded as UTF-8 from exactly NameSize bytes and later used as
                    // the table key.
                    fontName = Encoding.UTF8.GetString(nameBytes);
                }
                catch (Exception e)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), e.Message);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }
                finally
                {
                    if (interopMemoryBuffer_ != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                        interopMemoryBuffer_ = IntPtr.Zero;
                    }
                }

                // font file data
                uint fontDataSize = (uint)fontRecord.DataSize;
                MemoryStream fontDataStm = null;
                try
                {
                    // The stream starts with capacity equal to the announced size; the reader
                    // rewinds it to position 0 after filling it.
                    fontDataStm = new MemoryStream((int)fontDataSize);
                    ReadData(hChildOutReadHandle_, fontDataStm, fontDataSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                }
                catch (Exception e)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), e.Message);
                    error_ = true;
                    if (fontDataStm != null)
                    {
                        fontDataStm.Dispose();
                        fontDataStm = null;
                    }
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }

                // font source description
                FontSource fontSource = new FontSource();
                uint fontSourceSize = (uint)fontRecord.InfoSize;
                interopMemoryBuffer_ = IntPtr.Zero;
                try
                {
                    interopMemoryBuffer_ = Marshal.AllocHGlobal((int)fontSourceSize);
                    ReadData(hChildOutReadHandle_, interopMemoryBuffer_, fontSourceSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                    // The FontSource struct is built from the start of the InfoSize bytes just
                    // read.
                    fontSource = (FontSource)Marshal.PtrToStructure(interopMemoryBuffer_, typeof(FontSource));
                }
                catch (Exception e)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11), e.Message);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }
                finally
                {
                    if (interopMemoryBuffer_ != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                        interopMemoryBuffer_ = IntPtr.Zero;
                    }
                }

                // The stream is given to FontFileData and not disposed here, and the FontSource is
                // copied first; Run's exception handler disposes these objects on failure.
                FontFileData fontFileData = new FontFileData(fontName, fontDataStm, FontFileData.CreateCopy(fontSource));
                fontsUsedInRepeatingDocs_[fontName] = fontFileData;
            }
        }

        /// <summary>
        /// Reads TableRecord headers until one has IsLast set. documentIndex counts accepted
        /// documents: records with an error code or no data undo their increment. So with records
        /// [ok, error, ok], the two good ones get indexes 0 and 1, and index 0 always means the
        /// first accepted document.
        /// </summary>
        private void ReadDocuments(ConversionOptions options)
        {
            bool isLastDocument = false;
            int documentIndex = -1;

            while (!isLastDocument)
            {
                documentIndex++;

                // document record
                TableRecord record = new TableRecord();
                uint recordSize = (uint)Marshal.SizeOf(typeof(TableRecord));
                interopMemoryBuffer_ = IntPtr.Zero;
                try
                {
                    interopMemoryBuffer_ = Marshal.AllocHGlobal((int)recordSize);
                    ReadData(hChildOutReadHandle_, interopMemoryBuffer_, recordSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                    record = ConversionOptions.ReadTableRecord(interopMemoryBuffer_);
                }
                catch (Exception e)
                {
                    errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), e.Message);
                    error_ = true;
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }
                finally
                {
                    if (interopMemoryBuffer_ != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                        interopMemoryBuffer_ = IntPtr.Zero;
                    }
                }

                uint documentDataSize = record.DataSize;
                int width = record.Width;
                int height = record.Height;
                isLastDocument = record.IsLast != 0;
                int errorCode = record.ErrorCode;

                if (errorCode != 0)
                {
                    // An error on the first document ends the whole read with the mapped message;
                    // errors on later records only skip that record.
                    if (documentIndex == 0)
                    {
                        errorMessage_ = exceptionMessageByResponse_[errorCode] as string;
                        error_ = true;
                        return;
                    }
                    documentIndex--;
                    continue;
                }

                // A record with no data is skipped, and no bytes are read for it.
                if (documentDataSize == 0)
                {
                    documentIndex--;
                    continue;
                }

                bool skipDocument = false;
                // Zero width or height is fatal for the first document (message code 11). For
                // later documents the data is still read and then discarded, so the pipe stays at
                // the start of the next record.
                if (width == 0 || height == 0)
                {
                    if (documentIndex == 0)
                    {
                        errorMessage_ = exceptionMessageByResponse_[11] as string;
                        error_ = true;
                        NativeMethods.CloseHandle(hChildOutReadHandle_);
                        hChildOutReadHandle_ = IntPtr.Zero;
                        if (HtmlToPdfServiceProcess_ != null)
                        {
                            try
                            {
                                HtmlToPdfServiceProcess_.Kill();
                            }
                            catch
                            {
                            }
                            try
                            {
                                HtmlToPdfServiceProcess_.Close();
                            }
                            catch
                            {
                            }
                            HtmlToPdfServiceProcess_ = null;
                        }
                        return;
                    }
                    skipDocument = true;
                }

                MemoryStream documentDataStm = null;
                try
                {
                    // Rejected because a MemoryStream capacity is an int, so sizes above
                    // int.MaxValue cannot be held.
                    if (record.DataSize > 2147483647u)
                        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));

                    documentDataStm = new MemoryStream((int)record.DataSize);
                    ReadData(hChildOutReadHandle_, documentDataStm, documentDataSize, repeatingCanvasInPdfPageEventParams_.Timeout);

                    if (skipDocument)
                    {
                        documentDataStm.Dispose();
                        documentDataStm = null;
                    }
                    else if (options.RenderMode == 0 || options.RenderMode == ConversionMode.Document)
                    {
                        NumberSequence[] sequences = new NumberSequence[0];

                        if (repeatingCanvasInPdfPageEventParams_.Options.IsAutoLinkEnabled && options.RenderMode == 0)
                        {
                            // number of sequences
                            int sequencesCount = 0;
                            try
                            {
                                try
                                {
                                    uint intSize = (uint)Marshal.SizeOf(typeof(int));
                                    interopMemoryBuffer_ = Marshal.AllocHGlobal((int)intSize);
                                    ReadData(hChildOutReadHandle_, interopMemoryBuffer_, intSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                                    // The renderer sends the sequence count first, then one int
                                    // length per sequence, then all double values in one block.
                                    sequencesCount = Marshal.ReadInt32(interopMemoryBuffer_);
                                }
                                catch
                                {
                                    // Inner read failures are rethrown with a fixed message that
                                    // the outer catch turns into a failed conversion.
                                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                                }
                            }
                            finally
                            {
                                if (interopMemoryBuffer_ != IntPtr.Zero)
                                {
                                    Marshal.FreeHGlobal(interopMemoryBuffer_);
                                    interopMemoryBuffer_ = IntPtr.Zero;
                                }
                            }

                            // Every slot starts as an empty sequence, so slots stay non-null when
                            // all lengths are zero and the values block is skipped.
                            sequences = new NumberSequence[sequencesCount];
                            for (int i = 0; i < sequencesCount; i++)
                            {
                                sequences[i] = new NumberSequence(new double[0]);
                            }

                            if (sequencesCount > 0)
                            {
                                // length of each sequence
                                int[] sequenceLengths = new int[sequencesCount];
                                try
                                {
                                    try
                                    {
                                        uint lengthsSize = (uint)(sequencesCount * Marshal.SizeOf(typeof(int)));
                                        interopMemoryBuffer_ = Marshal.AllocHGlobal((int)lengthsSize);
                                        ReadData(hChildOutReadHandle_, interopMemoryBuffer_, lengthsSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                                        Marshal.Copy(interopMemoryBuffer_, sequenceLengths, 0, sequencesCount);
                                    }
                                    catch
                                    {
                                        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                                    }
                                }
                                finally
                                {
                                    if (interopMemoryBuffer_ != IntPtr.Zero)
                                    {
                                        Marshal.FreeHGlobal(interopMemoryBuffer_);
                                        interopMemoryBuffer_ = IntPtr.Zero;
                                    }
                                }

                                int valuesCount = 0;
                                for (int i = 0; i < sequencesCount; i++)
                                {
                                    // Total number of doubles to read: lengths [3, 1] give 4
                                    // values, which is 32 bytes.
                                    valuesCount += sequenceLengths[i];
                                }

                                if (valuesCount > 0)
                                {
                                    // values of all sequences
                                    try
                                    {
                                        try
                                        {
                                            uint valuesSize = (uint)(valuesCount * Marshal.SizeOf(typeof(double)));
                                            interopMemoryBuffer_ = Marshal.AllocHGlobal((int)valuesSize);
                                            ReadData(hChildOutReadHandle_, interopMemoryBuffer_, valuesSize, repeatingCanvasInPdfPageEventParams_.Timeout);
                                            IntPtr valuesPtr = interopMemoryBuffer_;
                                            for (int i = 0; i < sequencesCount; i++)
                                            {
                                                int sequenceLength = sequenceLengths[i];
                                                double[] values = new double[sequenceLength];
                                                if (sequenceLength > 0)
                                                {
                                                    Marshal.Copy(valuesPtr, values, 0, sequenceLength);
                                                }
                                                sequences[i] = new NumberSequence(values);
                                                // The pointer moves past the values just copied;
                                                // with lengths [3, 1], the first sequence takes
                                                // values 0 to 2, the pointer moves 24 bytes, and the
                                                // second sequence takes value 3.
                                                valuesPtr = new IntPtr(valuesPtr.ToInt64() + sequenceLength * Marshal.SizeOf(typeof(double)));
                                            }
                                        }
                                        catch
                                        {
                                            throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
                                        }
                                    }
                                    finally
                                    {
                                        if (interopMemoryBuffer_ != IntPtr.Zero)
                                        {
                                            Marshal.FreeHGlobal(interopMemoryBuffer_);
                                            interopMemoryBuffer_ = IntPtr.Zero;
                                        }
                                    }
                                }
                            }
                        }

                        // The stream, the page size and the sequences are handed to the new
                        // document; the stream is not disposed here.
                        EmbeddedFile document = new EmbeddedFile(documentDataStm, width, height, new SequenceGroup(sequences));
                        repeatingDocs_.Add(document);
                    }
                    else if (options.RenderMode == ConversionMode.Image)
                    {
                        // GetBuffer can be longer than the data, so exactly DataSize bytes are
                        // copied, then the stream is disposed.
                        repeatingImage_ = new byte[(int)documentDataSize];
                        Array.Copy(documentDataStm.GetBuffer(), repeatingImage_, (long)documentDataSize);
                        documentDataStm.Dispose();
                        documentDataStm = null;
                    }
                }
                catch (Exception e)
                {
                    // Disposes the partly read stream, closes the pipe and kills the child, so the
                    // documents added earlier stay in the list.
                    errorMessage_ = string.Format(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), e.Message));
                    error_ = true;
                    if (documentDataStm != null)
                    {
                        documentDataStm.Dispose();
                        documentDataStm = null;
                    }
                    NativeMethods.CloseHandle(hChildOutReadHandle_);
                    hChildOutReadHandle_ = IntPtr.Zero;
                    if (HtmlToPdfServiceProcess_ != null)
                    {
                        try
                        {
                            HtmlToPdfServiceProcess_.Kill();
                        }
                        catch
                        {
                        }
                        try
                        {
                            HtmlToPdfServiceProcess_.Close();
                        }
                        catch
                        {
                        }
                        HtmlToPdfServiceProcess_ = null;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Reads exactly aBufferSize bytes into unmanaged memory on a worker thread and waits up to
        /// aTimeout milliseconds. The reader's IsDone reports its error flag, so a thread that
        /// finished with an error turns into an exception.
        /// </summary>
        private void ReadData(IntPtr aPipeHandle, IntPtr aBuffer, UInt32 aBufferSize, UInt32 aTimeout)
        {
            PipeReader reader = new PipeReader(aPipeHandle, aBuffer, aBufferSize);
            Thread readdataThread = new Thread(new ThreadStart(reader.ReadLoop));
            readdataThread.Start();

            if (readdataThread.Join((int)aTimeout))
            {
                if (reader.IsDone)
                    throw new Exception(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), reader.Error));
            }
            else
            {
                // ending the child ends the read, which may not be aborted, before the caller frees the buffer
                try { HtmlToPdfServiceProcess_.Kill(); readdataThread.Abort(); } catch { }
                // Waits with no limit; killing the child breaks the pipe, so the blocked ReadFile
                // returns and the thread ends. If Kill throws, Abort is skipped, because both
                // calls share one try.
                readdataThread.Join();
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
        }

        /// <summary>
        /// MemoryStream variant: on timeout it only tries to abort the thread and does not kill the
        /// child or wait for the thread.
        /// </summary>
        private void ReadData(IntPtr aPipeHandle, MemoryStream aBuffer, UInt32 aBufferSize, UInt32 aTimeout)
        {
            PipeReader reader = new PipeReader(aPipeHandle, aBuffer, aBufferSize);
            Thread readdataThread = new Thread(new ThreadStart(reader.ReadLoop));
            readdataThread.Start();

            if (readdataThread.Join((int)aTimeout))
            {
                if (reader.IsDone)
                    throw new Exception(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), reader.Error));
            }
            else
            {
                try { readdataThread.Abort(); } catch { }
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
        }

        /// <summary>
        /// Writes the whole buffer on a worker thread with the same timeout pattern; a timeout
        /// makes it try to abort the thread and throw, without waiting for the thread.
        /// </summary>
        private void WriteData(IntPtr aPipeHandle, IntPtr aBuffer, UInt32 aBufferSize, UInt32 aTimeout)
        {
            PipeWriter writer = new PipeWriter(aPipeHandle, aBuffer, aBufferSize);
            Thread writedataThread = new Thread(new ThreadStart(writer.WriteLoop));
            writedataThread.Start();

            if (writedataThread.Join((int)aTimeout))
            {
                if (writer.IsFailed)
                    throw new Exception(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), writer.Error));
            }
            else
            {
                try { writedataThread.Abort(); } catch { }
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
        }

        /// <summary>
        /// True if the conversion failed
        /// </summary>
        public bool IsFailed
        {
            // Valid after Run returns; true after any failed stage or unexpected exception.
            get
            {
                return error_;
            }
        }

        /// <summary>
        /// The error message of a failed conversion
        /// </summary>
        public string ErrorText
        {
            // Text from the last failure; it is not cleared on success, so read it only when
            // IsFailed is true.
            get
            {
                return errorMessage_;
            }
        }

        /// <summary>
        /// List of generated documents
        /// </summary>
        public ArrayList PendingFiles
        {
            // Returns the live list itself; after a failure in Run its entries may be null.
            get
            {
                return repeatingDocs_;
            }
        }

        /// <summary>
        /// Fonts used in the documents by font name
        /// </summary>
        public Hashtable FileEntries
        {
            // Returns the live table keyed by font name; it is emptied when Run catches an
            // unexpected exception.
            get
            {
                return fontsUsedInRepeatingDocs_;
            }
        }

        /// <summary>
        /// Raw bytes returned by an image conversion
        /// </summary>
        public byte[] ResultBytes
        {
            // Null unless an image-mode conversion delivered data.
            get
            {
                return repeatingImage_;
            }
        }

        public HtmlSection ResultBuffer
        {
            // Null unless the draw-record stage ran; empty when the renderer sent a zero-size
            // block.
            get
            {
                return repeatingState_;
            }
        }

        /// <summary>
        /// Does one exact-length read from a pipe, either straight into unmanaged memory at a
        /// growing offset or into a MemoryStream through a temporary buffer. Which mode is used
        /// depends on which constructor was called. Failures are recorded in error_ and
        /// errorMessage_, not thrown, so the waiting thread can read them after Join.
        /// </summary>
        private class PipeReader
        {
            private MemoryStream outputStm_;
            private UInt32 readBufferSize_;
            private bool error_;
            private string errorMessage_;
            private IntPtr readPipeHandle_ = IntPtr.Zero;
            private IntPtr readBuffer_ = IntPtr.Zero;

            /// <summary>
            /// Largest byte count asked of a single ReadFile call; it matches the 8 MB pipe buffer
            /// requested at launch.
            /// </summary>
            const int MaxBufferSize = 8 * 1024 * 1024;

            public PipeReader(IntPtr aPipeHandle, IntPtr aBuffer, UInt32 aBufferSize)
            {
                readPipeHandle_ = aPipeHandle;
                readBuffer_ = aBuffer;
                readBufferSize_ = aBufferSize;
            }

            public PipeReader(IntPtr aPipeHandle, MemoryStream aBuffer, UInt32 aBufferSize)
            {
                readPipeHandle_ = aPipeHandle;
                outputStm_ = aBuffer;
                readBufferSize_ = aBufferSize;
            }

            public void ReadLoop()
            {
                // the pipe has limited buffer size
                // so we need to read chunk by chunk
                UInt32 totalBytesRead = 0;
                UInt32 bytesRead = 0;

                // A non-null stream selects the stream mode; the unmanaged-buffer constructor
                // leaves the stream null.
                if (outputStm_ != null)
                {
                    IntPtr tempBuffer = IntPtr.Zero;
                    byte[] bytes = null;

                    try
                    {
                        // The full 8 MB is allocated twice, unmanaged and managed, whatever the
                        // requested size, even for a read of only a few bytes.
                        tempBuffer = Marshal.AllocHGlobal(MaxBufferSize);
                        bytes = new byte[MaxBufferSize];

                        while (totalBytesRead < readBufferSize_)
                        {
                            // Asks for at most 8 MB per call: a 20 MB read asks for 8, 8, then 4
                            // MB. A pipe read can return fewer bytes, and the loop keeps going
                            // until the total is reached.
                            int bytesToDoNow = MaxBufferSize;
                            if (readBufferSize_ - totalBytesRead < MaxBufferSize)
                            {
                                bytesToDoNow = (int)(readBufferSize_ - totalBytesRead);
                            }

                            if (NativeMethods.ReadFile(readPipeHandle_, tempBuffer, (uint)bytesToDoNow, out bytesRead, IntPtr.Zero) == 0)
                            {
                                error_ = true;
                                UInt32 lastError = NativeMethods.GetLastError();
                                errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), lastError);
                                return;
                            }
                            // A successful read of zero bytes means the writer closed the pipe
                            // before the expected count arrived, so it counts as an error.
                            if (bytesRead == 0)
                            {
                                error_ = true;
                                errorMessage_ = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
                                return;
                            }

                            Marshal.Copy(tempBuffer, bytes, 0, (int)bytesRead);
                            outputStm_.Write(bytes, 0, (int)bytesRead);
                            totalBytesRead += bytesRead;
                        }

                        // reset position to zero so that it can be read later
                        outputStm_.Position = 0;
                    }
                    catch (Exception e)
                    {
                        error_ = true;
                        errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), e.Message);
                        return;
                    }
                    finally
                    {
                        if (tempBuffer != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(tempBuffer);
                            tempBuffer = IntPtr.Zero;
                        }
                        bytes = null;
                    }
                }
                else
                {
                    // In direct mode each read lands at the buffer start plus the bytes read so
                    // far, so partial reads fill the buffer in order.
                    while (totalBytesRead < readBufferSize_)
                    {
                        int bytesToDoNow = MaxBufferSize;
                        if (readBufferSize_ - totalBytesRead < MaxBufferSize)
                        {
                            bytesToDoNow = (int)(readBufferSize_ - totalBytesRead);
                        }

                        if (NativeMethods.ReadFile(readPipeHandle_, new IntPtr(readBuffer_.ToInt64() + totalBytesRead),
                            (uint)bytesToDoNow, out bytesRead, IntPtr.Zero) == 0)
                        {
                            error_ = true;
                            UInt32 lastError = NativeMethods.GetLastError();
                            errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), lastError);
                            return;
                        }
                        if (bytesRead == 0)
                        {
                            error_ = true;
                            errorMessage_ = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
                            return;
                        }
                        totalBytesRead += bytesRead;
                    }
                }
            }

            /// <summary>
            /// Returns the error flag, so true means the read failed, not that it succeeded.
            /// </summary>
            public bool IsDone
            {
                get
                {
                    return error_;
                }
            }

            public string Error
            {
                get
                {
                    return errorMessage_;
                }
            }
        }

        /// <summary>
        /// Writes an unmanaged block to a pipe in chunks of at most 8 MB on a worker thread, and
        /// records any failure in error_ and errorMessage_.
        /// </summary>
        private class PipeWriter
        {
            private UInt32 writeBufferSize_;
            private bool error_;
            private string errorMessage_;
            private IntPtr writePipeHandle_ = IntPtr.Zero;
            private IntPtr writeBuffer_ = IntPtr.Zero;

            const int MaxBufferSize = 8 * 1024 * 1024;

            public PipeWriter(IntPtr aPipeHandle, IntPtr aBuffer, UInt32 aBufferSize)
            {
                writePipeHandle_ = aPipeHandle;
                writeBuffer_ = aBuffer;
                writeBufferSize_ = aBufferSize;
            }

            public void WriteLoop()
            {
                // the pipe has limited buffer size
                // so we need to write chunk by chunk
                UInt32 totalBytesDone = 0;
                UInt32 bytesDone = 0;

                // Each call writes from the buffer start plus the bytes already written; a 10 MB
                // block is sent as 8 MB, then 2 MB, or in more calls if fewer bytes are reported
                // done.
                while (totalBytesDone < writeBufferSize_)
                {
                    int bytesToDoNow = MaxBufferSize;
                    if (writeBufferSize_ - totalBytesDone < MaxBufferSize)
                    {
                        bytesToDoNow = (int)(writeBufferSize_ - totalBytesDone);
                    }

                    if (NativeMethods.WriteFile(writePipeHandle_, new IntPtr(writeBuffer_.ToInt64() + totalBytesDone),
                        (uint)bytesToDoNow, out bytesDone, IntPtr.Zero) == 0)
                    {
                        error_ = true;
                        UInt32 lastError = NativeMethods.GetLastError();
                        errorMessage_ = string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), lastError);
                        return;
                    }
                    totalBytesDone += bytesDone;
                }
            }

            public bool IsFailed
            {
                get
                {
                    return error_;
                }
            }

            public string Error
            {
                get
                {
                    return errorMessage_;
                }
            }
        }
    }
}
