using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Security.Principal;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;


namespace LanriVia
{
	/// <summary>
	/// The class used for impersonation
	/// </summary>
	internal class ProcessLauncher
	{
        private string errorMsg = string.Empty;
        private bool error;
        private int ret;

        private string exeFullPath = string.Empty;
        private ArrayList bitmaps = new ArrayList();
        private Hashtable entriesMetatadata = new Hashtable();

        private ConverterHost settings;

        private System.Diagnostics.Process proc = null;

        private static System.Collections.Hashtable messagesTexts;
        private static System.Collections.Hashtable stringsTexts;

        private nint hPipeParentRead = System.IntPtr.Zero;
        private nint hPipeChildWrite = System.IntPtr.Zero;

        private nint hPipeParentWrite = System.IntPtr.Zero;
        private nint hPipeChildRead = System.IntPtr.Zero;

        private byte[] outputBytes;
        private FormFieldGroups marshalContext;

        private nint nativeBuffer = System.IntPtr.Zero;
        private static object createProcessLock;

        static ProcessLauncher()
        {
            createProcessLock = new object();

            stringsTexts = new System.Collections.Hashtable();
            stringsTexts[0] = Res.Get(153);
            stringsTexts[1] = Res.Get(154);
            stringsTexts[2] = Res.Get(155);
            stringsTexts[3] = Res.Get(156);
            stringsTexts[4] = Res.Get(157);
            stringsTexts[5] = Res.Get(158);
            stringsTexts[14] = Res.Get(159);
            stringsTexts[6] = Res.Get(160);		
            stringsTexts[7] = Res.Get(161);		
            stringsTexts[8] = Res.Get(162);		
            stringsTexts[9] = Res.Get(163);		
            stringsTexts[10] = Res.Get(164);		
            stringsTexts[11] = Res.Get(165);		
            stringsTexts[12] = Res.Get(166);		
            stringsTexts[13] = Res.Get(167);		
            stringsTexts[15] = Res.Get(168);

            messagesTexts = new System.Collections.Hashtable();
            messagesTexts[0] = Res.Get(1);
            messagesTexts[1] = Res.Get(2);
            messagesTexts[2] = Res.Get(3);
            messagesTexts[3] = Res.Get(4);
            messagesTexts[4] = Res.Get(5);
            messagesTexts[5] = Res.Get(6);
            messagesTexts[6] = Res.Get(7);
            messagesTexts[7] = Res.Get(8);

            messagesTexts[101] = Res.Get(169);		
            messagesTexts[102] = Res.Get(170);		
            messagesTexts[103] = Res.Get(171);		
            messagesTexts[104] = Res.Get(172);		
            messagesTexts[105] = Res.Get(173);

            messagesTexts[201] = Res.Get(174);		
            messagesTexts[202] = Res.Get(175);		
            messagesTexts[203] = Res.Get(176);		
            messagesTexts[204] = Res.Get(177);		
            messagesTexts[205] = Res.Get(178);

            messagesTexts[301] = Res.Get(179);		
            messagesTexts[302] = Res.Get(180);

            messagesTexts[99] = Res.Get(19);
            messagesTexts[199] = Res.Get(20);
            messagesTexts[299] = Res.Get(21);	
            messagesTexts[399] = Res.Get(22);
        }

        public ProcessLauncher(ConverterHost settings)
        {
            this.settings = settings;
            if (this.settings.ᜃ() != null)
            {
                exeFullPath = this.settings.ᜃ();
            }
            else
            {
                string dir = null;

                // find the location of this executable
                try
                {
                    string localPrefix = "file:///";
                    string hostPrefix = "file://";
                    string cutPrefix = "file:/";
                    string executingFilePath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                    string cutStr = null;
                    if (executingFilePath != null)
                    {
                        if (executingFilePath.StartsWith(localPrefix))
                        {
                            if (executingFilePath.Length > localPrefix.Length)
                            {
                                cutStr = executingFilePath.Substring(localPrefix.Length).Replace('/', '\\');
                            }
                        }
                        else if (executingFilePath.StartsWith(hostPrefix))
                        {
                            if (executingFilePath.Length > hostPrefix.Length)
                            {
                                cutStr = executingFilePath.Substring(cutPrefix.Length).Replace('/', '\\');
                            }
                        }
                    }

                    if (cutStr == null)
                    {
                        cutStr = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    }
                    if (cutStr != null && cutStr.Length > 0)
                    {
                        dir = Path.GetDirectoryName(cutStr);
                    }

                    if (dir == null)
                    {
                        throw new Exception(Res.Get(45));
                    }
                    if (dir == string.Empty)
                    {
                        throw new Exception(Res.Get(45));
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(Res.Get(45), e.Message));
                }

                exeFullPath = Path.Combine(dir, Res.Get(44));
            }
        }

		/// <summary>
		/// Releases the pipes and stops the child process
		/// </summary>
		public void Cleanup()
		{
            Marshal.FreeHGlobal(nativeBuffer);
            nativeBuffer = IntPtr.Zero;

            if (hPipeChildRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hPipeChildRead);
            }

            if (hPipeParentWrite != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hPipeParentWrite);
            }

            if (hPipeParentRead != IntPtr.Zero)
            {
                NativeMethods.CloseHandle(hPipeParentRead);
            }

            if (hPipeChildWrite != IntPtr.Zero)
            {                
                NativeMethods.CloseHandle(hPipeChildWrite);
            }

            if (proc != null)
            {
                try
                {
                    proc.Kill();
                }
                catch
                {
                }
                try
                {
                    proc.Close();
                }
                catch
                {
                }
                proc = null;
            }
        }

        /// <summary>
        /// Starts the child process, sends the request and reads back the results
        /// </summary>
		public void Run()
		{
            error = false;
            try
            {
                int processId = 0;
                this.CreateChildProcess(ref processId);
                if (error)
                {
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    NativeMethods.CloseHandle(hPipeParentRead);
                    return;
                }

                proc = null;
                try
                {
                    proc = System.Diagnostics.Process.GetProcessById(processId);
                }
                catch
                {
                }
                if (proc == null)
                {
                    errorMsg = string.Format(Res.Get(407));
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    NativeMethods.CloseHandle(hPipeParentRead);
                    return;
                }

                // send the request to the child process
                PipeMessage message = this.settings.ᜄ();
                int inputLength = 0;
                nativeBuffer = message.ᜆ(out inputLength);
                if (nativeBuffer == IntPtr.Zero)
                {
                    errorMsg = string.Format(Res.Get(408));
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    NativeMethods.CloseHandle(hPipeParentRead);
                    KillChildProcess();
                    return;
                }

                try
                {
                    try
                    {
                        this.WriteToPipe(hPipeParentWrite, nativeBuffer, (uint)inputLength, this.settings.ᜅ());
                    }
                    catch (Exception e)
                    {
                        errorMsg = string.Format(string.Format(Res.Get(409), e.Message));
                        error = true;
                        NativeMethods.CloseHandle(hPipeParentRead);
                        hPipeParentRead = IntPtr.Zero;
                        KillChildProcess();
                        return;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(nativeBuffer);
                    nativeBuffer = IntPtr.Zero;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    hPipeParentWrite = IntPtr.Zero;
                }

                // read the result header from the child process
                ProcessHeader header = new ProcessHeader();
                uint headerSize = (uint)Marshal.SizeOf(header);
                nativeBuffer = IntPtr.Zero;
                try
                {
                    try
                    {
                        nativeBuffer = Marshal.AllocHGlobal((int)headerSize);
                        this.ReadFromPipe(hPipeParentRead, nativeBuffer, headerSize, this.settings.ᜅ());
                        header = PipeMessage.ᜉ(nativeBuffer);
                        if (header.ᜀ != 0x12345678 && this.settings.ᜄ().ᜋ())
                        {
                            MemoryStream skipped = new MemoryStream();
                            this.ReadFromPipe(hPipeParentRead, skipped, 37u - headerSize, this.settings.ᜅ());
                            skipped.Close();
                            this.ReadFromPipe(hPipeParentRead, nativeBuffer, headerSize, this.settings.ᜅ());
                            header = PipeMessage.ᜉ(nativeBuffer);
                            if (header.ᜀ != 0x12345678)
                            {
                                throw new Exception();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        errorMsg = string.Format(Res.Get(410), e.Message);
                        error = true;
                        NativeMethods.CloseHandle(hPipeParentRead);
                        hPipeParentRead = IntPtr.Zero;
                        KillChildProcess();
                        return;
                    }
                }
                finally
                {
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }

                if (header.ᜁ > 0)
                {
                    string text = stringsTexts[header.ᜁ] as string;
                    if (header.ᜁ == 8)
                    {
                        string detail = header.ᜂ != 0 ? messagesTexts[header.ᜂ] as string : null;
                        errorMsg = string.Format(string.Format(Res.Get(412), text, detail ?? Res.Get(413)));
                    }
                    else
                    {
                        errorMsg = string.Format(string.Format(Res.Get(411), text ?? Res.Get(414)));
                    }
                    ret = header.ᜁ;
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }

                this.ReadPages(message);
                if (error)
                {
                    return;
                }

                if ((int)message.ᜈ() == 0)
                {
                    this.ReadCacheEntries();
                }
                if (error)
                {
                    return;
                }

                if (message.ᜉ())
                {
                    this.ReadDescriptor();
                }
                if (error)
                {
                    return;
                }

                NativeMethods.CloseHandle(hPipeParentRead);
                hPipeParentRead = IntPtr.Zero;
                try
                {
                    proc.Close();
                }
                catch
                {
                }
                proc = null;
            }
            catch (Exception e)
            {
                errorMsg = string.Format(Res.Get(99), e.Message);
                error = true;

                foreach (string key in entriesMetatadata.Keys)
                {
                    if (entriesMetatadata[key] != null)
                    {
                        (entriesMetatadata[key] as CachedFont).ᜆ();
                    }
                }
                entriesMetatadata.Clear();

                for (int i = 0; i < bitmaps.Count; i++)
                {
                    if (bitmaps[i] != null)
                    {
                        if (bitmaps[i] is PageResource)
                        {
                            (bitmaps[i] as PageResource).Dispose();
                        }
                        else
                        {
                            (bitmaps[i] as Image).Dispose();
                        }
                        bitmaps[i] = null;
                    }
                }

                try
                {
                    this.Cleanup();
                }
                catch
                {
                }
            }
		}

		/// <summary>
		/// Creates the child process.
		/// </summary>
        private void CreateChildProcess(ref int processId)
        {
            lock (createProcessLock)
            {
			    // Set up the security attributes struct.
                NativeMethods.SecurityAttributes sa = new NativeMethods.SecurityAttributes();
                sa.bkx = (uint)Marshal.SizeOf(sa);
                sa.ᜂ = 1;
                sa.ᜁ = IntPtr.Zero;

			    // Create the child input pipe.
                if (NativeMethods.CreatePipe(out hPipeChildRead, out hPipeParentWrite, ref sa, 8388608u) == 0)
                {
                    uint err = NativeMethods.GetLastError();
                    errorMsg = string.Format(Res.Get(199), err);
                    error = true;
                    return;
                }

			    // Create the child output pipe.
                if (NativeMethods.CreatePipe(out hPipeParentRead, out hPipeChildWrite, ref sa, 8388608u) == 0)
                {
                    uint err = NativeMethods.GetLastError();
                    errorMsg = string.Format(Res.Get(299), err);
                    error = true;
                    NativeMethods.CloseHandle(hPipeChildRead);
                    hPipeChildRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    hPipeParentWrite = IntPtr.Zero;
                    return;
                }

				// Ensure the parent ends of the pipes are not inherited.
                if (NativeMethods.SetHandleInformation(hPipeParentWrite, 1u, 0u) == 0 ||
                    NativeMethods.SetHandleInformation(hPipeParentRead, 1u, 0u) == 0)
                {
                    uint err = NativeMethods.GetLastError();
                    errorMsg = string.Format(Res.Get(399), err);
                    error = true;
                    CloseAllPipes();
                    return;
                }

                // Setup the process context
                NativeMethods.StartupInfo si = new NativeMethods.StartupInfo();
                si.ᜀ = (uint)Marshal.SizeOf(si);
                si.ᜐ = hPipeChildWrite;
                si.ᜏ = hPipeChildRead;
                si.ᜋ |= 0x100u; // STARTF_USESTDHANDLES

                NativeMethods.ProcessInfo pi = new NativeMethods.ProcessInfo();

                bool procInitSuccesful = false;
                uint lastError = 0;

                bool impersonateCurrentUser = this.settings.ᜄ().ᜊ().ImpersonateCurrentUser;
                string user = this.settings.ᜄ().ᜊ().Username;
                string domain = this.settings.ᜄ().ᜊ().UserDomain;
                string password = this.settings.ᜄ().ᜊ().Password;
                bool autoLogon = this.settings.ᜄ().ᜊ().AutoLogon;

                if (user != null && user.Length > 0)
                {
                    if (autoLogon)
                    {
                        procInitSuccesful = NativeMethods.CreateProcessWithLogonW(user, domain, password,
                           1u /*LOGON_WITH_PROFILE*/, exeFullPath, null,
                           0x08000000u /*CREATE_NO_WINDOW*/, IntPtr.Zero, null,
                           ref si, out pi) != 0;
                        if (!procInitSuccesful)
                        {
                            lastError = NativeMethods.GetLastError();
                        }
                    }
                    else
                    {
                        IntPtr token = new IntPtr(0);
                        if (NativeMethods.LogonUser(user, domain, password, 2u /*LOGON32_LOGON_INTERACTIVE*/,
                            0u /*LOGON32_PROVIDER_DEFAULT*/, out token) == 0)
                        {
                            uint err = NativeMethods.GetLastError();
                            errorMsg = string.Format(Res.Get(403), err);
                            error = true;
                            CloseAllPipes();
                            return;
                        }

                        procInitSuccesful = NativeMethods.CreateProcessAsUser(token, exeFullPath,
                         null, System.IntPtr.Zero, System.IntPtr.Zero, 1,
                         0x08000000u /*CREATE_NO_WINDOW*/, System.IntPtr.Zero, null,
                         ref si, out pi) != 0;
                        if (!procInitSuccesful)
                        {
                            lastError = NativeMethods.GetLastError();
                        }

                        NativeMethods.CloseHandle(token);
                    }
                }
                else if (impersonateCurrentUser)
                {
                    IntPtr primaryToken = new IntPtr(0);
                    IntPtr currentToken = WindowsIdentity.GetCurrent().Token;
                    sa = new NativeMethods.SecurityAttributes();
                    sa.bkx = (uint)Marshal.SizeOf(sa);
                    sa.ᜂ = 1;
                    sa.ᜁ = IntPtr.Zero;
                    if (NativeMethods.DuplicateTokenEx(currentToken, 0x10000000u /*GENERIC_ALL*/, ref sa,
                        2 /*SecurityImpersonation*/, 1 /*TokenPrimary*/, ref primaryToken) == 0)
                    {
                        uint err = NativeMethods.GetLastError();
                        errorMsg = string.Format(Res.Get(404), err);
                        error = true;
                        CloseAllPipes();
                        return;
                    }

                    procInitSuccesful = NativeMethods.CreateProcessAsUser(primaryToken, exeFullPath,
                     null, System.IntPtr.Zero, System.IntPtr.Zero, 1,
                     0x08000000u /*CREATE_NO_WINDOW*/, System.IntPtr.Zero, null,
                     ref si, out pi) != 0;
                    if (!procInitSuccesful)
                    {
                        lastError = NativeMethods.GetLastError();
                    }

                    NativeMethods.CloseHandle(primaryToken);
                }
                else
                {
                    procInitSuccesful = NativeMethods.CreateProcess(exeFullPath, null, System.IntPtr.Zero, System.IntPtr.Zero,
                       1, 0x08000000u /*CREATE_NO_WINDOW*/, System.IntPtr.Zero, null,
                       ref si, out pi) != 0;
                    if (!procInitSuccesful)
                    {
                        lastError = NativeMethods.GetLastError();
                    }
                }

                if (!procInitSuccesful)
                {
                    errorMsg = string.Format(Res.Get(402), lastError, exeFullPath);
                    error = true;
                    CloseAllPipes();
                    return;
                }

                processId = (int)pi.ᜂ;

                // close the child ends of the pipes
                if (NativeMethods.CloseHandle(hPipeChildRead) == 0)
                {
                    errorMsg = string.Format(Res.Get(405));
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    hPipeParentWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(hPipeChildWrite);
                    hPipeChildWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(pi.ᜀ);
                    NativeMethods.CloseHandle(pi.bky);
                    return;
                }
                hPipeChildRead = IntPtr.Zero;

                if (NativeMethods.CloseHandle(hPipeChildWrite) == 0)
                {
                    errorMsg = string.Format(Res.Get(406));
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentWrite);
                    hPipeParentWrite = IntPtr.Zero;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    NativeMethods.CloseHandle(pi.ᜀ);
                    NativeMethods.CloseHandle(pi.bky);
                    return;
                }
                hPipeChildWrite = IntPtr.Zero;

                // close the handles of the process and main thread
                NativeMethods.CloseHandle(pi.ᜀ);
                NativeMethods.CloseHandle(pi.bky);
            }
        }

        private void CloseAllPipes()
        {
            NativeMethods.CloseHandle(hPipeChildRead);
            hPipeChildRead = IntPtr.Zero;
            NativeMethods.CloseHandle(hPipeParentWrite);
            hPipeParentWrite = IntPtr.Zero;
            NativeMethods.CloseHandle(hPipeParentRead);
            hPipeParentRead = IntPtr.Zero;
            NativeMethods.CloseHandle(hPipeChildWrite);
            hPipeChildWrite = IntPtr.Zero;
        }

        private void KillChildProcess()
        {
            if (proc != null)
            {
                try
                {
                    proc.Kill();
                }
                catch
                {
                }
                try
                {
                    proc.Close();
                }
                catch
                {
                }
                proc = null;
            }
        }

        private void ReadDescriptor()
        {
            ImageDescriptor descriptor = new ImageDescriptor();
            uint descriptorSize = (uint)Marshal.SizeOf(typeof(ImageDescriptor));
            nativeBuffer = IntPtr.Zero;
            try
            {
                nativeBuffer = Marshal.AllocHGlobal((int)descriptorSize);
                this.ReadFromPipe(hPipeParentRead, nativeBuffer, descriptorSize, this.settings.ᜅ());
                descriptor = PipeMessage.ᜆ(nativeBuffer);
            }
            catch (Exception e)
            {
                errorMsg = string.Format(string.Format(Res.Get(415), e.Message));
                error = true;
                NativeMethods.CloseHandle(hPipeParentRead);
                hPipeParentRead = IntPtr.Zero;
                KillChildProcess();
                return;
            }
            finally
            {
                if (nativeBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(nativeBuffer);
                    nativeBuffer = IntPtr.Zero;
                }
            }

            marshalContext = new FormFieldGroups();
            if (descriptor.ᜀ <= 0)
            {
                return;
            }

            uint dataSize = (uint)descriptor.ᜀ;
            nativeBuffer = IntPtr.Zero;
            try
            {
                nativeBuffer = Marshal.AllocHGlobal((int)dataSize);
                this.ReadFromPipe(hPipeParentRead, nativeBuffer, dataSize, this.settings.ᜅ());
                IntPtr basePtr = nativeBuffer;

                PipeMessage.ᜌ(new IntPtr(basePtr.ToInt64() + descriptor.ᜁ), descriptor.ᜂ, marshalContext);
                PipeMessage.ᜆ(new IntPtr(basePtr.ToInt64() + descriptor.ᜃ), descriptor.ᜄ,
                    new IntPtr(basePtr.ToInt64() + descriptor.ᜅ), descriptor.ᜆ, marshalContext);
                PipeMessage.ᜋ(new IntPtr(basePtr.ToInt64() + descriptor.ᜇ), descriptor.ᜈ, marshalContext);
                PipeMessage.ᜊ(new IntPtr(basePtr.ToInt64() + descriptor.ᜉ), descriptor.ᜊ, marshalContext);
                PipeMessage.ᜉ(new IntPtr(basePtr.ToInt64() + descriptor.ᜋ), descriptor.ᜌ, marshalContext);
                PipeMessage.ᜈ(new IntPtr(basePtr.ToInt64() + descriptor.bjr), descriptor.bjs, marshalContext);
                PipeMessage.ᜇ(new IntPtr(basePtr.ToInt64() + descriptor.bjt), descriptor.bju, marshalContext);
                PipeMessage.ᜆ(new IntPtr(basePtr.ToInt64() + descriptor.ᜍ), descriptor.ᜎ, marshalContext, false);
                PipeMessage.ᜆ(new IntPtr(basePtr.ToInt64() + descriptor.ᜏ), descriptor.ᜐ, marshalContext, true);
                PipeMessage.ᜆ(new IntPtr(basePtr.ToInt64() + descriptor.ᜑ), descriptor.bjq, marshalContext);
                PipeMessage.ᜆ(new IntPtr(basePtr.ToInt64() + descriptor.bjv), descriptor.bjw,
                    new IntPtr(basePtr.ToInt64() + descriptor.bjz), descriptor.bka,
                    new IntPtr(basePtr.ToInt64() + descriptor.bjx), descriptor.bjy,
                    new IntPtr(basePtr.ToInt64() + descriptor.bkb), descriptor.bkc,
                    new IntPtr(basePtr.ToInt64() + descriptor.ᜟ), descriptor.ᜠ, marshalContext);
            }
            catch (Exception e)
            {
                errorMsg = string.Format(string.Format(Res.Get(416), e.Message));
                error = true;
                NativeMethods.CloseHandle(hPipeParentRead);
                hPipeParentRead = IntPtr.Zero;
                KillChildProcess();
            }
            finally
            {
                if (nativeBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(nativeBuffer);
                    nativeBuffer = IntPtr.Zero;
                }
            }
        }

        private void ReadCacheEntries()
        {
            int count = 0;
            try
            {
                uint countSize = (uint)Marshal.SizeOf(typeof(int));
                nativeBuffer = Marshal.AllocHGlobal((int)countSize);
                this.ReadFromPipe(hPipeParentRead, nativeBuffer, countSize, this.settings.ᜅ());
                count = Marshal.ReadInt32(nativeBuffer);
            }
            catch (Exception e)
            {
                errorMsg = string.Format(Res.Get(417), e.Message);
                error = true;
                NativeMethods.CloseHandle(hPipeParentRead);
                hPipeParentRead = IntPtr.Zero;
                KillChildProcess();
                return;
            }
            finally
            {
                if (nativeBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(nativeBuffer);
                    nativeBuffer = IntPtr.Zero;
                }
            }

            for (int i = 0; i < count; i++)
            {
                TableHeader tableHeader = new TableHeader();
                uint tableHeaderSize = (uint)Marshal.SizeOf(typeof(TableHeader));
                nativeBuffer = IntPtr.Zero;
                try
                {
                    nativeBuffer = Marshal.AllocHGlobal((int)tableHeaderSize);
                    this.ReadFromPipe(hPipeParentRead, nativeBuffer, tableHeaderSize, this.settings.ᜅ());
                    tableHeader = PipeMessage.ᜈ(nativeBuffer);
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Res.Get(418), e.Message);
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }
                finally
                {
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }

                string name = null;
                uint nameLength = (uint)tableHeader.ᜀ;
                nativeBuffer = IntPtr.Zero;
                try
                {
                    nativeBuffer = Marshal.AllocHGlobal((int)nameLength);
                    this.ReadFromPipe(hPipeParentRead, nativeBuffer, nameLength, this.settings.ᜅ());
                    byte[] nameBytes = new byte[(int)nameLength];
                    Marshal.Copy(nativeBuffer, nameBytes, 0, (int)nameLength);
                    name = Encoding.UTF8.GetString(nameBytes);
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Res.Get(419), e.Message);
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }
                finally
                {
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }

                uint dataLength = (uint)tableHeader.ᜁ;
                MemoryStream data = null;
                try
                {
                    data = new MemoryStream((int)dataLength);
                    this.ReadFromPipe(hPipeParentRead, data, dataLength, this.settings.ᜅ());
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Res.Get(420), e.Message);
                    error = true;
                    if (data != null)
                    {
                        data.Dispose();
                        data = null;
                    }
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }

                NativeHeader nativeHeader = new NativeHeader();
                uint nativeHeaderSize = (uint)tableHeader.ᜂ;
                nativeBuffer = IntPtr.Zero;
                try
                {
                    nativeBuffer = Marshal.AllocHGlobal((int)nativeHeaderSize);
                    this.ReadFromPipe(hPipeParentRead, nativeBuffer, nativeHeaderSize, this.settings.ᜅ());
                    nativeHeader = (NativeHeader)Marshal.PtrToStructure(nativeBuffer, typeof(NativeHeader));
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Res.Get(421), e.Message);
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }
                finally
                {
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }

                CachedFont entry = new CachedFont(name, data, CachedFont.ᜃ(nativeHeader));
                entriesMetatadata[name] = entry;
            }
        }

        private void ReadPages(PipeMessage message)
        {
            bool lastRecord = false;
            int pageIndex = -1;
            RecordHeader record = new RecordHeader();
            MemoryStream pageStream = null;
            NumberArray[] numberArrays = null;

            while (!lastRecord)
            {
                pageIndex++;
                uint recordSize = (uint)Marshal.SizeOf(typeof(RecordHeader));
                nativeBuffer = IntPtr.Zero;
                try
                {
                    nativeBuffer = Marshal.AllocHGlobal((int)recordSize);
                    this.ReadFromPipe(hPipeParentRead, nativeBuffer, recordSize, this.settings.ᜅ());
                    record = PipeMessage.ᜇ(nativeBuffer);
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(Res.Get(427), e.Message);
                    error = true;
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }
                finally
                {
                    if (nativeBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(nativeBuffer);
                        nativeBuffer = IntPtr.Zero;
                    }
                }

                uint dataLength = record.ᜂ;
                int width = record.ᜀ;
                int height = record.ᜁ;
                lastRecord = record.ᜃ != 0;
                int recordError = record.ᜄ;

                if (recordError != 0)
                {
                    if (pageIndex == 0)
                    {
                        errorMsg = stringsTexts[recordError] as string;
                        error = true;
                        return;
                    }
                    pageIndex--;
                    continue;
                }

                if (dataLength == 0)
                {
                    pageIndex--;
                    continue;
                }

                bool skipData = false;
                if (width == 0 || height == 0)
                {
                    if (pageIndex == 0)
                    {
                        errorMsg = stringsTexts[11] as string;
                        error = true;
                        NativeMethods.CloseHandle(hPipeParentRead);
                        hPipeParentRead = IntPtr.Zero;
                        KillChildProcess();
                        return;
                    }
                    skipData = true;
                }
                pageStream = null;

                try
                {
                    if (dataLength > (uint)int.MaxValue)
                    {
                        throw new Exception(Res.Get(422));
                    }

                    pageStream = new MemoryStream((int)dataLength);
                    this.ReadFromPipe(hPipeParentRead, pageStream, dataLength, this.settings.ᜅ());

                    if (skipData)
                    {
                        pageStream.Dispose();
                        pageStream = null;
                        continue;
                    }

                    if ((int)message.ᜈ() == 0 || message.ᜈ() == ResultCode.ᜁ)
                    {
                        numberArrays = new NumberArray[0];
                        if (this.settings.ᜄ().ᜇ() && (int)message.ᜈ() == 0)
                        {
                            int arrayCount = 0;
                            try
                            {
                                uint countSize = (uint)Marshal.SizeOf(typeof(int));
                                nativeBuffer = Marshal.AllocHGlobal((int)countSize);
                                this.ReadFromPipe(hPipeParentRead, nativeBuffer, countSize, this.settings.ᜅ());
                                arrayCount = Marshal.ReadInt32(nativeBuffer);
                            }
                            catch
                            {
                                throw new Exception(Res.Get(423));
                            }
                            finally
                            {
                                if (nativeBuffer != IntPtr.Zero)
                                {
                                    Marshal.FreeHGlobal(nativeBuffer);
                                    nativeBuffer = IntPtr.Zero;
                                }
                            }

                            numberArrays = new NumberArray[arrayCount];
                            for (int i = 0; i < arrayCount; i++)
                            {
                                numberArrays[i] = new NumberArray(new double[0]);
                            }

                            if (arrayCount > 0)
                            {
                                int[] arrayLengths = new int[arrayCount];
                                try
                                {
                                    uint lengthsSize = (uint)(arrayCount * Marshal.SizeOf(typeof(int)));
                                    nativeBuffer = Marshal.AllocHGlobal((int)lengthsSize);
                                    this.ReadFromPipe(hPipeParentRead, nativeBuffer, lengthsSize, this.settings.ᜅ());
                                    Marshal.Copy(nativeBuffer, arrayLengths, 0, arrayCount);
                                }
                                catch
                                {
                                    throw new Exception(Res.Get(424));
                                }
                                finally
                                {
                                    if (nativeBuffer != IntPtr.Zero)
                                    {
                                        Marshal.FreeHGlobal(nativeBuffer);
                                        nativeBuffer = IntPtr.Zero;
                                    }
                                }

                                int totalLength = 0;
                                for (int i = 0; i < arrayCount; i++)
                                {
                                    totalLength += arrayLengths[i];
                                }

                                if (totalLength > 0)
                                {
                                    try
                                    {
                                        uint valuesSize = (uint)(totalLength * Marshal.SizeOf(typeof(double)));
                                        nativeBuffer = Marshal.AllocHGlobal((int)valuesSize);
                                        this.ReadFromPipe(hPipeParentRead, nativeBuffer, valuesSize, this.settings.ᜅ());
                                        IntPtr position = nativeBuffer;
                                        for (int i = 0; i < arrayCount; i++)
                                        {
                                            int length = arrayLengths[i];
                                            double[] values = new double[length];
                                            if (length > 0)
                                            {
                                                Marshal.Copy(position, values, 0, length);
                                            }
                                            numberArrays[i] = new NumberArray(values);
                                            position = new IntPtr(position.ToInt64() + length * Marshal.SizeOf(typeof(double)));
                                        }
                                    }
                                    catch
                                    {
                                        throw new Exception(Res.Get(425));
                                    }
                                    finally
                                    {
                                        if (nativeBuffer != IntPtr.Zero)
                                        {
                                            Marshal.FreeHGlobal(nativeBuffer);
                                            nativeBuffer = IntPtr.Zero;
                                        }
                                    }
                                }
                            }
                        }

                        PageResource page = new PageResource(pageStream, width, height, new ResourceList(numberArrays));
                        bitmaps.Add(page);
                    }
                    else if (message.ᜈ() == ResultCode.ᜂ)
                    {
                        outputBytes = new byte[(int)dataLength];
                        Array.Copy(pageStream.GetBuffer(), outputBytes, (long)dataLength);
                        pageStream.Dispose();
                        pageStream = null;
                    }
                }
                catch (Exception e)
                {
                    errorMsg = string.Format(string.Format(Res.Get(426), e.Message));
                    error = true;
                    if (pageStream != null)
                    {
                        pageStream.Dispose();
                        pageStream = null;
                    }
                    NativeMethods.CloseHandle(hPipeParentRead);
                    hPipeParentRead = IntPtr.Zero;
                    KillChildProcess();
                    return;
                }
            }
        }

        private void ReadFromPipe(IntPtr handle, IntPtr buffer, uint length, uint timeoutMs)
        {
            PipeReader reader = new PipeReader(handle, buffer, length);
            Thread thread = new Thread(new ThreadStart(reader.Run));
            thread.Start();
            if (!thread.Join((int)timeoutMs))
            {
                try
                {
                    // ending the child ends the read, which may not be aborted, before the caller frees the buffer
                    proc.Kill();
                    thread.Abort();
                }
                catch
                {
                }
                thread.Join();
                throw new Exception(Res.Get(429));
            }
            if (reader.IsFinished())
            {
                throw new Exception(string.Format(Res.Get(428), reader.ErrorMessage()));
            }
        }

        private void ReadFromPipe(IntPtr handle, MemoryStream stream, uint length, uint timeoutMs)
        {
            PipeReader reader = new PipeReader(handle, stream, length);
            Thread thread = new Thread(new ThreadStart(reader.Run));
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
                throw new Exception(Res.Get(431));
            }
            if (reader.IsFinished())
            {
                throw new Exception(string.Format(Res.Get(430), reader.ErrorMessage()));
            }
        }

        private void WriteToPipe(IntPtr handle, IntPtr buffer, uint length, uint timeoutMs)
        {
            PipeWriter writer = new PipeWriter(handle, buffer, length);
            Thread thread = new Thread(new ThreadStart(writer.Run));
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
                throw new Exception(Res.Get(433));
            }
            if (writer.IsFinished())
            {
                throw new Exception(string.Format(Res.Get(432), writer.ErrorMessage()));
            }
        }

        /// <summary>
        /// Says whether an error occurred
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasError()
        {
            return error;
        }

        /// <summary>
        /// Return the error message
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public string ErrorText()
        {
            return errorMsg;
        }

        /// <summary>
        /// Returns the rendered pages list
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public ArrayList Resources()
        {
            return bitmaps;
        }

        /// <summary>
        /// Returns the cache entries hashtable
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public Hashtable CacheEntries()
        {
            return entriesMetatadata;
        }

        /// <summary>
        /// Returns the raw output bytes
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public byte[] Output()
        {
            return outputBytes;
        }

        /// <summary>
        /// Returns the data read from the descriptor block
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public FormFieldGroups MarshalContext()
        {
            return marshalContext;
        }

        private class PipeReader
        {
            private MemoryStream stream;
            private uint length;
            private bool failed;
            private string errorMessage;
            private IntPtr handle = IntPtr.Zero;
            private IntPtr buffer = IntPtr.Zero;

            public PipeReader(IntPtr handle, IntPtr buffer, uint length)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.length = length;
            }

            public PipeReader(IntPtr handle, MemoryStream stream, uint length)
            {
                this.handle = handle;
                this.stream = stream;
                this.length = length;
            }

            public void Run()
            {
                uint totalRead = 0;
                uint bytesRead = 0;

                if (stream == null)
                {
                    while (totalRead < length)
                    {
                        uint chunk = length - totalRead < 8388608u ? length - totalRead : 8388608u;
                        if (NativeMethods.ReadFile(handle, new IntPtr(buffer.ToInt64() + totalRead), chunk, out bytesRead, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            uint lastError = NativeMethods.GetLastError();
                            errorMessage = string.Format(Res.Get(434), lastError);
                            return;
                        }
                        if (bytesRead == 0)
                        {
                            failed = true;
                            errorMessage = Res.Get(435);
                            return;
                        }
                        totalRead += bytesRead;
                    }
                    return;
                }

                IntPtr chunkBuffer = IntPtr.Zero;
                byte[] chunkBytes = null;
                try
                {
                    chunkBuffer = Marshal.AllocHGlobal(8388608);
                    chunkBytes = new byte[8388608];
                    while (totalRead < length)
                    {
                        uint chunk = length - totalRead < 8388608u ? length - totalRead : 8388608u;
                        if (NativeMethods.ReadFile(handle, chunkBuffer, chunk, out bytesRead, IntPtr.Zero) == 0)
                        {
                            failed = true;
                            uint lastError = NativeMethods.GetLastError();
                            errorMessage = string.Format(Res.Get(436), lastError);
                            return;
                        }
                        if (bytesRead == 0)
                        {
                            failed = true;
                            errorMessage = Res.Get(437);
                            return;
                        }
                        Marshal.Copy(chunkBuffer, chunkBytes, 0, (int)bytesRead);
                        stream.Write(chunkBytes, 0, (int)bytesRead);
                        totalRead += bytesRead;
                    }
                    stream.Position = 0L;
                }
                catch (Exception e)
                {
                    failed = true;
                    errorMessage = string.Format(Res.Get(438), e.Message);
                }
                finally
                {
                    if (chunkBuffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(chunkBuffer);
                        chunkBuffer = IntPtr.Zero;
                    }
                    chunkBytes = null;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsFinished()
            {
                return failed;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public string ErrorMessage()
            {
                return errorMessage;
            }
        }

        private class PipeWriter
        {
            private uint length;
            private bool failed;
            private string errorMessage;
            private IntPtr handle = IntPtr.Zero;
            private IntPtr buffer = IntPtr.Zero;

            public PipeWriter(IntPtr handle, IntPtr buffer, uint length)
            {
                this.handle = handle;
                this.buffer = buffer;
                this.length = length;
            }

            public void Run()
            {
                uint totalWritten = 0;
                uint bytesWritten = 0;
                while (totalWritten < length)
                {
                    uint chunk = length - totalWritten < 8388608u ? length - totalWritten : 8388608u;
                    if (NativeMethods.WriteFile(handle, new IntPtr(buffer.ToInt64() + totalWritten), chunk, out bytesWritten, IntPtr.Zero) == 0)
                    {
                        failed = true;
                        uint lastError = NativeMethods.GetLastError();
                        errorMessage = string.Format(Res.Get(439), lastError);
                        return;
                    }
                    totalWritten += bytesWritten;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            public bool IsFinished()
            {
                return failed;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public string ErrorMessage()
            {
                return errorMessage;
            }
        }
	}
}
