/*
 * Starts a child process whose standard input and output are redirected through anonymous pipes,
 * optionally under another account, and moves bytes through those pipes with per-call timeouts.
 * The constructor fixes the command line. Launch creates the pipes and the process, and leaves the
 * parent holding the input write end and the output read end in public fields. Read and Write each
 * run an OutputReader or InputWriter pump on a worker thread and wait for it with a timeout.
 * Launch reports failures through HasFailed and ErrorMessage instead of throwing, while Read and
 * Write throw on timeout or pump failure; Shutdown closes whatever pipe handles are still set and
 * kills the child.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Diagnostics;
using System.IO;

namespace LanriVia
{
    /// <summary>
    /// Owns one child process and the four pipe handles that connect it to this process; the static
    /// lock serialises Launch across all instances.
    /// </summary>
    internal class ProcessLauncher
    {
        /// <summary>
        /// Upper bound for a single ReadFile or WriteFile call and the size of the pump staging
        /// buffers: 8 * 1024 * 1024 = 8,388,608 bytes. It is also passed to CreatePipe as the
        /// suggested pipe buffer size.
        /// </summary>
        private const int BufferSize = 8 * 1024 * 1024;
        /// <summary>
        /// Win32 flag values used by SetHandleInformation, STARTUPINFO.dwFlags, the
        /// process-creation calls, LogonUser and DuplicateTokenEx.
        /// </summary>
        private const uint HandleFlagInherit = 1;
        private const uint StartfUseStdHandles = 0x100;
        /// <summary>
        /// Lets a console child run without opening a console window.
        /// </summary>
        private const uint CreateNoWindow = 0x08000000;
        private const uint LogonWithProfile = 1;
        private const uint Logon32LogonInteractive = 2;
        private const uint Logon32ProviderDefault = 0;
        private const uint GenericAll = 0x10000000;
        /// <summary>
        /// DuplicateTokenEx is asked for a primary token, because CreateProcessAsUser needs a
        /// primary token rather than an impersonation token.
        /// </summary>
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;

        /// <summary>
        /// Launch sets this on every failure path; Launch resets it but never clears errorMessage,
        /// so errorMessage keeps the text of the last failure.
        /// </summary>
        private bool hasFailed;
        private string errorMessage = string.Empty;
        private PageSource pageSource;
        private string commandLine = string.Empty;

        /// <summary>
        /// Obtained by process id after creation, and used only to kill the child in Shutdown and
        /// on a read timeout.
        /// </summary>
        private Process process;

        /// <summary>
        /// Parent and child ends of the two pipes. After a successful Launch only StdInputWrite and
        /// StdOutputRead are still non-zero, and these are the parent's ends. A zero value means
        /// the handle is not open.
        /// </summary>
        public nint StdInputRead = IntPtr.Zero;
        public nint StdInputWrite = IntPtr.Zero;
        public nint StdOutputRead = IntPtr.Zero;
        public nint StdOutputWrite = IntPtr.Zero;

        /// <summary>
        /// Uses the source's Content as the whole command line when it is not null; otherwise
        /// builds a path next to the executing assembly from BaseUrl. Failures throw here rather
        /// than setting hasFailed.
        /// </summary>
        public ProcessLauncher(PageSource source)
        {
            this.pageSource = source;

            Uri location;
            string directory;
            if (this.pageSource.Content() == null)
            {
                try
                {
                    location = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                }
                catch
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }

                try
                {
                    directory = System.IO.Path.GetDirectoryName(location.LocalPath);

                    // Example: LocalPath C:\app\x.dll gives directory C:\app. A root path yields
                    // null, and this throw is caught just below and wrapped again with its own
                    // message.
                    if (directory == null || directory == string.Empty)
                        throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), 
                            location.LocalPath));
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), ex.Message));
                }
            }
            else
            {
                // The content is used verbatim and the assembly lookup is skipped.
                this.commandLine = this.pageSource.Content();
                return;
            }

            // Example: directory C:\app and BaseUrl tool.exe give C:\app\tool.exe. If BaseUrl is
            // already rooted, Path.Combine returns it unchanged.
            this.commandLine = System.IO.Path.Combine(directory, source.BaseUrl());
        }

        /// <summary>
        /// Keys are boxed uint values. A lookup must also use a uint, because a boxed int 0 does
        /// not equal a boxed uint 0 under Hashtable's Equals comparison.
        /// </summary>
        public static System.Collections.Hashtable ErrorMessages = new System.Collections.Hashtable();
        /// <summary>
        /// Static, so one lock is shared by every ProcessLauncher in the process.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Runs once, before the first use of the class, and fills ErrorMessages with codes 0 to 8
        /// and 100 to 102.
        /// </summary>
        static ProcessLauncher()
        {
            ErrorMessages[(uint)0] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)1] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)2] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)3] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)4] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)5] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)6] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)7] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)8] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)100] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)101] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
            ErrorMessages[(uint)102] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17);
        }

        /// <summary>
        /// Closes every non-zero pipe handle first, then kills and releases the child. The handle
        /// fields are not reset to zero here.
        /// </summary>
        public void Shutdown()
        {
            if (this.StdInputRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(this.StdInputRead);
            }
            if (this.StdInputWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(this.StdInputWrite);
            }
            if (this.StdOutputRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(this.StdOutputRead);
            }
            if (this.StdOutputWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(this.StdOutputWrite);
            }
            //end process
            if (this.process == null)
                return;
            // Kill throws if the child has already exited; that is ignored, so Close and the reset
            // still run.
            try
            {
                this.process.Kill();
            }
            catch
            {
            }
            try
            {
                this.process.Close();
            }
            catch
            {
            }
            this.process = null;
        }

        /// <summary>
        /// Creates both pipes, starts the child with its stdin and stdout bound to the child ends,
        /// closes those ends in the parent, and attaches a Process by id. Each failure path closes
        /// the handles opened so far, zeroes their fields, sets errorMessage and hasFailed, and
        /// returns.
        /// </summary>
        public void Launch()
        {
            hasFailed = false;
            try
            {
                int processId = 0;

                // Inheritable handles exist between CreatePipe and the closing of the child ends.
                // The lock keeps another Launch from starting a child that would inherit this
                // launch's pipes.
                lock (syncRoot)
                {
                    NativeMethods.SecurityAttributes securityAttributes;

                    //create process pipes
                    securityAttributes = new NativeMethods.SecurityAttributes();
                    // Win32 requires nLength to hold the structure size.
                    securityAttributes.nLength = (uint)Marshal.SizeOf(securityAttributes);
                    // Both ends of each pipe start inheritable; the parent ends are made
                    // non-inheritable just below.
                    securityAttributes.bInheritHandle = 1;
                    securityAttributes.lpSecurityDescriptor = IntPtr.Zero;

                    //create pipe to provide input to the process - pipe from parent to child
                    if (NativeMethods.CreatePipe(out this.StdInputRead, out this.StdInputWrite, ref securityAttributes, BufferSize) == 0)
                    {
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), NativeMethods.GetLastError());
                        this.hasFailed = true;
                        return;
                    }
                    //create pipe to get result from the process - pipe from child to parent
                    if (NativeMethods.CreatePipe(out this.StdOutputRead, out this.StdOutputWrite, ref securityAttributes, BufferSize) == 0)
                    {
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), NativeMethods.GetLastError());
                        this.hasFailed = true;
                        NativeMethods.CloseHandle(this.StdInputRead);
                        this.StdInputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdInputWrite);
                        this.StdInputWrite = IntPtr.Zero;
                        return;
                    }

                    //do not let child process to inherit the handles
                    if (NativeMethods.SetHandleInformation(this.StdInputWrite, HandleFlagInherit, 0) == 0 ||
                        NativeMethods.SetHandleInformation(this.StdOutputRead, HandleFlagInherit, 0) == 0)
                    {
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), NativeMethods.GetLastError());
                        this.hasFailed = true;
                        NativeMethods.CloseHandle(this.StdInputRead);
                        this.StdInputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdInputWrite);
                        this.StdInputWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputRead);
                        this.StdOutputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputWrite);
                        this.StdOutputWrite = IntPtr.Zero;
                        return;
                    }

                    // create process
                    NativeMethods.StartupInfo startupInfo = new NativeMethods.StartupInfo();

                    // cb must hold the structure size. hStdError is left zero.
                    startupInfo.cb = (uint)Marshal.SizeOf(startupInfo);
                    startupInfo.hStdOutput = this.StdOutputWrite;
                    startupInfo.hStdInput = this.StdInputRead;
                    // Without this flag the child ignores hStdInput and hStdOutput.
                    startupInfo.dwFlags |= StartfUseStdHandles;

                    NativeMethods.ProcessInformation processInfo = new NativeMethods.ProcessInformation();

                    bool processCreated = false;
                    uint lastError = 0;

                    // An explicit user name takes precedence over UseCurrentIdentity; with neither
                    // set, the child runs as the current process identity.
                    bool useCurrentIdentity = pageSource.Options().UseCurrentIdentity();
                    string userName = pageSource.Options().UserName();
                    string domain = pageSource.Options().Domain();
                    string password = pageSource.Options().Password();
                    bool logonWithProfile = pageSource.Options().LogonWithProfile();

                    if (userName != null && userName.Length > 0)
                    {
                        if (logonWithProfile)
                        {
                            // CreateProcessWithLogonW has no inherit-handles argument; the pipe
                            // handles reach the child through STARTUPINFO.
                            processCreated = (NativeMethods.CreateProcessWithLogonW(userName, domain, password,
                                LogonWithProfile, commandLine, null,
                                CreateNoWindow, IntPtr.Zero,
                                null, ref startupInfo,
                                out processInfo) != 0);
                            // The error code is captured at once, because later Win32 calls such
                            // as CloseHandle can overwrite it.
                            if (!processCreated)
                                lastError = NativeMethods.GetLastError();
                        }
                        else
                        {
                            nint logonToken = IntPtr.Zero;

                            // An interactive logon gives a primary token that can be passed
                            // straight to CreateProcessAsUser.
                            if (NativeMethods.LogonUser(userName, domain, password, Logon32LogonInteractive, Logon32ProviderDefault, out logonToken) == 0)
                            {
                                this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), NativeMethods.GetLastError());
                                this.hasFailed = true;
                                NativeMethods.CloseHandle(this.StdInputRead);
                                this.StdInputRead = IntPtr.Zero;
                                NativeMethods.CloseHandle(this.StdInputWrite);
                                this.StdInputWrite = IntPtr.Zero;
                                NativeMethods.CloseHandle(this.StdOutputRead);
                                this.StdOutputRead = IntPtr.Zero;
                                NativeMethods.CloseHandle(this.StdOutputWrite);
                                this.StdOutputWrite = IntPtr.Zero;
                                return;
                            }

                            // bInheritHandles is 1, so the inheritable child ends of the pipes are
                            // passed on.
                            processCreated = (NativeMethods.CreateProcessAsUser(logonToken, commandLine, null,
                                IntPtr.Zero, IntPtr.Zero, 1,
                                CreateNoWindow,
                                IntPtr.Zero, 
                                null, ref startupInfo,
                                out processInfo) != 0);
                            if (!processCreated)
                                lastError = NativeMethods.GetLastError();

                            // The token is closed whether or not creation succeeded.
                            NativeMethods.CloseHandle(logonToken);
                        }
                    }
                    else if (useCurrentIdentity)
                    {
                        nint duplicatedToken = IntPtr.Zero;
                        nint currentToken = WindowsIdentity.GetCurrent().Token;

                        // The variable is reset to a fresh structure for the duplicated token's
                        // own security attributes.
                        securityAttributes = new NativeMethods.SecurityAttributes();
                        securityAttributes.nLength = (uint)Marshal.SizeOf(securityAttributes);
                        securityAttributes.bInheritHandle = 1;
                        securityAttributes.lpSecurityDescriptor = IntPtr.Zero;

                        // Turns the calling identity's token into a primary token with full
                        // access, so CreateProcessAsUser can use it.
                        if (NativeMethods.DuplicateTokenEx(currentToken, GenericAll, ref securityAttributes,
                            SecurityImpersonation, TokenPrimary, ref duplicatedToken) == 0)
                        {
                            this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), NativeMethods.GetLastError());
                            this.hasFailed = true;
                            NativeMethods.CloseHandle(this.StdInputRead);
                            this.StdInputRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(this.StdInputWrite);
                            this.StdInputWrite = IntPtr.Zero;
                            NativeMethods.CloseHandle(this.StdOutputRead);
                            this.StdOutputRead = IntPtr.Zero;
                            NativeMethods.CloseHandle(this.StdOutputWrite);
                            this.StdOutputWrite = IntPtr.Zero;
                            return;
                        }

                        processCreated = (NativeMethods.CreateProcessAsUser(duplicatedToken, commandLine, null,
                            IntPtr.Zero, IntPtr.Zero, 1,
                            CreateNoWindow,
                            IntPtr.Zero, 
                            null, ref startupInfo,
                            out processInfo) != 0);
                        if (!processCreated)
                            lastError = NativeMethods.GetLastError();

                        NativeMethods.CloseHandle(duplicatedToken);
                    }
                    else
                    {
                        //start process within current user
                        processCreated = (NativeMethods.CreateProcess(commandLine, null, IntPtr.Zero, IntPtr.Zero, 1,
                            CreateNoWindow,
                            IntPtr.Zero,
                            null, ref startupInfo,
                            out processInfo) != 0);
                        if (!processCreated)
                            lastError = NativeMethods.GetLastError();
                    }

                    if (processCreated == false)
                    {
                        // The message is formatted with the captured error code and BaseUrl.
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), lastError, pageSource.BaseUrl());
                        this.hasFailed = true;

                        NativeMethods.CloseHandle(this.StdInputRead);
                        this.StdInputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdInputWrite);
                        this.StdInputWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputRead);
                        this.StdOutputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputWrite);
                        this.StdOutputWrite = IntPtr.Zero;
                        return;
                    }

                    // The id is saved because the process and thread handles are closed below, and
                    // the Process object is looked up later by this id.
                    processId = (int)processInfo.dwProcessId;

                    //close the ends of the pipes used by the child process
                    if (NativeMethods.CloseHandle(this.StdInputRead) == 0)
                    {
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        this.hasFailed = true;

                        NativeMethods.CloseHandle(this.StdInputWrite);
                        this.StdInputWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputRead);
                        this.StdOutputRead = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputWrite);
                        this.StdOutputWrite = IntPtr.Zero;
                        return;
                    }
                    this.StdInputRead = IntPtr.Zero;

                    if (NativeMethods.CloseHandle(this.StdOutputWrite) == 0)
                    {
                        this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                        this.hasFailed = true;

                        NativeMethods.CloseHandle(this.StdInputWrite);
                        this.StdInputWrite = IntPtr.Zero;
                        NativeMethods.CloseHandle(this.StdOutputRead);
                        this.StdOutputRead = IntPtr.Zero;
                        return;
                    }
                    this.StdOutputWrite = IntPtr.Zero;

                    // Both handles from process creation are released; the child is tracked only
                    // through the Process obtained by id.
                    NativeMethods.CloseHandle(processInfo.hProcess);
                    NativeMethods.CloseHandle(processInfo.hThread);
                }

                if (hasFailed)
                {
                    NativeMethods.CloseHandle(this.StdInputWrite);
                    NativeMethods.CloseHandle(this.StdOutputRead);
                    return;
                }

                this.process = null;
                try
                {
                    // GetProcessById throws if no process with this id is running, for example
                    // when the child has already exited. The lookup is then treated as a launch
                    // failure.
                    this.process = Process.GetProcessById(processId);
                }
                catch
                {
                }

                if (this.process == null)
                {
                    this.errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                    this.hasFailed = true;
                    NativeMethods.CloseHandle(this.StdInputWrite);
                    NativeMethods.CloseHandle(this.StdOutputRead);
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), ex.Message);
                hasFailed = true;

                try
                {
                    this.Shutdown();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads exactly size bytes from handle into the native buffer on a worker thread. It
        /// throws on timeout, on end of data before size bytes, or on a ReadFile error.
        /// </summary>
        public void Read(nint handle, nint buffer, uint size, uint timeoutMs)
        {
            int messageIndex = 18;
            ProcessLauncher.OutputReader reader = new ProcessLauncher.OutputReader(handle, buffer, size);
            Thread thread = new Thread(new ThreadStart(reader.Pump));
            thread.Start();

            // The uint timeout is cast to int. For example, 0xFFFFFFFF becomes -1, which
            // Thread.Join treats as an infinite wait.
            if (!thread.Join((int)timeoutMs))
            {
                try
                {
                    // ending the child ends the read, which may not be aborted, before the caller frees the buffer
                    this.process.Kill();
                    // Kill and Abort share one try, so if Kill throws, Abort is skipped and the
                    // exception is ignored.
                    thread.Abort();
                }
                catch
                {
                }
                // Waits with no limit, so the buffer is no longer written to once this method
                // throws.
                thread.Join();
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
            }
            // Finished returns the pump's failed flag, so true here means the read did not
            // complete.
            if (reader.Finished())
            {
                throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), 
                    reader.Error()));
            }
        }

        /// <summary>
        /// Reads exactly size bytes into the stream, which ends positioned at 0 on success. On
        /// timeout the child is not killed, and the method throws without waiting for the worker
        /// thread to end.
        /// </summary>
        public void Read(nint handle, MemoryStream output, uint size, uint timeoutMs)
        {
            int messageIndex = 14;
            ProcessLauncher.OutputReader reader = new ProcessLauncher.OutputReader(handle, output, size);
            Thread thread = new Thread(new ThreadStart(reader.Pump));
            thread.Start();

            if (!thread.Join((int)timeoutMs))
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
            }
            if (reader.Finished())
            {
                throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), 
                    reader.Error()));
            }
        }

        /// <summary>
        /// Writes size bytes starting at the native source address to handle on a worker thread. On
        /// timeout it throws after trying to abort the thread, and does not kill the child.
        /// </summary>
        public void Write(nint handle, nint source, uint size, uint timeoutMs)
        {
            int messageIndex = 19;
            ProcessLauncher.InputWriter writer = new ProcessLauncher.InputWriter(handle, source, size);
            Thread thread = new Thread(new ThreadStart(writer.Pump));
            thread.Start();

            if (!thread.Join((int)timeoutMs))
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
            }
            // true from Finished means WriteFile reported an error, whose text is included in the
            // exception.
            if (writer.Finished())
            {
                throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), 
                    writer.Error()));
            }
        }
        
        /// <summary>
        /// Writes the first size bytes of data through a native staging buffer. The timeout and
        /// failure handling are the same as in the native-source overload.
        /// </summary>
        public void Write(nint handle, byte[] data, uint size, uint timeoutMs)
        {
            int messageIndex = 16;
            ProcessLauncher.InputWriter writer = new ProcessLauncher.InputWriter(handle, data, size);
            Thread thread = new Thread(new ThreadStart(writer.Pump));
            thread.Start();

            if (!thread.Join((int)timeoutMs))
            {
                try
                {
                    thread.Abort();
                }
                catch
                {
                }
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex));
            }
            if (writer.Finished())
            {
                throw new Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), 
                    writer.Error()));
            }
        }

        /// <summary>
        /// Reflects only the most recent Launch.
        /// </summary>
        public bool HasFailed()
        {
            return hasFailed;
        }

        public string ErrorMessage()
        {
            return errorMessage;
        }

        /// <summary>
        /// Runs on a worker thread and reads a fixed number of bytes from a pipe, either into a
        /// caller-owned native buffer or, through a staging buffer, into a MemoryStream. The
        /// outcome is left in failed and error for the waiting thread.
        /// </summary>
        private class OutputReader
        {
            private System.IO.MemoryStream output;
            private uint size;
            private bool failed;
            private string error;
            private nint handle = IntPtr.Zero;
            private nint buffer = IntPtr.Zero;

            public OutputReader(nint handle, nint buffer, uint size)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.size = size;
            }

            public OutputReader(nint handle, MemoryStream output, uint size)
            {
                this.handle = handle;
                this.output = output;
                this.size = size;
            }

            /// <summary>
            /// Loops until size bytes have arrived, asking for at most BufferSize per call. A
            /// ReadFile error and a zero-byte read both end the loop with failed set.
            /// </summary>
            public void Pump()
            {
                int messageIndex = 5;
                uint totalRead = 0;
                uint bytesRead = 0;
                uint chunkSize;

                // A null stream selects the native-buffer path, which reads directly into the
                // caller's memory.
                if (output == null)
                {
                    while (totalRead < size)
                    {
                        // Example: size 20 MiB gives requests of 8 MiB, 8 MiB and 4 MiB if each
                        // read is full. A pipe may return fewer bytes, and the loop simply asks
                        // again for the rest.
                        if (size - totalRead < (uint)BufferSize)
                            chunkSize = size - totalRead;
                        else
                            chunkSize = (uint)BufferSize;

                        // Each read lands at buffer plus totalRead, so successive partial reads
                        // fill the buffer contiguously.
                        if (NativeMethods.ReadFile(handle, new IntPtr(((IntPtr)buffer).ToInt64() + (int)totalRead), chunkSize, out bytesRead, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), NativeMethods.GetLastError());
                            return;
                        }
                        // Zero bytes with success means the writing side closed before size bytes
                        // were delivered, and this counts as a failure.
                        if (bytesRead == 0)
                        {
                            failed = true;
                            error = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex);
                            return;
                        }
                        totalRead += bytesRead;
                    }
                    // Success leaves failed false and error null.
                    return;
                }

                nint nativeBuffer = IntPtr.Zero;
                byte[] managedBuffer = null;

                try
                {
                    // ReadFile needs native memory and MemoryStream needs a byte array, so each
                    // chunk passes through both buffers of BufferSize.
                    nativeBuffer = Marshal.AllocHGlobal(BufferSize);
                    managedBuffer = new byte[BufferSize];

                    while (totalRead < size)
                    {
                        if (size - totalRead < (uint)BufferSize)
                            chunkSize = size - totalRead;
                        else
                            chunkSize = (uint)BufferSize;

                        if (NativeMethods.ReadFile(handle, nativeBuffer, chunkSize, out bytesRead, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), NativeMethods.GetLastError());
                            return;
                        }
                        if (bytesRead == 0)
                        {
                            failed = true;
                            error = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex);
                            return;
                        }

                        // Only the bytesRead bytes actually received are copied and written.
                        Marshal.Copy(nativeBuffer, managedBuffer, 0, (int)bytesRead);
                        output.Write(managedBuffer, 0, (int)bytesRead);
                        totalRead += bytesRead;
                    }

                    // Rewinds the stream so the caller can read it from the start.
                    output.Position = 0;
                }
                catch (Exception ex)
                {
                    failed = true;
                    error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), ex.Message);
                }
                finally
                {
                    // The native staging buffer is freed on every exit, including the early
                    // returns inside the loop.
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                    managedBuffer = null;
                }
            }

            public bool Finished()
            {
                return failed;
            }

            public string Error()
            {
                return error;
            }
        }

        /// <summary>
        /// Runs on a worker thread and writes a fixed number of bytes to a pipe, either from a
        /// caller-owned native address or from a byte array copied chunk by chunk into a native
        /// staging buffer.
        /// </summary>
        private class InputWriter
        {
            private byte[] data;
            private uint size;
            private bool failed;
            private string error;
            private nint handle = IntPtr.Zero;
            private nint source = IntPtr.Zero;

            public InputWriter(nint handle, nint source, uint size)
            {
                this.handle = handle;
                this.source = source;
                this.size = size;
            }

            public InputWriter(nint handle, byte[] data, uint size)
            {
                this.handle = handle;
                this.data = data;
                this.size = size;
            }

            /// <summary>
            /// Loops until size bytes have been written, in chunks of at most BufferSize. Only a
            /// WriteFile error sets failed; there is no catch, so other exceptions leave the worker
            /// thread.
            /// </summary>
            public void Pump()
            {
                int messageIndex = 18;
                uint totalWritten = 0;
                uint bytesWritten = 0;
                nint nativeBuffer = IntPtr.Zero;
                uint chunkSize;
                nint chunkPointer;

                try
                {
                    // Only the array path needs a staging buffer; the native-source path writes
                    // straight from the caller's memory.
                    if (this.data != null)
                        nativeBuffer = Marshal.AllocHGlobal(BufferSize);

                    while (totalWritten < size)
                    {
                        if (size - totalWritten < (uint)BufferSize)
                            chunkSize = size - totalWritten;
                        else
                            chunkSize = (uint)BufferSize;

                        chunkPointer = IntPtr.Zero;

                        if (this.data != null)
                        {
                            // Copies the next chunk starting at totalWritten, so after a partial
                            // write the unwritten tail is copied again at the front of the buffer.
                            Marshal.Copy(this.data, (int)totalWritten, nativeBuffer, (int)chunkSize);
                            chunkPointer = nativeBuffer;
                        }
                        else
                        {
                            // Example: source at address A with 8 MiB already written gives a
                            // pointer to A + 8,388,608.
                            chunkPointer = new IntPtr(((IntPtr)source).ToInt64() + totalWritten);
                        }

                        if (NativeMethods.WriteFile(handle, chunkPointer, chunkSize, out bytesWritten, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            this.error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", messageIndex), NativeMethods.GetLastError());
                            return;
                        }

                        // Advancing by the bytes actually written, not by chunkSize, keeps partial
                        // writes from skipping data.
                        totalWritten += bytesWritten;
                    }
                }
                finally
                {
                    // Frees the staging buffer on every exit, including the early return after a
                    // WriteFile error.
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }
            }

            /// <summary>
            /// Returns the failed flag, so true means the write did not complete.
            /// </summary>
            public bool Finished()
            {
                return failed;
            }

            public string Error()
            {
                return error;
            }
        }
    }
}
