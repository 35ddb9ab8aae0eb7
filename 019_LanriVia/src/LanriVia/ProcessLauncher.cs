using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Principal;
using DradaVexPdf;

namespace LanriVia
{
    internal partial class ProcessLauncher
    {
        const uint PIPE_BUFFER_SIZE = 8 * 1024 * 1024;
        const uint HANDLE_FLAG_INHERIT = 0x00000001;
        const uint STARTF_USESTDHANDLES = 0x00000100;
        const uint CREATE_NO_WINDOW = 0x08000000;
        const uint LOGON_WITH_PROFILE = 1;
        const uint LOGON32_LOGON_INTERACTIVE = 2;
        const uint LOGON32_PROVIDER_DEFAULT = 0;
        const uint GENERIC_ALL = 0x10000000;
        const int SECURITY_IMPERSONATION = 2;
        const int TOKEN_PRIMARY = 1;

        ConversionRequest conversionParameters = null;

        bool error = false;
        string exceptionMessage = string.Empty;
        string helperPath = string.Empty;

        public IntPtr StdinRead = IntPtr.Zero;
        public IntPtr StdinWrite = IntPtr.Zero;
        public IntPtr StdoutRead = IntPtr.Zero;
        public IntPtr StdoutWrite = IntPtr.Zero;

        public static Hashtable ErrorMessages;

        static object lockObj;
        Process helperProcess = null;

        static ProcessLauncher()
        {
            lockObj = new object();
            ErrorMessages = new Hashtable();
            ErrorMessages[0u] = HtmlToPdf.Resources.GetResString("ConversionExitCode0");
            ErrorMessages[1u] = HtmlToPdf.Resources.GetResString("ConversionExitCode1");
            ErrorMessages[2u] = HtmlToPdf.Resources.GetResString("ConversionExitCode2");
            ErrorMessages[3u] = HtmlToPdf.Resources.GetResString("ConversionExitCode3");
            ErrorMessages[4u] = HtmlToPdf.Resources.GetResString("ConversionExitCode4");
            ErrorMessages[5u] = HtmlToPdf.Resources.GetResString("ConversionExitCode5");
            ErrorMessages[6u] = HtmlToPdf.Resources.GetResString("ConversionExitCode6");
            ErrorMessages[7u] = HtmlToPdf.Resources.GetResString("ConversionExitCode7");
            ErrorMessages[8u] = HtmlToPdf.Resources.GetResString("ConversionExitCode8");
            ErrorMessages[100u] = HtmlToPdf.Resources.GetResString("ConversionExitCode100");
            ErrorMessages[101u] = HtmlToPdf.Resources.GetResString("ConversionExitCode101");
            ErrorMessages[102u] = HtmlToPdf.Resources.GetResString("ConversionExitCode102");
        }

        public ProcessLauncher(ConversionRequest conversionParameters)
        {
            this.conversionParameters = conversionParameters;
            if (conversionParameters.SourceUri != null)
            {
                this.helperPath = conversionParameters.SourceUri;
            }
            else
            {
                Uri helperUri;
                try
                {
                    helperUri = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                }
                catch
                {
                    throw new Exception(HtmlToPdf.Resources.GetResString("ConversionHelperUriException"));
                }

                string helperAssemblyFolder;
                try
                {
                    // get the helper executable folder
                    helperAssemblyFolder = Path.GetDirectoryName(helperUri.LocalPath);
                    if (helperAssemblyFolder == null || helperAssemblyFolder == string.Empty)
                    {                        
                        // something went wrong return an error
                        throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionHelperFolderException"), helperUri.LocalPath));
                    }
                }
                catch (Exception exc)
                {                    
                    // something went wrong return an error
                    throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionHelperFolderException"), exc.Message));
                }

                this.helperPath = Path.Combine(helperAssemblyFolder, conversionParameters.OwnerName);
            }            
        }

        public void Start()
        {
            error = false;

            try
            {
                int processId = 0;

                lock (lockObj)
                {
                    NativeMethods.SecurityAttributes saAttr = new NativeMethods.SecurityAttributes();
                    saAttr.nLength = (uint)Marshal.SizeOf(saAttr);
                    saAttr.bInheritHandle = 1;
                    saAttr.pSecurityDescriptor = IntPtr.Zero;

                    // Create the pipe for the child process's STDIN. 
                    if (NativeMethods.CreatePipe(out StdinRead, out StdinWrite, ref saAttr, PIPE_BUFFER_SIZE) == 0)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionParentInputPipeException"), NativeMethods.GetLastError());
                        error = true;
                        return;
                    }

                    // Create the pipe for the child process's STDOUT. 
                    if (NativeMethods.CreatePipe(out StdoutRead, out StdoutWrite, ref saAttr, PIPE_BUFFER_SIZE) == 0)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionParentOutputPipeException"), NativeMethods.GetLastError());
                        error = true;
                        NativeMethods.CloseHandle(StdinRead);
                        StdinRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdinWrite);
                        StdinWrite = IntPtr.Zero;
                        return;
                    }

                    // Ensure the write handle to the child's STDIN pipe and the read handle to the child's STDOUT pipe are not inherited.
                    if (NativeMethods.SetHandleInformation(StdinWrite, HANDLE_FLAG_INHERIT, 0) == 0 || NativeMethods.SetHandleInformation(StdoutRead, HANDLE_FLAG_INHERIT, 0) == 0)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionParentInputPipeHInfoException"), NativeMethods.GetLastError());
                        error = true;
                        NativeMethods.CloseHandle(StdinRead);
                        StdinRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdinWrite);
                        StdinWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutRead);
                        StdoutRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutWrite);
                        StdoutWrite = IntPtr.Zero;
                        return;
                    }

                    // Set up the start up info structure.
                    NativeMethods.StartupInfo startUpInfo = new NativeMethods.StartupInfo();
                    startUpInfo.cb = (uint)Marshal.SizeOf(startUpInfo);
                    startUpInfo.hStdOutput = StdoutWrite;
                    startUpInfo.hStdInput = StdinRead;
                    startUpInfo.dwFlags |= STARTF_USESTDHANDLES;

                    NativeMethods.ProcessInformation pInfo = new NativeMethods.ProcessInformation();
                    bool success = false;
                    uint lastError = 0;

                    // get if the separate process must run as another user
                    bool runAsAnotherUser = conversionParameters.Options.RunAsAnotherUser;
                    string userName = conversionParameters.Options.UserName;
                    string userDomain = conversionParameters.Options.UserDomain;
                    string userPassword = conversionParameters.Options.UserPassword;
                    bool loadUserProfile = conversionParameters.Options.LoadUserProfile;

                    if (userName != null && userName.Length > 0)
                    {
                        if (loadUserProfile)
                        {
                            success = NativeMethods.CreateProcessWithLogonW(userName, userDomain, userPassword, LOGON_WITH_PROFILE, helperPath, null, CREATE_NO_WINDOW, IntPtr.Zero, null, ref startUpInfo, out pInfo) != 0;
                            if (!success)
                                lastError = NativeMethods.GetLastError();
                        }
                        else
                        {
                            // Start the child process under another windows user account
                            IntPtr logonToken = new IntPtr(0);
                            if (NativeMethods.LogonUser(userName, userDomain, userPassword, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out logonToken) == 0)
                            {
                                exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionLogonUserException"), NativeMethods.GetLastError());
                                error = true;
                                NativeMethods.CloseHandle(StdinRead);
                                StdinRead = IntPtr.Zero;
                                NativeMethods.CloseHandle(StdinWrite);
                                StdinWrite = IntPtr.Zero;
                                NativeMethods.CloseHandle(StdoutRead);
                                StdoutRead = IntPtr.Zero;
                                NativeMethods.CloseHandle(StdoutWrite);
                                StdoutWrite = IntPtr.Zero;
                                return;
                            }

                            success = NativeMethods.CreateProcessAsUser(logonToken, helperPath, null, IntPtr.Zero, IntPtr.Zero, 1, CREATE_NO_WINDOW, IntPtr.Zero, null, ref startUpInfo, out pInfo) != 0;
                            if (!success)
                                lastError = NativeMethods.GetLastError();

                            NativeMethods.CloseHandle(logonToken);
                        }
                    }
                    else if (runAsAnotherUser)
                    {
                        IntPtr hUserTokenDup = new IntPtr(0);

                        // Retrieve logon token for the current user.
                        IntPtr pToken = WindowsIdentity.GetCurrent().Token;

                        saAttr = new NativeMethods.SecurityAttributes();
                        saAttr.nLength = (uint)Marshal.SizeOf(saAttr);
                        saAttr.bInheritHandle = 1;
                        saAttr.pSecurityDescriptor = IntPtr.Zero;

                        if (NativeMethods.DuplicateTokenEx(pToken, GENERIC_ALL, ref saAttr, SECURITY_IMPERSONATION, TOKEN_PRIMARY, ref hUserTokenDup) == 0)                           
                        {
                            exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionDuplicateUserTokenException"), NativeMethods.GetLastError());
                            error = true;
                            NativeMethods.CloseHandle(StdinRead);
                            StdinRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(StdinWrite);
                            StdinWrite = IntPtr.Zero;
                            NativeMethods.CloseHandle(StdoutRead);
                            StdoutRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(StdoutWrite);
                            StdoutWrite = IntPtr.Zero;
                            return;
                        }

                        success = NativeMethods.CreateProcessAsUser(hUserTokenDup, helperPath, null, IntPtr.Zero, IntPtr.Zero, 1, CREATE_NO_WINDOW, IntPtr.Zero, null, ref startUpInfo, out pInfo) != 0;
                        if (!success)
                            lastError = NativeMethods.GetLastError();

                        NativeMethods.CloseHandle(hUserTokenDup);
                    }
                    else
                    {
                        success = NativeMethods.CreateProcess(helperPath, null, IntPtr.Zero, IntPtr.Zero, 1, CREATE_NO_WINDOW, IntPtr.Zero, null, ref startUpInfo, out pInfo) != 0;
                        if (!success)
                            lastError = NativeMethods.GetLastError();
                    }

                    if (!success)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionCreateProcessException"), lastError, conversionParameters.OwnerName);
                        error = true;
                        NativeMethods.CloseHandle(StdinRead);
                        StdinRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdinWrite);
                        StdinWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutRead);
                        StdoutRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutWrite);
                        StdoutWrite = IntPtr.Zero;
                        return;
                    }

                    processId = (int)pInfo.dwProcessId;

                    if (NativeMethods.CloseHandle(StdinRead) == 0)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionCloseInputPipeException"));
                        error = true;
                        NativeMethods.CloseHandle(StdinWrite);
                        StdinWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutRead);
                        StdoutRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutWrite);
                        StdoutWrite = IntPtr.Zero;
                        return;
                    }
                    StdinRead = IntPtr.Zero;

                    if (NativeMethods.CloseHandle(StdoutWrite) == 0)
                    {
                        exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionCloseOutputPipeException"));
                        error = true;
                        NativeMethods.CloseHandle(StdinWrite);
                        StdinWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(StdoutRead);
                        StdoutRead = IntPtr.Zero;
                        return;
                    }
                    StdoutWrite = IntPtr.Zero;

                    // Close process and thread handles. 
                    NativeMethods.CloseHandle(pInfo.hProcess);
                    NativeMethods.CloseHandle(pInfo.hThread);
                }

                if (error)
                {
                    NativeMethods.CloseHandle(StdinWrite);
                    NativeMethods.CloseHandle(StdoutRead);
                    return;
                }

                helperProcess = null;
                try
                {
                    helperProcess = Process.GetProcessById(processId);
                }
                catch
                {
                }

                if (helperProcess == null)
                {
                    exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionHelperProcessNotFoundException"));
                    error = true;
                    NativeMethods.CloseHandle(StdinWrite);
                    NativeMethods.CloseHandle(StdoutRead);
                }
            }
            catch (Exception exc)
            {
                exceptionMessage = string.Format(HtmlToPdf.Resources.GetResString("ConversionMainException"), exc.Message);
                error = true;
                try
                {
                    CloseHandlesInException();
                }
                catch
                {

                }
            }
        }

        public void Communicate(IntPtr handle, IntPtr buffer, uint numBytes, uint timeout)
        {
            // use a thread so we can put a timeout on the operation
            StreamWorker thq = new StreamWorker(handle, buffer, numBytes);
            Thread thrTemp = new Thread(thq.DoWorkHelper);

            thrTemp.Start();

            if (!thrTemp.Join((int)timeout))
            {
                try
                {
                    // ending the helper ends the read, which may not be aborted, before the caller frees the buffer
                    helperProcess.Kill();
                    thrTemp.Abort();
                }
                catch
                {

                }
                thrTemp.Join();

                throw new Exception(HtmlToPdf.Resources.GetResString("ConversionWriteToPipeException"));
            }

            if (thq.IsCompleted)
            {
                throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionPipeTransferException"), thq.Result));
            }
        }

        public void Communicate(IntPtr handle, MemoryStream stream, uint numBytes, uint timeout)
        {
            // use a thread so we can put a timeout on the operation
            StreamWorker thq = new StreamWorker(handle, stream, numBytes);
            Thread thrTemp = new Thread(thq.DoWorkHelper);

            thrTemp.Start();

            if (!thrTemp.Join((int)timeout))
            {
                try
                {
                    thrTemp.Abort();
                }
                catch
                {

                }

                throw new Exception(HtmlToPdf.Resources.GetResString("ConversionWriteToPipeException"));
            }

            if (thq.IsCompleted)
            {
                throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionPipeTransferException"), thq.Result));
            }
        }

        public void WaitForExit(IntPtr handle, IntPtr buffer, uint numBytes, uint timeout)
        {
            // use a thread so we can put a timeout on the operation
            BufferWorker thq = new BufferWorker(handle, buffer, numBytes);
            Thread thrTemp = new Thread(thq.DoWorkHelper);

            thrTemp.Start();

            if (!thrTemp.Join((int)timeout))
            {
                try
                {
                    thrTemp.Abort();
                }
                catch
                {

                }

                throw new Exception(HtmlToPdf.Resources.GetResString("ConversionWriteToPipeException"));
            }

            if (thq.IsCompleted)
            {
                throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionPipeTransferException"), thq.Result));
            }
        }

        public void Communicate(IntPtr handle, byte[] data, uint numBytes, uint timeout)
        {
            // use a thread so we can put a timeout on the operation
            BufferWorker thq = new BufferWorker(handle, data, numBytes);
            Thread thrTemp = new Thread(thq.DoWorkHelper);

            thrTemp.Start();

            if (!thrTemp.Join((int)timeout))
            {
                try
                {
                    thrTemp.Abort();
                }
                catch
                {

                }

                throw new Exception(HtmlToPdf.Resources.GetResString("ConversionWriteToPipeException"));
            }

            if (thq.IsCompleted)
            {
                throw new Exception(string.Format(HtmlToPdf.Resources.GetResString("ConversionPipeTransferException"), thq.Result));
            }
        }

        public void Kill()
        {
            CloseHandlesInException();

            if (helperProcess == null)
                return;

            try
            {
                helperProcess.Kill();
            }
            catch
            {
            }

            try
            {
                helperProcess.Close();
            }
            catch
            {
            }

            helperProcess = null;
        }

        void CloseHandlesInException()
        {
            if (StdinRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(StdinRead);
                StdinRead = IntPtr.Zero;
            }

            if (StdinWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(StdinWrite);
                StdinWrite = IntPtr.Zero;
            }

            if (StdoutRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(StdoutRead);
                StdoutRead = IntPtr.Zero;
            }

            if (StdoutWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(StdoutWrite);
                StdoutWrite = IntPtr.Zero;
            }
        }

        public bool HasFailed
        {
            get { return error; }
        }

        public string ErrorMessage
        {
            get { return exceptionMessage; }
        }

        private partial class StreamWorker
        {
            MemoryStream inputMemoryStream;
            uint numBytes;
            bool pipeError;
            string exceptionMessage;
            IntPtr handle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;

            public StreamWorker(IntPtr handle, IntPtr buffer, uint numBytes)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.numBytes = numBytes;
            }

            public StreamWorker(IntPtr handle, MemoryStream inputStream, uint numBytes)
            {
                this.handle = handle;
                this.inputMemoryStream = inputStream;
                this.numBytes = numBytes;
            }

            // reads numBytes from the pipe into the buffer or the stream
            public void DoWorkHelper()
            {
                uint totalRead = 0;
                uint bytesRead = 0;
                uint chunkSize;
                IntPtr chunkBuffer = IntPtr.Zero;

                try
                {
                    byte[] managedBuffer = inputMemoryStream != null ? new byte[PIPE_BUFFER_SIZE] : null;
                    if (inputMemoryStream != null)
                        chunkBuffer = Marshal.AllocHGlobal((int)PIPE_BUFFER_SIZE);

                    while (totalRead < numBytes)
                    {
                        chunkSize = numBytes - totalRead < PIPE_BUFFER_SIZE ? numBytes - totalRead : PIPE_BUFFER_SIZE;
                        IntPtr target = inputMemoryStream != null ? chunkBuffer : new IntPtr(buffer.ToInt64() + totalRead);

                        if (NativeMethods.ReadFile(handle, target, chunkSize, out bytesRead, IntPtr.Zero) == 0)
                        {
                            pipeError = true;
                            exceptionMessage = string.Format("ReadFile() from std out pipe failed. {0}", NativeMethods.GetLastError());
                            return;
                        }

                        if (bytesRead == 0)
                        {
                            pipeError = true;
                            exceptionMessage = "ReadFile() from std out pipe read no data.";
                            return;
                        }

                        if (inputMemoryStream != null)
                        {
                            Marshal.Copy(chunkBuffer, managedBuffer, 0, (int)bytesRead);
                            inputMemoryStream.Write(managedBuffer, 0, (int)bytesRead);
                        }

                        totalRead += bytesRead;
                    }

                    if (inputMemoryStream != null)
                        inputMemoryStream.Position = 0;
                }
                catch (Exception exc)
                {
                    pipeError = true;
                    exceptionMessage = exc.Message;
                }
                finally
                {
                    if (chunkBuffer != IntPtr.Zero)
                        Marshal.FreeHGlobal(chunkBuffer);
                }
            }

            public bool IsCompleted
            {
                get { return pipeError; }
            }

            public string Result
            {
                get { return exceptionMessage; }
            }
        }

        private partial class BufferWorker
        {
            byte[] inputData;
            uint numBytes;
            bool pipeError;
            string exceptionMessage;
            IntPtr handle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;

            public BufferWorker(IntPtr handle, IntPtr buffer, uint numBytes)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.numBytes = numBytes;
            }

            public BufferWorker(IntPtr handle, byte[] inputData, uint numBytes)
            {
                this.handle = handle;
                this.inputData = inputData;
                this.numBytes = numBytes;
            }

            // writes numBytes of the buffer or of the data to the pipe
            public void DoWorkHelper()
            {
                uint totalWritten = 0;
                uint bytesWritten = 0;
                uint chunkSize;
                IntPtr chunkBuffer = IntPtr.Zero;

                try
                {
                    if (inputData != null)
                        chunkBuffer = Marshal.AllocHGlobal((int)PIPE_BUFFER_SIZE);

                    while (totalWritten < numBytes)
                    {
                        chunkSize = numBytes - totalWritten < PIPE_BUFFER_SIZE ? numBytes - totalWritten : PIPE_BUFFER_SIZE;
                        IntPtr source;
                        if (inputData != null)
                        {
                            Marshal.Copy(inputData, (int)totalWritten, chunkBuffer, (int)chunkSize);
                            source = chunkBuffer;
                        }
                        else
                        {
                            source = new IntPtr(buffer.ToInt64() + totalWritten);
                        }

                        if (NativeMethods.WriteFile(handle, source, chunkSize, out bytesWritten, IntPtr.Zero) == 0)
                        {
                            pipeError = true;
                            exceptionMessage = string.Format("WriteFile() to std in pipe failed. {0}", NativeMethods.GetLastError());
                            return;
                        }

                        totalWritten += bytesWritten;
                    }
                }
                catch (Exception exc)
                {
                    pipeError = true;
                    exceptionMessage = exc.Message;
                }
                finally
                {
                    if (chunkBuffer != IntPtr.Zero)
                        Marshal.FreeHGlobal(chunkBuffer);
                }
            }

            public bool IsCompleted
            {
                get { return pipeError; }
            }

            public string Result
            {
                get { return exceptionMessage; }
            }
        }
    }
}
