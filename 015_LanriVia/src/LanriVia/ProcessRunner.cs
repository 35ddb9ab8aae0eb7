using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace LanriVia
{
    /// <summary>
    /// Runs an external application and exchanges data with it through its standard input and standard output
    /// </summary>
	internal class ProcessRunner
	{
        private class PipeReader
        {
            IntPtr handle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            MemoryStream stream;
            uint size; 
            bool failed;
            string error;

            public PipeReader(IntPtr handle, IntPtr buffer, uint size)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.size = size;
            }

            public PipeReader(IntPtr handle, MemoryStream stream, uint size)
            {
                this.handle = handle;
                this.stream = stream;
                this.size = size;
            }

            public void Run()
            {
                const int BUFFER_SIZE = 0x800000;

                uint totalRead = 0, bytesRead = 0;

                if (this.stream != null)
                {
                    IntPtr chunk = IntPtr.Zero;
                    byte[] data = null;
                    try
                    {
                        chunk = Marshal.AllocHGlobal(BUFFER_SIZE);

                        data = new byte[BUFFER_SIZE];

                        while (totalRead < this.size)
                        {
                            uint toRead;
                            if (this.size - totalRead < BUFFER_SIZE)
                            {
                                toRead = this.size - totalRead;
                            }
                            else
                            {
                                toRead = BUFFER_SIZE;
                            }

                            //read from the handle
                            if (e.ReadFile(this.handle, chunk, toRead, out bytesRead, IntPtr.Zero) == 0)
                            {
                                failed = true;
                                uint lastError = e.GetLastError();
                                this.error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2), lastError);
                                return;
                            }

                            if (bytesRead == 0)
                            {
                                //end of pipe before all the data was read
                                failed = true;
                                this.error = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2);
                                return;
                            }

                            Marshal.Copy(chunk, data, 0, (int)bytesRead);
                            this.stream.Write(data, 0, (int)bytesRead);
                            totalRead = totalRead + bytesRead;
                        }

                        this.stream.Position = 0;
                    }
                    catch (System.Exception ex)
                    {
                        failed = true;
                        this.error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2), ex.Message);
                    }
                    finally
                    {
                        if (chunk != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(chunk);
                            chunk = IntPtr.Zero;
                        }
                    }
                }
                else
                {
                    while (totalRead < this.size)
                    {
                        uint toRead;
                        if (this.size - totalRead < BUFFER_SIZE)
                        {
                            toRead = this.size - totalRead;
                        }
                        else
                        {
                            toRead = BUFFER_SIZE;
                        }

                        //read from the handle
                        if (e.ReadFile(this.handle, new IntPtr(this.buffer.ToInt64() + (int)totalRead), toRead, out bytesRead, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            uint lastError = e.GetLastError();
                            this.error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2), lastError);
                            return;
                        }

                        if (bytesRead == 0)
                        {
                            //end of pipe before all the data was read
                            failed = true;
                            this.error = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2);
                            return;
                        }

                        totalRead = totalRead + bytesRead;
                    }
                }
            }

            public bool Done()
            {
                return failed;
            }

            public string Error()
            {
                return this.error;
            }
        }

        private class PipeWriter
        {
            IntPtr handle = IntPtr.Zero;
            IntPtr buffer = IntPtr.Zero;
            byte[] data;
            uint size;
            bool failed;
            string error;

            public PipeWriter(IntPtr handle, IntPtr buffer, uint size)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.size = size;
            }

            public PipeWriter(IntPtr handle, byte[] data, uint size)
            {
                this.handle = handle;
                this.data = data;
                this.size = size;
            }

            public void Run()
            {
                const uint BUFFER_SIZE = 0x800000;
                //number of the bytes already written into the handle
                uint totalWritten = 0;
                uint bytesWritten = 0;
				IntPtr chunk = IntPtr.Zero;
                try
                {
                    if (this.data != null)
                    {
                        chunk = Marshal.AllocHGlobal((int)BUFFER_SIZE);
                    }

                    while (totalWritten < this.size)
                    {
                        uint toWrite;
                        if (this.size - totalWritten < BUFFER_SIZE)
                        {
                            toWrite = this.size - totalWritten;
                        }
                        else
                        {
                            toWrite = BUFFER_SIZE;
                        }

                        IntPtr source;
                        if (this.data != null)
                        {
                            Marshal.Copy(this.data, (int)totalWritten, chunk, (int)toWrite);
                            source = chunk;
                        }
                        else
                            source = new IntPtr(this.buffer.ToInt64() + (long)totalWritten);

                        //write into the handle
                        if (e.WriteFile(this.handle, source, toWrite, out bytesWritten, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            uint lastError = e.GetLastError();
                            this.error = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 19), lastError);
                            break;
                        }

                        totalWritten = totalWritten + bytesWritten;
                    }
                }
                finally
                {
                    if (chunk != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(chunk);
                        chunk = IntPtr.Zero;
                    }
                }
            }

            public bool Failed()
            {
                return failed;
            }

            public string Error()
            {
                return this.error;
            }
        }

        bool failed;
        string errorMessage = string.Empty;
        string executablePath = string.Empty;
        PrintOptions options;
        System.Diagnostics.Process process;
        public static Hashtable Messages;

        public IntPtr StdinRead = IntPtr.Zero;
        public IntPtr StdinWrite = IntPtr.Zero;
        public IntPtr StdoutRead = IntPtr.Zero;
        public IntPtr StdoutWrite = IntPtr.Zero;

        static object syncRoot;

        /// <summary>
        /// Initializes the object
        /// </summary>
        /// <param name="options">process options</param>
        public ProcessRunner(PrintOptions options)
        {
            this.options = options;

            System.Uri assemblyUri = null;
            string assemblyFolder = null;

            if (this.options.ᜄ() != null)
            {
                executablePath = this.options.ᜄ();
            }
            else
            {
                try
                {
                    assemblyUri = new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                }
                catch
                {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));
                }

                try
                {
                    assemblyFolder = System.IO.Path.GetDirectoryName(assemblyUri.LocalPath);
                    if (assemblyFolder == null || assemblyFolder == string.Empty)
                        throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13), assemblyUri.LocalPath));
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13), ex.Message));
                }

                executablePath = System.IO.Path.Combine(assemblyFolder, options.ᜅ());
            }
        }
        
        static ProcessRunner()
        {
            syncRoot = new object();
            Messages = new Hashtable();
            Messages[0x00000000u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000001u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000002u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000003u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000004u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000005u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000006u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000007u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000008u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000064u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000065u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
            Messages[0x00000066u] = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 4);
        }

        /// <summary>
        /// Closes all handles created for the process, kills the process and closes the process
        /// </summary>
        public void Shutdown()
        {
            //important to close first the handles related to the process standard input and 
            //standard output
            if (this.StdinRead != IntPtr.Zero)
            {
                e.CloseHandle(this.StdinRead);
            }
            if (this.StdinWrite != IntPtr.Zero)
            {
                e.CloseHandle(this.StdinWrite);
            }
            if (this.StdoutRead != IntPtr.Zero)
            {
                e.CloseHandle(this.StdoutRead);
            }
            if (this.StdoutWrite != IntPtr.Zero)
            {
                e.CloseHandle(this.StdoutWrite);
            }

            if (process != null)
            {
                try
                {
                    process.Kill();
                }
                catch
                {
                }
                try
                {
                    process.Close();
                }
                catch
                {
                }
                process = null;
            }
        }

        /// <summary>
        /// Prepares the standard input and standard output pipes and starts the process
        /// </summary>
        public void Start()
        {            
            try
            {
                this.failed = false;
                int processId = 0;

                lock (ProcessRunner.syncRoot)
                {
                    uint lastError;

                    //security attributes
                    e.ᜀ securityAttributes = new e.ᜀ();
                    securityAttributes.iv = (uint)Marshal.SizeOf(securityAttributes);
                    securityAttributes.ᜂ = 1;
                    securityAttributes.ᜁ = IntPtr.Zero;

                    //create pipes

                    //standard input pipe handles
                    if (e.CreatePipe(out this.StdinRead, out this.StdinWrite, ref securityAttributes, 0x800000) == 0)
                    {
                        lastError = e.GetLastError();
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), lastError);
                        this.failed = true;                        
                        return;
                    }

                    //standard output pipe handles
                    if (e.CreatePipe(out this.StdoutRead, out this.StdoutWrite, ref securityAttributes, 0x800000) == 0)
                    {
                        lastError = e.GetLastError();
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), lastError);
                        this.failed = true;
                        e.CloseHandle(this.StdinRead);
                        this.StdinRead = IntPtr.Zero;
                        e.CloseHandle(this.StdinWrite);
                        this.StdinWrite = IntPtr.Zero;
                        return;
                    }

                    //the parent ends of the pipes must not be inherited by the child process
                    if (e.SetHandleInformation(this.StdinWrite, 0x00000001, 0x00000000) == 0 ||
                        e.SetHandleInformation(this.StdoutRead, 0x00000001, 0x00000000) == 0)
                    {
                        lastError = e.GetLastError();
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), lastError);
                        this.failed = true;                            
                        e.CloseHandle(this.StdinRead);
                        this.StdinRead = IntPtr.Zero;
                        e.CloseHandle(this.StdinWrite);
                        this.StdinWrite = IntPtr.Zero;
                        e.CloseHandle(this.StdoutRead);
                        this.StdoutRead = IntPtr.Zero;
                        e.CloseHandle(this.StdoutWrite);
                        this.StdoutWrite = IntPtr.Zero;
                        return;
                    }

                    //prepare the startup info
                    e.ᜂ startupInfo = new e.ᜂ();
                    startupInfo.ᜀ = (uint)Marshal.SizeOf(startupInfo);
                    startupInfo.ᜐ = this.StdoutWrite;
                    startupInfo.ᜏ = this.StdinRead;
                    startupInfo.ᜋ |= 0x00000100;         //STARTF_USESTDHANDLES
                    e.ᜁ processInfo = new e.ᜁ();

                    bool created = false;
                    uint createError = 0;

                    bool duplicateCurrentToken = options.ᜆ().ᜅ();
                    string userName = options.ᜆ().ᜆ();
                    string domain = options.ᜆ().ᜇ();
                    string password = options.ᜆ().ᜈ();
                    bool useLogonWithProfile = options.ᜆ().ᜉ();

                    if (userName != null && userName.Length > 0)
                    {
                        if (useLogonWithProfile)
                        {
                            //logon with user profile
                            created = (e.CreateProcessWithLogonW(userName, domain, password, 1, executablePath, null, 0x08000000, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0);
                            if (!created)
                                createError = e.GetLastError();
                        }
                        else
                        {
                            //interactive logon of the user
                            IntPtr userToken = new IntPtr(0);
                            if (e.LogonUser(userName, domain, password, 2, 0, out userToken) == 0)
                            {
                                lastError = e.GetLastError();
                                errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), lastError);
                                this.failed = true;
                                e.CloseHandle(this.StdinRead);
                                this.StdinRead = IntPtr.Zero;
                                e.CloseHandle(this.StdinWrite);
                                this.StdinWrite = IntPtr.Zero;
                                e.CloseHandle(this.StdoutRead);
                                this.StdoutRead = IntPtr.Zero;
                                e.CloseHandle(this.StdoutWrite);
                                this.StdoutWrite = IntPtr.Zero;
                                return;
                            }

                            created = (e.CreateProcessAsUser(userToken, executablePath, null, IntPtr.Zero, IntPtr.Zero, 1, 0x08000000, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0);
                            if (!created)
                                createError = e.GetLastError();

                            e.CloseHandle(userToken);
                        }
                    }
                    else if (duplicateCurrentToken)
                    {
                        //run with a primary token duplicated from the current identity
                        IntPtr primaryToken = new IntPtr(0);
                        IntPtr currentToken = System.Security.Principal.WindowsIdentity.GetCurrent().Token;
                        securityAttributes = new e.ᜀ();
                        securityAttributes.iv = (uint)Marshal.SizeOf(securityAttributes);
                        securityAttributes.ᜂ = 1;
                        securityAttributes.ᜁ = IntPtr.Zero;
                        if (e.DuplicateTokenEx(currentToken, 0x10000000, ref securityAttributes, 2, 1, ref primaryToken) == 0)
                        {
                            lastError = e.GetLastError();
                            errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), lastError);
                            this.failed = true;
                            e.CloseHandle(this.StdinRead);
                            this.StdinRead = IntPtr.Zero;
                            e.CloseHandle(this.StdinWrite);
                            this.StdinWrite = IntPtr.Zero;
                            e.CloseHandle(this.StdoutRead);
                            this.StdoutRead = IntPtr.Zero;
                            e.CloseHandle(this.StdoutWrite);
                            this.StdoutWrite = IntPtr.Zero;
                            return;
                        }

                        created = (e.CreateProcessAsUser(primaryToken, executablePath, null, IntPtr.Zero, IntPtr.Zero, 1, 0x08000000, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0);
                        if (!created)
                            createError = e.GetLastError();

                        e.CloseHandle(primaryToken);
                    }
                    else
                    {
                        created = (e.CreateProcess(executablePath, null, IntPtr.Zero, IntPtr.Zero, 1, 0x08000000, IntPtr.Zero, null, ref startupInfo, out processInfo) != 0);
                        if (!created)
                            createError = e.GetLastError();
                    }

                    if (created == false)
                    {
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), createError, options.ᜅ());
                        this.failed = true;
                        e.CloseHandle(this.StdinRead);
                        this.StdinRead = IntPtr.Zero;
                        e.CloseHandle(this.StdinWrite);
                        this.StdinWrite = IntPtr.Zero;
                        e.CloseHandle(this.StdoutRead);
                        this.StdoutRead = IntPtr.Zero;
                        e.CloseHandle(this.StdoutWrite);
                        this.StdoutWrite = IntPtr.Zero;
                        return;
                    }

                    processId = (int)processInfo.ᜂ;

                    //the parent process does not need the read end of the standard input pipe
                    if (e.CloseHandle(this.StdinRead) == 0)
                    {
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), new object[0]);
                        this.failed = true;
                        e.CloseHandle(this.StdinWrite);
                        this.StdinWrite = IntPtr.Zero;
                        e.CloseHandle(this.StdoutRead);
                        this.StdoutRead = IntPtr.Zero;
                        e.CloseHandle(this.StdoutWrite);
                        this.StdoutWrite = IntPtr.Zero;
                        return;
                    }
                    this.StdinRead = IntPtr.Zero;

                    //the parent process does not need the write end of the standard output pipe
                    if (e.CloseHandle(this.StdoutWrite) == 0)
                    {
                        errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), new object[0]);
                        this.failed = true;
                        e.CloseHandle(this.StdinWrite);
                        this.StdinWrite = IntPtr.Zero;
                        e.CloseHandle(this.StdoutRead);
                        this.StdoutRead = IntPtr.Zero;
                        return;
                    }
                    this.StdoutWrite = IntPtr.Zero;

                    //the process and main thread handles of the child process are not used
                    e.CloseHandle(processInfo.ᜀ);
                    e.CloseHandle(processInfo.iw);
                }

                //the target application is not awaited here, the caller terminates it when it has no more work to be done
                process = null;
                try
                {
                    process = System.Diagnostics.Process.GetProcessById(processId);
                }
                catch
                {
                }

                if (process == null)
                {
                    errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), new object[0]);
                    this.failed = true;
                    e.CloseHandle(this.StdinWrite);
                    e.CloseHandle(this.StdoutRead);
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 11), ex.Message);
                this.failed = true;

                try
                {
                    this.Shutdown();
                }
                catch
                {
                }

                return;
            }
        }
        
        /// <summary>
        /// Reads the data from the pipe attached to the process standard output into a memory buffer
        /// </summary>
        /// <param name="handle">the pipe handle</param>
        /// <param name="buffer">the memory buffer receiving the data</param>
        /// <param name="size">number of bytes to be read</param>
        /// <param name="timeout">milliseconds to wait for the thread to terminate</param>
        public void Read(IntPtr handle, IntPtr buffer, uint size, uint timeout)
        {
            PipeReader reader = new PipeReader(handle, buffer, size);
            Thread thread = new Thread(new ThreadStart(reader.Run));
            thread.Start();

            while (true)
            {
                if (thread.Join((int)timeout) == false)
                {
                    //thread timeout
                    //terminate it
                    try
                    {
                        //ending the child ends the read, which may not be aborted, before the caller frees the buffer
                        process.Kill();
                        thread.Abort();
                    }
                    catch
                    {
                    }
                    thread.Join();
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13));
                }
                else
                {
                    //thread has finished
                    if (reader.Done())
                    {
                        throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 13), reader.Error()));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the data from the pipe attached to the process standard output into a memory stream
        /// </summary>
        /// <param name="handle">the pipe handle</param>
        /// <param name="stream">a memory stream object</param>
        /// <param name="size">number of bytes to be read</param>
        /// <param name="timeout">milliseconds to wait for the thread to terminate</param>
        public void Read(IntPtr handle, MemoryStream stream, uint size, uint timeout)
        {
            PipeReader reader = new PipeReader(handle, stream, size);
            Thread thread = new Thread(new ThreadStart(reader.Run));
            thread.Start();

            while (true)
            {
                if (thread.Join((int)timeout) == false)
                {
                    //thread timeout
                    //terminate it
                    try
                    {
                        thread.Abort();
                    }
                    catch
                    {
                    }

                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0));
                }
                else
                {
                    //thread has finished
                    if (reader.Done())
                    {
                        throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 0), reader.Error()));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the data from a memory buffer into the pipe attached to process standard input
        /// </summary>
        /// <param name="handle">the pipe handle</param>
        /// <param name="buffer">the memory buffer holding the data</param>
        /// <param name="size">number of bytes to be written</param>
        /// <param name="timeout">milliseconds to wait for the thread to terminate</param>
        public void Write(IntPtr handle, IntPtr buffer, uint size, uint timeout)
        {
            PipeWriter writer = new PipeWriter(handle, buffer, size);
            Thread thread = new Thread(new ThreadStart(writer.Run));
            thread.Start();

            while (true)
            {
                if (thread.Join((int)timeout) == false)
                {
                    //thread timeout
                    //terminate it
                    try
                    {
                        thread.Abort();
                    }
                    catch
                    {
                    }

                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2));
                }
                else
                {
                    //thread has finished
                    if (writer.Failed())
                    {
                        throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 2), writer.Error()));
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Writes the data from a byte array into the pipe attached to process standard input
        /// </summary>
        /// <param name="handle">the pipe handle</param>
        /// <param name="data">byte array holding the data</param>
        /// <param name="size">number of bytes to be written</param>
        /// <param name="timeout">milliseconds to wait for the thread to terminate</param>
        public void Write(IntPtr handle, byte[] data, uint size, uint timeout)
        {
            PipeWriter writer = new PipeWriter(handle, data, size);
            Thread thread = new Thread(new ThreadStart(writer.Run));
            thread.Start();

            while (true)
            {
                if (thread.Join((int)timeout) == false)
                {
                    //thread timeout
                    //terminate it
                    try
                    {
                        thread.Abort();
                    }
                    catch
                    {
                    }
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12));
                }
                else
                {
                    //thread has finished
                    if (writer.Failed())
                    {
                        throw new System.Exception(string.Format(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("", 12), writer.Error()));
                    }
                    break;
                }
            }          
        }

        /// <summary>
        /// True if target application cannot be loaded
        /// </summary>
        public bool Failed()
        {
            return failed;
        }

        /// <summary>
        /// Error message for errors in target application
        /// </summary>
        public string ErrorMessage()
        {
            return errorMessage;
        }

    }
        
}
