// Stand-in for the kernel32/advapi32 functions the helper-process clients (ProcessLauncher, ProcessLauncher2) call
// through NativeMethods: anonymous pipes, CreateProcess and the logon and token functions.
// Mono has no Win32 handles: a handle is a key into a managed table, a pipe end is a managed stream, and the
// child process is started with System.Diagnostics.Process, its standard input and output redirected to the pipes.
// Logging on as another account is not available here: LogonUser and CreateProcessWithLogonW fail with
// ERROR_NOT_SUPPORTED; a duplicate of the current token starts the child as the current user.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace LanriVia
{
    internal static class NativeMethods
    {
        const uint ERROR_FILE_NOT_FOUND = 2;
        const uint ERROR_INVALID_HANDLE = 6;
        const uint ERROR_BROKEN_PIPE = 109;
        const uint ERROR_NOT_SUPPORTED = 50;
        const uint STARTF_USESTDHANDLES = 0x00000100;

        [StructLayout(LayoutKind.Sequential)]
        internal struct SecurityAttributes
        {
            public uint nLength;
            public IntPtr pSecurityDescriptor;
            public int bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct StartupInfo
        {
            public uint cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public uint dwX;
            public uint dwY;
            public uint dwXSize;
            public uint dwYSize;
            public uint dwXCountChars;
            public uint dwYCountChars;
            public uint dwFillAttribute;
            public uint dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct ProcessInformation
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }

        // one anonymous pipe: the stream the parent writes to or reads from, once a child process holds the other end
        class Pipe
        {
            public Stream ParentStream;
        }

        // one end of a pipe
        class PipeEnd
        {
            public Pipe Pipe;
            public bool IsReadEnd;
        }

        static readonly Dictionary<long, object> handles = new Dictionary<long, object>();
        static long nextHandle = 0x1000;

        [ThreadStatic]
        static uint lastError;

        static IntPtr AddHandle(object value)
        {
            lock (handles)
            {
                nextHandle += 4;
                handles[nextHandle] = value;
                return new IntPtr(nextHandle);
            }
        }

        static object GetHandle(IntPtr handle)
        {
            lock (handles)
            {
                object value;
                return handles.TryGetValue(handle.ToInt64(), out value) ? value : null;
            }
        }

        static int Fail(uint error)
        {
            lastError = error;
            return 0;
        }

        public static uint GetLastError()
        {
            return lastError;
        }

        public static int CreatePipe(out IntPtr hReadPipe, out IntPtr hWritePipe, ref SecurityAttributes lpPipeAttributes, uint nSize)
        {
            // The pipe carries no data until CreateProcess attaches a child's stream, so ReadFile
            // or WriteFile on it before then fails with ERROR_INVALID_HANDLE, unlike a Win32 pipe,
            // which works at once. The security attributes and buffer size are ignored.
            Pipe pipe = new Pipe();
            hReadPipe = AddHandle(new PipeEnd { Pipe = pipe, IsReadEnd = true });
            hWritePipe = AddHandle(new PipeEnd { Pipe = pipe, IsReadEnd = false });
            return 1;
        }

        public static int SetHandleInformation(IntPtr hObject, uint dwMask, uint dwFlags)
        {
            // The mask and flags are ignored, and only whether the handle exists is checked.
            return GetHandle(hObject) != null ? 1 : Fail(ERROR_INVALID_HANDLE);
        }

        public static int CloseHandle(IntPtr hObject)
        {
            object value;
            lock (handles)
            {
                if (!handles.TryGetValue(hObject.ToInt64(), out value))
                    return Fail(ERROR_INVALID_HANDLE);
                handles.Remove(hObject.ToInt64());
            }

            // the parent's end of a pipe the child holds: closing it closes the child's standard input or output
            PipeEnd end = value as PipeEnd;
            if (end != null && end.Pipe.ParentStream != null && end.Pipe.ParentStream.CanRead == end.IsReadEnd)
            {
                try
                {
                    end.Pipe.ParentStream.Close();
                }
                catch
                {
                }
            }

            Process process = value as Process;
            if (process != null)
                process.Dispose();

            return 1;
        }

        public static int ReadFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped)
        {
            lpNumberOfBytesRead = 0;
            PipeEnd end = GetHandle(hFile) as PipeEnd;
            if (end == null || !end.IsReadEnd || end.Pipe.ParentStream == null)
                return Fail(ERROR_INVALID_HANDLE);

            byte[] data = new byte[nNumberOfBytesToRead];
            int read;
            try
            {
                read = end.Pipe.ParentStream.Read(data, 0, data.Length);
            }
            catch (IOException)
            {
                return Fail(ERROR_BROKEN_PIPE);
            }

            if (read == 0 && nNumberOfBytesToRead > 0)
                return Fail(ERROR_BROKEN_PIPE);

            Marshal.Copy(data, 0, lpBuffer, read);
            lpNumberOfBytesRead = (uint)read;
            return 1;
        }

        public static int WriteFile(IntPtr hFile, IntPtr lpBuffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped)
        {
            lpNumberOfBytesWritten = 0;
            PipeEnd end = GetHandle(hFile) as PipeEnd;
            if (end == null || end.IsReadEnd || end.Pipe.ParentStream == null)
                return Fail(ERROR_INVALID_HANDLE);

            byte[] data = new byte[nNumberOfBytesToWrite];
            Marshal.Copy(lpBuffer, data, 0, data.Length);
            try
            {
                end.Pipe.ParentStream.Write(data, 0, data.Length);
                end.Pipe.ParentStream.Flush();
            }
            catch (IOException)
            {
                return Fail(ERROR_BROKEN_PIPE);
            }

            lpNumberOfBytesWritten = nNumberOfBytesToWrite;
            return 1;
        }

        public static int CreateProcess(string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, int bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref StartupInfo lpStartupInfo, out ProcessInformation lpProcessInformation)
        {
            lpProcessInformation = new ProcessInformation();
            // A null application name fails here, where Win32 takes the program from the command
            // line. The environment, creation flags and standard error handle are ignored, and any
            // start failure is reported as ERROR_FILE_NOT_FOUND.
            if (lpApplicationName == null || !File.Exists(lpApplicationName))
                return Fail(ERROR_FILE_NOT_FOUND);

            PipeEnd input = null;
            PipeEnd output = null;
            if ((lpStartupInfo.dwFlags & STARTF_USESTDHANDLES) != 0)
            {
                input = GetHandle(lpStartupInfo.hStdInput) as PipeEnd;
                output = GetHandle(lpStartupInfo.hStdOutput) as PipeEnd;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo(lpApplicationName, lpCommandLine != null ? lpCommandLine : string.Empty);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardInput = input != null;
            startInfo.RedirectStandardOutput = output != null;
            if (lpCurrentDirectory != null)
                startInfo.WorkingDirectory = lpCurrentDirectory;

            Process process;
            try
            {
                process = Process.Start(startInfo);
            }
            catch (Exception)
            {
                return Fail(ERROR_FILE_NOT_FOUND);
            }

            if (input != null)
                input.Pipe.ParentStream = process.StandardInput.BaseStream;
            if (output != null)
                output.Pipe.ParentStream = process.StandardOutput.BaseStream;

            lpProcessInformation.hProcess = AddHandle(process);
            // The thread handle refers to nothing, and the thread id stays zero.
            lpProcessInformation.hThread = AddHandle(new object());
            lpProcessInformation.dwProcessId = (uint)process.Id;
            return 1;
        }

        public static int CreateProcessAsUser(IntPtr hToken, string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, int bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref StartupInfo lpStartupInfo, out ProcessInformation lpProcessInformation)
        {
            // the only tokens here are duplicates of the current user's
            if (GetHandle(hToken) == null)
            {
                lpProcessInformation = new ProcessInformation();
                return Fail(ERROR_INVALID_HANDLE);
            }
            return CreateProcess(lpApplicationName, lpCommandLine, lpProcessAttributes, lpThreadAttributes, bInheritHandles, dwCreationFlags, lpEnvironment, lpCurrentDirectory, ref lpStartupInfo, out lpProcessInformation);
        }

        public static int CreateProcessWithLogonW(string lpUsername, string lpDomain, string lpPassword, uint dwLogonFlags, string lpApplicationName, string lpCommandLine, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref StartupInfo lpStartupInfo, out ProcessInformation lpProcessInformation)
        {
            lpProcessInformation = new ProcessInformation();
            return Fail(ERROR_NOT_SUPPORTED);
        }

        public static int LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, uint dwLogonType, uint dwLogonProvider, out IntPtr phToken)
        {
            phToken = IntPtr.Zero;
            return Fail(ERROR_NOT_SUPPORTED);
        }

        public static int DuplicateTokenEx(IntPtr hExistingToken, uint dwDesiredAccess, ref SecurityAttributes lpTokenAttributes, int impersonationLevel, int tokenType, ref IntPtr phNewToken)
        {
            // The existing token, access, level and type are ignored, so any handle, even an
            // invalid one, gives a new token handle with success.
            phNewToken = AddHandle(new object());
            return 1;
        }
    }
}
