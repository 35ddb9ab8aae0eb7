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
    internal class ConverterProcess
    {
        private const uint PipeBufferSize = 8388608u;
        private const int HeaderSignature = 0x12345678;
        private const uint ResyncLength = 37u;
        private const uint HandleFlagInherit = 1u;
        private const uint StartfUseStdHandles = 256u;
        private const uint CreateNoWindow = 134217728u;
        private const uint GenericAll = 268435456u;
        private const uint LogonInteractive = 2u;
        private const uint LogonWithProfile = 1u;

        private bool failed;
        private int errorCode;
        private ConversionContext context;
        private Process process;
        private byte[] rawOutput;
        private ConversionInfo conversionInfo;
        private static object syncRoot;
        private static Hashtable errorMessages;
        private static Hashtable errorDetails;
        private string errorMessage = string.Empty;
        private string converterPath = string.Empty;
        private ArrayList tempObjects = new ArrayList();
        private Hashtable entryTable = new Hashtable();
        private IntPtr stdInRead = IntPtr.Zero;
        private IntPtr stdInWrite = IntPtr.Zero;
        private IntPtr stdOutRead = IntPtr.Zero;
        private IntPtr stdOutWrite = IntPtr.Zero;
        private IntPtr buffer = IntPtr.Zero;

        public ConverterProcess(ConversionContext context)
        {
            this.context = context;
            if (this.context.GetConverterPath() != null)
            {
                converterPath = this.context.GetConverterPath();
                return;
            }

            string directory = null;
            try
            {
                string filePrefix = PdfDocumentControl.DecryptString("", 9);
                string shortFilePrefix = PdfDocumentControl.DecryptString("", 9);
                string strippedPrefix = PdfDocumentControl.DecryptString("", 9);
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                string assemblyPath = null;
                if (codeBase != null)
                {
                    if (codeBase.StartsWith(filePrefix))
                    {
                        if (codeBase.Length > filePrefix.Length)
                        {
                            assemblyPath = codeBase.Substring(filePrefix.Length).Replace('/', '\\');
                        }
                    }
                    else if (codeBase.StartsWith(shortFilePrefix) && codeBase.Length > shortFilePrefix.Length)
                    {
                        assemblyPath = codeBase.Substring(strippedPrefix.Length).Replace('/', '\\');
                    }
                }
                if (assemblyPath == null)
                {
                    assemblyPath = Assembly.GetExecutingAssembly().Location;
                }
                if (assemblyPath != null && assemblyPath.Length > 0)
                {
                    directory = Path.GetDirectoryName(assemblyPath);
                }
                if (directory == null)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 9));
                }
                if (directory == string.Empty)
                {
                    throw new Exception(PdfDocumentControl.DecryptString("", 9));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(PdfDocumentControl.DecryptString("", 9), ex.Message));
            }
            converterPath = Path.Combine(directory, PdfDocumentControl.DecryptString("", 9));
        }

        static ConverterProcess()
        {
            syncRoot = new object();

            errorMessages = new Hashtable();
            errorMessages[0] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[1] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[2] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[3] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[4] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[5] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[14] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[6] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[7] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[8] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[9] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[10] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[11] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[12] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[13] = PdfDocumentControl.DecryptString("", 8);
            errorMessages[15] = PdfDocumentControl.DecryptString("", 8);

            errorDetails = new Hashtable();
            errorDetails[0] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[1] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[2] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[3] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[4] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[5] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[6] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[7] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[101] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[102] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[103] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[104] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[105] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[201] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[202] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[203] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[204] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[205] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[301] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[302] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[99] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[199] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[299] = PdfDocumentControl.DecryptString("", 8);
            errorDetails[399] = PdfDocumentControl.DecryptString("", 8);
        }

        public bool Failed
        {
            get { return failed; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public ArrayList TempObjects
        {
            get { return tempObjects; }
        }

        public Hashtable EntryTable
        {
            get { return entryTable; }
        }

        public ConversionInfo LayoutHandle
        {
            get { return conversionInfo; }
        }

        public void ReleaseResources()
        {
            Marshal.FreeHGlobal(buffer);
            buffer = IntPtr.Zero;
            if (stdInRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(stdInRead);
            }
            if (stdInWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(stdInWrite);
            }
            if (stdOutRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(stdOutRead);
            }
            if (stdOutWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(stdOutWrite);
            }
            if (process != null)
            {
                try { process.Kill(); } catch { }
                try { process.Close(); } catch { }
                process = null;
            }
        }

        public void Execute()
        {
            failed = false;
            try
            {
                int processId = 0;
                StartProcess(ref processId);
                if (failed)
                {
                    NativeMethods.CloseHandle(stdInWrite);
                    NativeMethods.CloseHandle(stdOutRead);
                    return;
                }

                process = null;
                try
                {
                    process = Process.GetProcessById(processId);
                }
                catch
                {
                }
                if (process == null)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 17));
                    failed = true;
                    NativeMethods.CloseHandle(stdInWrite);
                    NativeMethods.CloseHandle(stdOutRead);
                    return;
                }

                ConversionRequest request = context.GetRequest();
                int requestSize = 0;
                buffer = request.ToUnmanaged(out requestSize);
                if (buffer == IntPtr.Zero)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 17));
                    failed = true;
                    NativeMethods.CloseHandle(stdInWrite);
                    NativeMethods.CloseHandle(stdOutRead);
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }

                try
                {
                    try
                    {
                        WritePipe(stdInWrite, buffer, (uint)requestSize, context.GetTimeout());
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 17), ex.Message));
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                }

                MessageHeader header = new MessageHeader();
                uint headerSize = (uint)Marshal.SizeOf(header);
                buffer = IntPtr.Zero;
                try
                {
                    try
                    {
                        buffer = Marshal.AllocHGlobal((int)headerSize);
                        ReadPipe(stdOutRead, buffer, headerSize, context.GetTimeout());
                        header = ConversionRequest.ReadMessageHeader(buffer);
                        if (header.Signature != HeaderSignature && context.GetRequest().AllowHeaderResync())
                        {
                            MemoryStream skipped = new MemoryStream();
                            ReadPipe(stdOutRead, skipped, ResyncLength - headerSize, context.GetTimeout());
                            skipped.Close();
                            ReadPipe(stdOutRead, buffer, headerSize, context.GetTimeout());
                            header = ConversionRequest.ReadMessageHeader(buffer);
                            if (header.Signature != HeaderSignature)
                            {
                                throw new Exception();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 17), ex.Message);
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                if (header.ErrorCode > 0)
                {
                    string message = errorMessages[header.ErrorCode] as string;
                    if (header.ErrorCode == 8)
                    {
                        string detail = null;
                        if (header.ErrorDetail != 0)
                        {
                            detail = errorDetails[header.ErrorDetail] as string;
                        }
                        errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 17), message, detail == null ? PdfDocumentControl.DecryptString("", 17) : detail));
                    }
                    else
                    {
                        errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 17), message == null ? PdfDocumentControl.DecryptString("", 17) : message));
                    }
                    errorCode = header.ErrorCode;
                    failed = true;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }

                ReadBlocks(request);
                if (failed)
                {
                    return;
                }

                if (request.GetOutputMode() == DefaultSettings.Vector)
                {
                    ReadResources();
                }
                if (failed)
                {
                    return;
                }

                if (request.CollectConversionInfo())
                {
                    ReadConversionInfo();
                }
                if (failed)
                {
                    return;
                }

                NativeMethods.CloseHandle(stdOutRead);
                stdOutRead = IntPtr.Zero;
                try { process.Close(); } catch { }
                process = null;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(PdfDocumentControl.DecryptString("", 17), ex.Message);
                failed = true;
                foreach (string key in entryTable.Keys)
                {
                    if (entryTable[key] != null)
                    {
                        (entryTable[key] as CachedResource).Release();
                    }
                }
                entryTable.Clear();
                for (int i = 0; i < tempObjects.Count; i++)
                {
                    if (tempObjects[i] == null)
                    {
                        continue;
                    }
                    if (tempObjects[i] is ConvertedPage)
                    {
                        (tempObjects[i] as ConvertedPage).Dispose();
                    }
                    else
                    {
                        (tempObjects[i] as Image).Dispose();
                    }
                    tempObjects[i] = null;
                }
                try
                {
                    ReleaseResources();
                }
                catch
                {
                }
            }
        }

        private void StartProcess(ref int processId)
        {
            lock (syncRoot)
            {
                NativeMethods.SecurityAttributes security = default(NativeMethods.SecurityAttributes);
                security.nLength = (uint)Marshal.SizeOf(security);
                security.bInheritHandle = 1;
                security.lpSecurityDescriptor = IntPtr.Zero;

                if (NativeMethods.CreatePipe(out stdInRead, out stdInWrite, ref security, PipeBufferSize) == 0)
                {
                    uint error = NativeMethods.GetLastError();
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), error);
                    failed = true;
                    return;
                }

                if (NativeMethods.CreatePipe(out stdOutRead, out stdOutWrite, ref security, PipeBufferSize) == 0)
                {
                    uint error = NativeMethods.GetLastError();
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), error);
                    failed = true;
                    NativeMethods.CloseHandle(stdInRead);
                    stdInRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                    return;
                }

                if (NativeMethods.SetHandleInformation(stdInWrite, HandleFlagInherit, 0u) == 0 ||
                    NativeMethods.SetHandleInformation(stdOutRead, HandleFlagInherit, 0u) == 0)
                {
                    uint error = NativeMethods.GetLastError();
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), error);
                    failed = true;
                    NativeMethods.CloseHandle(stdInRead);
                    stdInRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutWrite);
                    stdOutWrite = IntPtr.Zero;
                    return;
                }

                NativeMethods.StartupInfo startupInfo = default(NativeMethods.StartupInfo);
                startupInfo.cb = (uint)Marshal.SizeOf(startupInfo);
                startupInfo.hStdOutput = stdOutWrite;
                startupInfo.hStdInput = stdInRead;
                startupInfo.dwFlags = startupInfo.dwFlags | StartfUseStdHandles;
                NativeMethods.ProcessInformation processInfo = default(NativeMethods.ProcessInformation);
                bool created = false;
                uint lastError = 0u;
                bool useCurrentIdentity = context.GetRequest().GetImpersonation().UseCurrentIdentity();
                string userName = context.GetRequest().GetImpersonation().GetUserName();
                string domain = context.GetRequest().GetImpersonation().GetDomain();
                string password = context.GetRequest().GetImpersonation().GetPassword();
                bool logonWithProfile = context.GetRequest().GetImpersonation().UseLogonWithProfile();

                if (userName != null && userName.Length > 0)
                {
                    if (logonWithProfile)
                    {
                        created = NativeMethods.CreateProcessWithLogonW(userName, domain, password, LogonWithProfile, converterPath, null, CreateNoWindow, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0;
                        if (!created)
                        {
                            lastError = NativeMethods.GetLastError();
                        }
                    }
                    else
                    {
                        IntPtr userToken;
                        if (NativeMethods.LogonUser(userName, domain, password, LogonInteractive, 0u, out userToken) == 0)
                        {
                            uint error = NativeMethods.GetLastError();
                            errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), error);
                            failed = true;
                            NativeMethods.CloseHandle(stdInRead);
                            stdInRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(stdInWrite);
                            stdInWrite = IntPtr.Zero;
                            NativeMethods.CloseHandle(stdOutRead);
                            stdOutRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(stdOutWrite);
                            stdOutWrite = IntPtr.Zero;
                            return;
                        }
                        created = NativeMethods.CreateProcessAsUser(userToken, converterPath, null, IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0;
                        if (!created)
                        {
                            lastError = NativeMethods.GetLastError();
                        }
                        NativeMethods.CloseHandle(userToken);
                    }
                }
                else if (useCurrentIdentity)
                {
                    IntPtr currentToken = WindowsIdentity.GetCurrent().Token;
                    IntPtr primaryToken = IntPtr.Zero;
                    security = default(NativeMethods.SecurityAttributes);
                    security.nLength = (uint)Marshal.SizeOf(security);
                    security.bInheritHandle = 1;
                    security.lpSecurityDescriptor = IntPtr.Zero;
                    if (NativeMethods.DuplicateTokenEx(currentToken, GenericAll, ref security, 2, 1, ref primaryToken) == 0)
                    {
                        uint error = NativeMethods.GetLastError();
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), error);
                        failed = true;
                        NativeMethods.CloseHandle(stdInRead);
                        stdInRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(stdInWrite);
                        stdInWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(stdOutWrite);
                        stdOutWrite = IntPtr.Zero;
                        return;
                    }
                    created = NativeMethods.CreateProcessAsUser(primaryToken, converterPath, null, IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0;
                    if (!created)
                    {
                        lastError = NativeMethods.GetLastError();
                    }
                    NativeMethods.CloseHandle(primaryToken);
                }
                else
                {
                    created = NativeMethods.CreateProcess(converterPath, null, IntPtr.Zero, IntPtr.Zero, 1, CreateNoWindow, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0;
                    if (!created)
                    {
                        lastError = NativeMethods.GetLastError();
                    }
                }

                if (!created)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5), lastError, converterPath);
                    failed = true;
                    NativeMethods.CloseHandle(stdInRead);
                    stdInRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutWrite);
                    stdOutWrite = IntPtr.Zero;
                    return;
                }

                processId = (int)processInfo.dwProcessId;

                if (NativeMethods.CloseHandle(stdInRead) == 0)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5));
                    failed = true;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutWrite);
                    stdOutWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(processInfo.hProcess);
                    NativeMethods.CloseHandle(processInfo.hThread);
                    return;
                }
                stdInRead = IntPtr.Zero;

                if (NativeMethods.CloseHandle(stdOutWrite) == 0)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 5));
                    failed = true;
                    NativeMethods.CloseHandle(stdInWrite);
                    stdInWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(processInfo.hProcess);
                    NativeMethods.CloseHandle(processInfo.hThread);
                    return;
                }
                stdOutWrite = IntPtr.Zero;
                NativeMethods.CloseHandle(processInfo.hProcess);
                NativeMethods.CloseHandle(processInfo.hThread);
            }
        }

        private void ReadConversionInfo()
        {
            uint resultSize = (uint)Marshal.SizeOf(typeof(ConversionResult));
            buffer = IntPtr.Zero;
            ConversionResult result = default(ConversionResult);
            try
            {
                try
                {
                    buffer = Marshal.AllocHGlobal((int)resultSize);
                    ReadPipe(stdOutRead, buffer, resultSize, context.GetTimeout());
                    result = ConversionRequest.ReadConversionResult(buffer);
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 8), ex.Message));
                    failed = true;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
            }

            conversionInfo = new ConversionInfo();
            if (result.DataSize <= 0)
            {
                return;
            }

            uint dataSize = (uint)result.DataSize;
            buffer = IntPtr.Zero;
            try
            {
                try
                {
                    buffer = Marshal.AllocHGlobal((int)dataSize);
                    ReadPipe(stdOutRead, buffer, dataSize, context.GetTimeout());
                    IntPtr data = buffer;
                    ConversionRequest.LoadPages(new IntPtr(data.ToInt64() + result.PagesOffset), result.PagesCount, conversionInfo);
                    ConversionRequest.LoadLinks(new IntPtr(data.ToInt64() + result.LinksOffset), result.LinksCount,
                        new IntPtr(data.ToInt64() + result.LinkTargetsOffset), result.LinkTargetsCount, conversionInfo);
                    ConversionRequest.LoadAnchors(new IntPtr(data.ToInt64() + result.AnchorsOffset), result.AnchorsCount, conversionInfo);
                    ConversionRequest.LoadBookmarks(new IntPtr(data.ToInt64() + result.BookmarksOffset), result.BookmarksCount, conversionInfo);
                    ConversionRequest.LoadElements(new IntPtr(data.ToInt64() + result.ElementsOffset), result.ElementsCount, conversionInfo);
                    ConversionRequest.LoadFormFields(new IntPtr(data.ToInt64() + result.FormFieldsOffset), result.FormFieldsCount, conversionInfo);
                    ConversionRequest.LoadTitles(new IntPtr(data.ToInt64() + result.TitlesOffset), result.TitlesCount, conversionInfo);
                    ConversionRequest.LoadBoxes(new IntPtr(data.ToInt64() + result.BoxesOffset), result.BoxesCount, conversionInfo, false);
                    ConversionRequest.LoadBoxes(new IntPtr(data.ToInt64() + result.OverlayBoxesOffset), result.OverlayBoxesCount, conversionInfo, true);
                    ConversionRequest.LoadImages(new IntPtr(data.ToInt64() + result.ImagesOffset), result.ImagesCount, conversionInfo);
                    ConversionRequest.LoadTextLayout(
                        new IntPtr(data.ToInt64() + result.TextOffset), result.TextCount,
                        new IntPtr(data.ToInt64() + result.FontsOffset), result.FontsCount,
                        new IntPtr(data.ToInt64() + result.GlyphsOffset), result.GlyphsCount,
                        new IntPtr(data.ToInt64() + result.LinesOffset), result.LinesCount,
                        new IntPtr(data.ToInt64() + result.ParagraphsOffset), result.ParagraphsCount,
                        conversionInfo);
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 8), ex.Message));
                    failed = true;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
            }
        }

        private void ReadResources()
        {
            int resourceCount = 0;
            try
            {
                try
                {
                    uint countSize = (uint)Marshal.SizeOf(typeof(int));
                    buffer = Marshal.AllocHGlobal((int)countSize);
                    ReadPipe(stdOutRead, buffer, countSize, context.GetTimeout());
                    resourceCount = Marshal.ReadInt32(buffer);
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 6), ex.Message);
                    failed = true;
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                    buffer = IntPtr.Zero;
                }
            }

            for (int index = 0; index < resourceCount; index++)
            {
                uint headerSize = (uint)Marshal.SizeOf(typeof(ResponseHeader));
                buffer = IntPtr.Zero;
                ResponseHeader header = default(ResponseHeader);
                try
                {
                    try
                    {
                        buffer = Marshal.AllocHGlobal((int)headerSize);
                        ReadPipe(stdOutRead, buffer, headerSize, context.GetTimeout());
                        header = ConversionRequest.ReadResponseHeader(buffer);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 6), ex.Message);
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                uint nameSize = (uint)header.NameLength;
                buffer = IntPtr.Zero;
                string name = null;
                try
                {
                    try
                    {
                        buffer = Marshal.AllocHGlobal((int)nameSize);
                        ReadPipe(stdOutRead, buffer, nameSize, context.GetTimeout());
                        byte[] nameBytes = new byte[nameSize];
                        Marshal.Copy(buffer, nameBytes, 0, (int)nameSize);
                        name = Encoding.UTF8.GetString(nameBytes);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 6), ex.Message);
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                uint dataSize = (uint)header.DataLength;
                MemoryStream data = null;
                try
                {
                    data = new MemoryStream((int)dataSize);
                    ReadPipe(stdOutRead, data, dataSize, context.GetTimeout());
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(PdfDocumentControl.DecryptString("", 6), ex.Message);
                    failed = true;
                    if (data != null)
                    {
                        data.Dispose();
                        data = null;
                    }
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }

                ResourceHeader resourceHeader = default(ResourceHeader);
                uint resourceHeaderSize = (uint)header.InfoLength;
                buffer = IntPtr.Zero;
                try
                {
                    try
                    {
                        buffer = Marshal.AllocHGlobal((int)resourceHeaderSize);
                        ReadPipe(stdOutRead, buffer, resourceHeaderSize, context.GetTimeout());
                        resourceHeader = (ResourceHeader)Marshal.PtrToStructure(buffer, typeof(ResourceHeader));
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 6), ex.Message);
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                CachedResource resource = new CachedResource(name, data, FontEntry.FromHeader(resourceHeader));
                entryTable[name] = resource;
            }
        }

        private void ReadBlocks(ConversionRequest request)
        {
            bool lastBlock = false;
            int blockIndex = -1;
            while (!lastBlock)
            {
                blockIndex++;
                uint blockHeaderSize = (uint)Marshal.SizeOf(typeof(BlockHeader));
                buffer = IntPtr.Zero;
                BlockHeader blockHeader = default(BlockHeader);
                try
                {
                    try
                    {
                        buffer = Marshal.AllocHGlobal((int)blockHeaderSize);
                        ReadPipe(stdOutRead, buffer, blockHeaderSize, context.GetTimeout());
                        blockHeader = ConversionRequest.ReadBlockHeader(buffer);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(PdfDocumentControl.DecryptString("", 14), ex.Message);
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }

                uint dataLength = blockHeader.DataLength;
                int width = blockHeader.Width;
                int height = blockHeader.Height;
                lastBlock = blockHeader.IsLast != 0;
                int status = blockHeader.Status;

                if (status != 0)
                {
                    if (blockIndex == 0)
                    {
                        errorMessage = errorMessages[status] as string;
                        failed = true;
                        return;
                    }
                    blockIndex--;
                    continue;
                }

                if (dataLength == 0u)
                {
                    blockIndex--;
                    continue;
                }

                bool discard = false;
                if (width == 0 || height == 0)
                {
                    if (blockIndex == 0)
                    {
                        errorMessage = errorMessages[11] as string;
                        failed = true;
                        NativeMethods.CloseHandle(stdOutRead);
                        stdOutRead = IntPtr.Zero;
                        if (process != null)
                        {
                            try { process.Kill(); } catch { }
                            try { process.Close(); } catch { }
                            process = null;
                        }
                        return;
                    }
                    discard = true;
                }

                MemoryStream data = null;
                try
                {
                    if (blockHeader.DataLength > 2147483647u)
                    {
                        throw new Exception(PdfDocumentControl.DecryptString("", 14));
                    }
                    data = new MemoryStream((int)blockHeader.DataLength);
                    ReadPipe(stdOutRead, data, dataLength, context.GetTimeout());

                    if (discard)
                    {
                        data.Dispose();
                        data = null;
                        continue;
                    }

                    if (request.GetOutputMode() != DefaultSettings.Vector && request.GetOutputMode() != DefaultSettings.Image)
                    {
                        if (request.GetOutputMode() == DefaultSettings.RawData)
                        {
                            rawOutput = new byte[dataLength];
                            Array.Copy(data.GetBuffer(), rawOutput, (long)dataLength);
                            data.Dispose();
                            data = null;
                        }
                        continue;
                    }

                    CoordinateReader[] paths = new CoordinateReader[0];
                    if (context.GetRequest().CollectPaths() && request.GetOutputMode() == DefaultSettings.Vector)
                    {
                        int pathCount = 0;
                        try
                        {
                            try
                            {
                                uint countSize = (uint)Marshal.SizeOf(typeof(int));
                                buffer = Marshal.AllocHGlobal((int)countSize);
                                ReadPipe(stdOutRead, buffer, countSize, context.GetTimeout());
                                pathCount = Marshal.ReadInt32(buffer);
                            }
                            catch
                            {
                                throw new Exception(PdfDocumentControl.DecryptString("", 14));
                            }
                        }
                        finally
                        {
                            if (buffer != IntPtr.Zero)
                            {
                                Marshal.FreeHGlobal(buffer);
                                buffer = IntPtr.Zero;
                            }
                        }

                        paths = new CoordinateReader[pathCount];
                        for (int i = 0; i < pathCount; i++)
                        {
                            paths[i] = new CoordinateReader(new double[0]);
                        }

                        if (pathCount > 0)
                        {
                            int[] lengths = new int[pathCount];
                            try
                            {
                                try
                                {
                                    uint lengthsSize = (uint)(pathCount * Marshal.SizeOf(typeof(int)));
                                    buffer = Marshal.AllocHGlobal((int)lengthsSize);
                                    ReadPipe(stdOutRead, buffer, lengthsSize, context.GetTimeout());
                                    Marshal.Copy(buffer, lengths, 0, pathCount);
                                }
                                catch
                                {
                                    throw new Exception(PdfDocumentControl.DecryptString("", 14));
                                }
                            }
                            finally
                            {
                                if (buffer != IntPtr.Zero)
                                {
                                    Marshal.FreeHGlobal(buffer);
                                    buffer = IntPtr.Zero;
                                }
                            }

                            int totalLength = 0;
                            for (int j = 0; j < pathCount; j++)
                            {
                                totalLength += lengths[j];
                            }

                            if (totalLength > 0)
                            {
                                try
                                {
                                    try
                                    {
                                        uint valuesSize = (uint)(totalLength * Marshal.SizeOf(typeof(double)));
                                        buffer = Marshal.AllocHGlobal((int)valuesSize);
                                        ReadPipe(stdOutRead, buffer, valuesSize, context.GetTimeout());
                                        IntPtr position = buffer;
                                        for (int k = 0; k < pathCount; k++)
                                        {
                                            int length = lengths[k];
                                            double[] values = new double[length];
                                            if (length > 0)
                                            {
                                                Marshal.Copy(position, values, 0, length);
                                            }
                                            paths[k] = new CoordinateReader(values);
                                            position = new IntPtr(position.ToInt64() + length * Marshal.SizeOf(typeof(double)));
                                        }
                                    }
                                    catch
                                    {
                                        throw new Exception(PdfDocumentControl.DecryptString("", 14));
                                    }
                                }
                                finally
                                {
                                    if (buffer != IntPtr.Zero)
                                    {
                                        Marshal.FreeHGlobal(buffer);
                                        buffer = IntPtr.Zero;
                                    }
                                }
                            }
                        }
                    }

                    ConvertedPage page = new ConvertedPage(data, width, height, new PathIterator(paths));
                    tempObjects.Add(page);
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(string.Format(PdfDocumentControl.DecryptString("", 14), ex.Message));
                    failed = true;
                    if (data != null)
                    {
                        data.Dispose();
                        data = null;
                    }
                    NativeMethods.CloseHandle(stdOutRead);
                    stdOutRead = IntPtr.Zero;
                    if (process != null)
                    {
                        try { process.Kill(); } catch { }
                        try { process.Close(); } catch { }
                        process = null;
                    }
                    return;
                }
            }
        }

        private void ReadPipe(IntPtr handle, IntPtr target, uint size, uint timeout)
        {
            PipeReader reader = new PipeReader(handle, target, size);
            Thread thread = new Thread(new ThreadStart(reader.ReadAll));
            thread.Start();
            if (!thread.Join((int)timeout))
            {
                try
                {
                    // ending the child ends the read, which may not be aborted, before the caller frees the buffer
                    process.Kill();
                    thread.Abort();
                }
                catch
                {
                }
                thread.Join();
                throw new Exception(PdfDocumentControl.DecryptString("", 18));
            }
            if (reader.Failed)
            {
                throw new Exception(string.Format(PdfDocumentControl.DecryptString("", 18), reader.ErrorText));
            }
        }

        private void ReadPipe(IntPtr handle, MemoryStream target, uint size, uint timeout)
        {
            PipeReader reader = new PipeReader(handle, target, size);
            Thread thread = new Thread(new ThreadStart(reader.ReadAll));
            thread.Start();
            if (!thread.Join((int)timeout))
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
                throw new Exception(PdfDocumentControl.DecryptString("", 6));
            }
            if (reader.Failed)
            {
                throw new Exception(string.Format(PdfDocumentControl.DecryptString("", 6), reader.ErrorText));
            }
        }

        private void WritePipe(IntPtr handle, IntPtr source, uint size, uint timeout)
        {
            PipeWriter writer = new PipeWriter(handle, source, size);
            Thread thread = new Thread(new ThreadStart(writer.WriteAll));
            thread.Start();
            if (!thread.Join((int)timeout))
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
                throw new Exception(PdfDocumentControl.DecryptString("", 7));
            }
            if (writer.Failed)
            {
                throw new Exception(string.Format(PdfDocumentControl.DecryptString("", 7), writer.ErrorText));
            }
        }

        private class PipeReader
        {
            private MemoryStream stream;
            private uint size;
            private bool failed;
            private string errorText;
            private IntPtr handle = IntPtr.Zero;
            private IntPtr target = IntPtr.Zero;

            public PipeReader(IntPtr handle, IntPtr target, uint size)
            {
                this.handle = handle;
                this.target = target;
                this.size = size;
            }

            public PipeReader(IntPtr handle, MemoryStream stream, uint size)
            {
                this.handle = handle;
                this.stream = stream;
                this.size = size;
            }

            public bool Failed
            {
                get { return failed; }
            }

            public string ErrorText
            {
                get { return errorText; }
            }

            public void ReadAll()
            {
                uint total = 0u;
                uint bytesRead = 0u;
                int result = 0;

                if (stream == null)
                {
                    while (total < size)
                    {
                        uint chunk = size - total < PipeBufferSize ? size - total : PipeBufferSize;
                        result = NativeMethods.ReadFile(handle, new IntPtr(target.ToInt64() + total), chunk, out bytesRead, IntPtr.Zero);
                        if (result == 0)
                        {
                            failed = true;
                            uint error = NativeMethods.GetLastError();
                            errorText = string.Format(PdfDocumentControl.DecryptString("", 0), error);
                            return;
                        }
                        if (bytesRead == 0u)
                        {
                            failed = true;
                            errorText = PdfDocumentControl.DecryptString("", 0);
                            return;
                        }
                        total += bytesRead;
                    }
                    return;
                }

                IntPtr chunkBuffer = IntPtr.Zero;
                byte[] bytes = null;
                try
                {
                    try
                    {
                        chunkBuffer = Marshal.AllocHGlobal((int)PipeBufferSize);
                        bytes = new byte[PipeBufferSize];
                        while (total < size)
                        {
                            uint chunk = size - total < PipeBufferSize ? size - total : PipeBufferSize;
                            result = NativeMethods.ReadFile(handle, chunkBuffer, chunk, out bytesRead, IntPtr.Zero);
                            if (result == 0)
                            {
                                failed = true;
                                uint error = NativeMethods.GetLastError();
                                errorText = string.Format(PdfDocumentControl.DecryptString("", 0), error);
                                return;
                            }
                            if (bytesRead == 0u)
                            {
                                failed = true;
                                errorText = PdfDocumentControl.DecryptString("", 0);
                                return;
                            }
                            Marshal.Copy(chunkBuffer, bytes, 0, (int)bytesRead);
                            stream.Write(bytes, 0, (int)bytesRead);
                            total += bytesRead;
                        }
                        stream.Position = 0L;
                    }
                    catch (Exception ex)
                    {
                        failed = true;
                        errorText = string.Format(PdfDocumentControl.DecryptString("", 0), ex.Message);
                        return;
                    }
                }
                finally
                {
                    if (chunkBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(chunkBuffer);
                        chunkBuffer = IntPtr.Zero;
                    }
                    bytes = null;
                }
            }
        }

        private class PipeWriter
        {
            private uint size;
            private bool failed;
            private string errorText;
            private IntPtr handle = IntPtr.Zero;
            private IntPtr source = IntPtr.Zero;

            public PipeWriter(IntPtr handle, IntPtr source, uint size)
            {
                this.handle = handle;
                this.source = source;
                this.size = size;
            }

            public bool Failed
            {
                get { return failed; }
            }

            public string ErrorText
            {
                get { return errorText; }
            }

            public void WriteAll()
            {
                uint total = 0u;
                uint written = 0u;
                int result = 0;
                while (total < size)
                {
                    uint chunk = size - total < PipeBufferSize ? size - total : PipeBufferSize;
                    result = NativeMethods.WriteFile(handle, new IntPtr(source.ToInt64() + total), chunk, out written, IntPtr.Zero);
                    if (result == 0)
                    {
                        failed = true;
                        uint error = NativeMethods.GetLastError();
                        errorText = string.Format(PdfDocumentControl.DecryptString("", 1), error);
                        return;
                    }
                    total += written;
                }
            }
        }
    }
}
