using System;
using System.Security;
using System.Security.Principal;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using DradaVexPdf;
namespace LanriVia
{
 internal partial class ProcessLauncher2
 {
  private string errorMessage=string.Empty;
  private bool hasError;
  private string executablePath=string.Empty;
  private int resultCode;
  private ArrayList outputLines=new System.Collections.ArrayList();
  private Hashtable attributes=new Hashtable();
  private byte[] payload;
  private PdfCanvas2 settings;
  private ConversionOptions options;
  private Process process;
  private IntPtr stdInRead=System.IntPtr.Zero;
  private IntPtr stdInWrite=System.IntPtr.Zero;
  private IntPtr stdOutRead=System.IntPtr.Zero;
  private IntPtr stdOutWrite=System.IntPtr.Zero;
  private IntPtr reservedHandle=System.IntPtr.Zero;
  private static object syncRoot;
  private static Hashtable errorNames;
  private static Hashtable messageNames;
  public ProcessLauncher2(ConversionOptions options)
  {
   this.options=options;
   if (this.options.RendererPath()!=null)
   {
    this.executablePath=this.options.RendererPath();
    return;
   }
   string directory=null;
   try
   {
    string schemePrefix=RepeatingCanvasInPdfPageEventParams.DecodeString("",11);
    string shortSchemePrefix=RepeatingCanvasInPdfPageEventParams.DecodeString("",11);
    string strippedPrefix=RepeatingCanvasInPdfPageEventParams.DecodeString("",11);
    string codeBase=Assembly.GetExecutingAssembly().CodeBase;
    string assemblyPath=null;
    if (codeBase!=null)
    {
     if (codeBase.StartsWith(schemePrefix))
     {
      if (codeBase.Length>schemePrefix.Length)
      {
       assemblyPath=codeBase.Substring(schemePrefix.Length).Replace('/','\\');
      }
     }
     else if (codeBase.StartsWith(shortSchemePrefix)&&codeBase.Length>shortSchemePrefix.Length)
     {
      assemblyPath=codeBase.Substring(strippedPrefix.Length).Replace('/','\\');
     }
    }
    if (assemblyPath==null)
    {
     assemblyPath=Assembly.GetExecutingAssembly().Location;
    }
    if (assemblyPath!=null&&assemblyPath.Length>0)
    {
     directory=Path.GetDirectoryName(assemblyPath);
    }
    if (directory==null)
    {
     throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("",11));
    }
    if (directory==string.Empty)
    {
     throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("",11));
    }
   }
   catch (Exception ex)
   {
    throw new Exception(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("",11),ex.Message));
   }
   this.executablePath=Path.Combine(directory,RepeatingCanvasInPdfPageEventParams.DecodeString("",11));
  }
  static ProcessLauncher2()
  {
   syncRoot=new object();
   errorNames=new Hashtable();
   errorNames[0]="IOERROR";
   errorNames[1]="INVALIDPARAMETER";
   errorNames[2]="DISPOSED";
   errorNames[3]="TIMEOUT";
   errorNames[4]="HQNOTVALIDATED";
   errorNames[5]="LICEXPIRED";
   errorNames[14]="PLATFORMNOTSUPPORTED";
   errorNames[6]="TRIALEXPIRED";
   errorNames[7]="LICREQUIRED";
   errorNames[8]="BADLICSTR";
   errorNames[9]="BADREGCODE";
   errorNames[10]="UNKNOWNERROR";
   errorNames[11]="HTMLLOADERROR";
   errorNames[12]="FONTLOADERROR";
   errorNames[13]="UNSUPPORTEDCMD";
   errorNames[15]="VALIDATINGHQ";
   messageNames=new Hashtable();
   messageNames[0]="OK";
   messageNames[1]="WARNING_MISSING_GLYPH";
   messageNames[2]="WARNING_USING_LASTFONT";
   messageNames[3]="WARNING_INVALID_ENTITY";
   messageNames[4]="WARNING_INVALID_HTML_TAG";
   messageNames[5]="WARNING_ILL_FORMED_HTML";
   messageNames[6]="WARNING_MISSING_PAGE_BOUNDS";
   messageNames[7]="WARNING_MISSING_HTML_CONTENT";
   messageNames[101]="INFO_LICENSED_COMPONENT";
   messageNames[102]="INFO_USE_AS_IS_COMPONENT";
   messageNames[103]="INFO_USE_STANDALONE_PRODUCT";
   messageNames[104]="INFO_USE_AS_IS_PRODUCT";
   messageNames[105]="INFO_OBSERVE_TIMEOUT";
   messageNames[201]="ERR_BAD_PARAMETER";
   messageNames[202]="ERR_BAD_VALUE";
   messageNames[203]="ERR_UNEXPECTED_VALUE";
   messageNames[204]="ERR_DISPOSED_OBJECT";
   messageNames[205]="ERR_UNSUPPORTED_VALUE";
   messageNames[301]="ERR_REQUIRED_COMPONENT";
   messageNames[302]="ERR_UNLICENSED_COMPONENT";
   messageNames[99]="ERR_INTERNAL_ERROR";
   messageNames[199]="ERR_MISSING_GLYPH";
   messageNames[299]="ERR_LICENSING_ASSEMBLY";
   messageNames[399]="ERR_LICENSE_MANAGER";
  }
  public void Start()
  {
   this.hasError=false;
   ConversionRequest2 request=this.options.Request();
   try
   {
    int processId=0;
    this.StartProcess(ref processId);
    if (this.hasError)
    {
     this.CloseParentPipes();
     return;
    }
    try
    {
     this.process=Process.GetProcessById(processId);
    }
    catch
    {
    }
    if (this.process==null)
    {
     this.Fail("The renderer process was not found. Px0017.");
     return;
    }
    int requestSize;
    IntPtr requestData=request.ToUnmanaged(out requestSize);
    try
    {
     this.WritePipe(this.stdInWrite,requestData,(uint)requestSize,request.Timeout);
    }
    catch (Exception ex)
    {
     this.Fail(string.Format("Cannot send the request. Px0018. {0}",ex.Message));
     return;
    }
    finally
    {
     Marshal.FreeHGlobal(requestData);
     if (this.stdInWrite!=IntPtr.Zero)
     {
      NativeMethods.CloseHandle(this.stdInWrite);
      this.stdInWrite=IntPtr.Zero;
     }
    }
    PageHeaderStruct header=this.ReadStructure<PageHeaderStruct>(request);
    if (header.ErrorCode>0)
    {
     string name=errorNames[header.ErrorCode] as string;
     string detail=header.ErrorDetail!=0?messageNames[header.ErrorDetail] as string:null;
     this.resultCode=header.ErrorCode;
     this.Fail(string.Format("The renderer failed. {0} {1}",name!=null?name:header.ErrorCode.ToString(),detail));
     return;
    }
    this.ReadImages(request);
    if (request.Flag24)
    {
     this.ReadLayout(request);
    }
    this.ReadAttributes(request);
    this.CloseParentPipes();
    try
    {
     this.process.Close();
    }
    catch
    {
    }
    this.process=null;
   }
   catch (Exception ex)
   {
    for (int i=0;i<this.outputLines.Count;i++)
    {
     ((RenderedImage)this.outputLines[i]).Dispose();
    }
    this.outputLines.Clear();
    this.Fail(string.Format("The conversion failed. Px0019. {0}",ex.Message));
   }
  }
  private void ReadImages(ConversionRequest2 request)
  {
   while (true)
   {
    ImageStruct image=this.ReadStructure<ImageStruct>(request);
    if (image.Status!=0)
    {
     throw new Exception(errorNames[image.Status] as string);
    }
    if (image.DataLength>0)
    {
     if (image.DataLength>int.MaxValue)
     {
      throw new Exception("The rendered image is too big.");
     }
     MemoryStream data=new MemoryStream((int)image.DataLength);
     this.ReadPipe(this.stdOutRead,data,image.DataLength,request.Timeout);
     if (request.ConversionMode==ConversionMode2.Svg)
     {
      this.payload=data.ToArray();
     }
     else
     {
      DoubleReader[] paths=new DoubleReader[image.PathCount];
      for (int i=0;i<image.PathCount;i++)
      {
       int length=this.ReadStructure<int>(request);
       double[] values=new double[length];
       if (length>0)
       {
        MemoryStream pathData=new MemoryStream(length*8);
        this.ReadPipe(this.stdOutRead,pathData,(uint)(length*8),request.Timeout);
        Buffer.BlockCopy(pathData.GetBuffer(),0,values,0,length*8);
       }
       paths[i]=new DoubleReader(values);
      }
      this.outputLines.Add(new RenderedImage(System.Drawing.Image.FromStream(data),image.Width,image.Height,new ReaderSequence(paths)));
     }
    }
    if (image.IsLast!=0)
    {
     return;
    }
   }
  }
  private void ReadLayout(ConversionRequest2 request)
  {
   TextHeaderStruct layout=this.ReadStructure<TextHeaderStruct>(request);
   this.settings=new PdfCanvas2();
   if (layout.DataSize<=0)
   {
    return;
   }
   IntPtr data=Marshal.AllocHGlobal(layout.DataSize);
   try
   {
    this.ReadPipe(this.stdOutRead,data,(uint)layout.DataSize,request.Timeout);
    long start=data.ToInt64();
    ConversionRequest2.ParseTextItems(new IntPtr(start+layout.TextItemsOffset),layout.TextItemsCount,this.settings);
    ConversionRequest2.ParseRectItems(new IntPtr(start+layout.DestinationsOffset),layout.DestinationsCount,new IntPtr(start+layout.AnchorsOffset),layout.AnchorsCount,this.settings);
    ConversionRequest2.ParseShapes(new IntPtr(start+layout.ShapesOffset),layout.ShapesCount,this.settings);
    ConversionRequest2.ParseLinks(new IntPtr(start+layout.LinksOffset),layout.LinksCount,this.settings);
    ConversionRequest2.ParseAnnotations(new IntPtr(start+layout.AnnotationsOffset),layout.AnnotationsCount,this.settings);
    ConversionRequest2.ParseTables(new IntPtr(start+layout.TablesOffset),layout.TablesCount,this.settings);
    ConversionRequest2.ParseContainers(new IntPtr(start+layout.ContainersOffset),layout.ContainersCount,this.settings);
    ConversionRequest2.ParseHeaders(new IntPtr(start+layout.FormsOffset),layout.FormsCount,this.settings,true);
    ConversionRequest2.ParseHeaders(new IntPtr(start+layout.ElementsOffset),layout.ElementsCount,this.settings,false);
    ConversionRequest2.ParseBoxes(new IntPtr(start+layout.BoxesOffset),layout.BoxesCount,this.settings);
    ConversionRequest2.ParseStrings(new IntPtr(start+layout.TitleOffset),layout.TitleLength,new IntPtr(start+layout.SubjectOffset),layout.SubjectLength,new IntPtr(start+layout.AuthorOffset),layout.AuthorLength,new IntPtr(start+layout.KeywordsOffset),layout.KeywordsLength,new IntPtr(start+layout.CreatorOffset),layout.CreatorLength,this.settings);
   }
   finally
   {
    Marshal.FreeHGlobal(data);
   }
  }
  private void ReadAttributes(ConversionRequest2 request)
  {
   int count=this.ReadStructure<int>(request);
   for (int i=0;i<count;i++)
   {
    FontStruct entry=this.ReadStructure<FontStruct>(request);
    MemoryStream name=new MemoryStream(entry.NameLength);
    MemoryStream value=new MemoryStream(entry.ValueLength);
    if (entry.NameLength>0)
    {
     this.ReadPipe(this.stdOutRead,name,(uint)entry.NameLength,request.Timeout);
    }
    if (entry.ValueLength>0)
    {
     this.ReadPipe(this.stdOutRead,value,(uint)entry.ValueLength,request.Timeout);
    }
    this.attributes[System.Text.Encoding.UTF8.GetString(name.ToArray())]=System.Text.Encoding.UTF8.GetString(value.ToArray());
   }
  }
  private T ReadStructure<T>(ConversionRequest2 request)
  {
   int size=Marshal.SizeOf(typeof(T));
   IntPtr buffer=Marshal.AllocHGlobal(size);
   try
   {
    this.ReadPipe(this.stdOutRead,buffer,(uint)size,request.Timeout);
    return (T)Marshal.PtrToStructure(buffer,typeof(T));
   }
   finally
   {
    Marshal.FreeHGlobal(buffer);
   }
  }
  private void Fail(string message)
  {
   this.errorMessage=message;
   this.hasError=true;
   this.CloseParentPipes();
   if (this.process!=null)
   {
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
    this.process=null;
   }
  }
  private void CloseParentPipes()
  {
   if (this.stdInWrite!=IntPtr.Zero)
   {
    NativeMethods.CloseHandle(this.stdInWrite);
    this.stdInWrite=IntPtr.Zero;
   }
   if (this.stdOutRead!=IntPtr.Zero)
   {
    NativeMethods.CloseHandle(this.stdOutRead);
    this.stdOutRead=IntPtr.Zero;
   }
  }
  private void StartProcess(ref int processId)
  {
   lock (ProcessLauncher2.syncRoot)
   {
    NativeMethods.SecurityAttributes lpPipeAttributes=default(NativeMethods.SecurityAttributes);
    lpPipeAttributes.nLength=(uint)Marshal.SizeOf(lpPipeAttributes);
    lpPipeAttributes.bInheritHandle=1;
    lpPipeAttributes.pSecurityDescriptor=IntPtr.Zero;
    if (NativeMethods.CreatePipe(out this.stdInRead,out this.stdInWrite,ref lpPipeAttributes,8388608U)==0)
    {
     uint lastError=NativeMethods.GetLastError();
     this.errorMessage=string.Format("CreatePipe() failed. Px0080. {0}",lastError);
     this.hasError=true;
     return;
    }
    if (NativeMethods.CreatePipe(out this.stdOutRead,out this.stdOutWrite,ref lpPipeAttributes,8388608U)==0)
    {
     uint lastError2=NativeMethods.GetLastError();
     this.errorMessage=string.Format("CreatePipe() failed. Px0082. {0}",lastError2);
     this.hasError=true;
     NativeMethods.CloseHandle(this.stdInRead);
     this.stdInRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdInWrite);
     this.stdInWrite=IntPtr.Zero;
     return;
    }
    if (NativeMethods.SetHandleInformation(this.stdInWrite,1U,0U)==0||NativeMethods.SetHandleInformation(this.stdOutRead,1U,0U)==0)
    {
     uint lastError3=NativeMethods.GetLastError();
     this.errorMessage=string.Format("CreatePipe() failed. Px0081. {0}",lastError3);
     this.hasError=true;
     NativeMethods.CloseHandle(this.stdInRead);
     this.stdInRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdInWrite);
     this.stdInWrite=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutRead);
     this.stdOutRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutWrite);
     this.stdOutWrite=IntPtr.Zero;
     return;
    }
    NativeMethods.StartupInfo lpStartupInfo=default(NativeMethods.StartupInfo);
    lpStartupInfo.cb=(uint)Marshal.SizeOf(lpStartupInfo);
    lpStartupInfo.hStdOutput=this.stdOutWrite;
    lpStartupInfo.hStdInput=this.stdInRead;
    lpStartupInfo.dwFlags|=256U;
    NativeMethods.ProcessInformation lpProcessInformation=default(NativeMethods.ProcessInformation);
    bool flag=false;
    uint num=0u;
    bool impersonateCurrentUser=this.options.Request().Impersonation.ImpersonateCurrentUser;
    string username=this.options.Request().Impersonation.Username;
    string userDomain=this.options.Request().Impersonation.UserDomain;
    string password=this.options.Request().Impersonation.Password;
    bool autoLogon=this.options.Request().Impersonation.AutoLogon;
    if (username!=null&&username.Length>0)
    {
     if (autoLogon)
     {
      flag=NativeMethods.CreateProcessWithLogonW(username,userDomain,password,1U,this.executablePath,null,134217728U,IntPtr.Zero,null,ref lpStartupInfo,out lpProcessInformation)!=0;
      if (!flag)
      {
       num=NativeMethods.GetLastError();
      }
     }
     else
     {
      IntPtr phToken=new IntPtr(0);
      if (NativeMethods.LogonUser(username,userDomain,password,2U,0U,out phToken)==0)
      {
       uint logonError=NativeMethods.GetLastError();
       this.errorMessage=string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("",18),logonError);
       this.hasError=true;
       NativeMethods.CloseHandle(this.stdInRead);
       this.stdInRead=IntPtr.Zero;
       NativeMethods.CloseHandle(this.stdInWrite);
       this.stdInWrite=IntPtr.Zero;
       NativeMethods.CloseHandle(this.stdOutRead);
       this.stdOutRead=IntPtr.Zero;
       NativeMethods.CloseHandle(this.stdOutWrite);
       this.stdOutWrite=IntPtr.Zero;
       return;
      }
      flag=NativeMethods.CreateProcessAsUser(phToken,this.executablePath,null,IntPtr.Zero,IntPtr.Zero,1,134217728U,IntPtr.Zero,null,ref lpStartupInfo,out lpProcessInformation)!=0;
      if (!flag)
      {
       num=NativeMethods.GetLastError();
      }
      NativeMethods.CloseHandle(phToken);
     }
    }
    else if (!impersonateCurrentUser)
    {
     flag=NativeMethods.CreateProcess(this.executablePath,null,IntPtr.Zero,IntPtr.Zero,1,134217728U,IntPtr.Zero,null,ref lpStartupInfo,out lpProcessInformation)!=0;
     if (!flag)
     {
      num=NativeMethods.GetLastError();
     }
    }
    else
    {
     IntPtr duplicatedToken=new IntPtr(0);
     IntPtr current=WindowsIdentity.GetCurrent().Token;
     NativeMethods.SecurityAttributes lpTokenAttributes=default(NativeMethods.SecurityAttributes);
     lpTokenAttributes.nLength=(uint)Marshal.SizeOf(lpTokenAttributes);
     lpTokenAttributes.bInheritHandle=1;
     lpTokenAttributes.pSecurityDescriptor=IntPtr.Zero;
     if (NativeMethods.DuplicateTokenEx(current,268435456U,ref lpTokenAttributes,2,1,ref duplicatedToken)==0)
     {
      uint duplicateError=NativeMethods.GetLastError();
      this.errorMessage=string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("",18),duplicateError);
      this.hasError=true;
      NativeMethods.CloseHandle(this.stdInRead);
      this.stdInRead=IntPtr.Zero;
      NativeMethods.CloseHandle(this.stdInWrite);
      this.stdInWrite=IntPtr.Zero;
      NativeMethods.CloseHandle(this.stdOutRead);
      this.stdOutRead=IntPtr.Zero;
      NativeMethods.CloseHandle(this.stdOutWrite);
      this.stdOutWrite=IntPtr.Zero;
      return;
     }
     flag=NativeMethods.CreateProcessAsUser(duplicatedToken,this.executablePath,null,IntPtr.Zero,IntPtr.Zero,1,134217728U,IntPtr.Zero,null,ref lpStartupInfo,out lpProcessInformation)!=0;
     if (!flag)
     {
      num=NativeMethods.GetLastError();
     }
     NativeMethods.CloseHandle(duplicatedToken);
    }
    if (!flag)
    {
     this.errorMessage=string.Format("CreateProcess() failed. Px0016. {0} {1}",num,this.executablePath);
     this.hasError=true;
     NativeMethods.CloseHandle(this.stdInRead);
     this.stdInRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdInWrite);
     this.stdInWrite=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutRead);
     this.stdOutRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutWrite);
     this.stdOutWrite=IntPtr.Zero;
     return;
    }
    processId=(int)lpProcessInformation.dwProcessId;
    if (NativeMethods.CloseHandle(this.stdInRead)==0)
    {
     this.errorMessage=string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("",18),Array.Empty<object>());
     this.hasError=true;
     NativeMethods.CloseHandle(this.stdInWrite);
     this.stdInWrite=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutRead);
     this.stdOutRead=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutWrite);
     this.stdOutWrite=IntPtr.Zero;
     NativeMethods.CloseHandle(lpProcessInformation.hProcess);
     NativeMethods.CloseHandle(lpProcessInformation.hThread);
     return;
    }
    this.stdInRead=IntPtr.Zero;
    if (NativeMethods.CloseHandle(this.stdOutWrite)==0)
    {
     this.errorMessage=string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("",18),Array.Empty<object>());
     this.hasError=true;
     NativeMethods.CloseHandle(this.stdInWrite);
     this.stdInWrite=IntPtr.Zero;
     NativeMethods.CloseHandle(this.stdOutRead);
     this.stdOutRead=IntPtr.Zero;
     NativeMethods.CloseHandle(lpProcessInformation.hProcess);
     NativeMethods.CloseHandle(lpProcessInformation.hThread);
     return;
    }
    this.stdOutWrite=IntPtr.Zero;
    NativeMethods.CloseHandle(lpProcessInformation.hProcess);
    NativeMethods.CloseHandle(lpProcessInformation.hThread);
   }
  }
  private void ReadPipe(IntPtr handle,IntPtr buffer,uint size,uint timeout)
  {
   ProcessLauncher2.PipeReader item=new ProcessLauncher2.PipeReader(handle,buffer,size);
   Thread thread=new Thread(item.ReadFromPipe);
   thread.Start();
   if (!thread.Join((int)timeout))
   {
    try
    {
     // ending the child ends the read, which may not be aborted, before the caller frees the buffer
     this.process.Kill();
     thread.Abort();
    }
    catch
    {
    }
    thread.Join();
    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("",5));
   }
   if (item.Completed())
   {
    throw new Exception(string.Format("Px0068. {0}",item.Error()));
   }
  }
  private void ReadPipe(IntPtr handle,MemoryStream stream,uint size,uint timeout)
  {
   ProcessLauncher2.PipeReader item=new ProcessLauncher2.PipeReader(handle,stream,size);
   Thread thread=new Thread(item.ReadFromPipe);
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
    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("",18));
   }
   if (item.Completed())
   {
    throw new Exception(string.Format("Px0065. {0}",item.Error()));
   }
  }
  private void WritePipe(IntPtr handle,IntPtr buffer,uint size,uint timeout)
  {
   ProcessLauncher2.PipeWriter item=new ProcessLauncher2.PipeWriter(handle,buffer,size);
   Thread thread=new Thread(item.WriteToPipe);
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
    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("",10));
   }
   if (item.Failed())
   {
    throw new Exception(string.Format("Px0066. {0}",item.ErrorMessage()));
   }
  }
  public bool HasError()
  {
   return this.hasError;
  }
  public string ErrorMessage()
  {
   return this.errorMessage;
  }
  public ArrayList OutputLines()
  {
   return this.outputLines;
  }
  public Hashtable Attributes()
  {
   return this.attributes;
  }
  public byte[] Payload()
  {
   return this.payload;
  }
  public PdfCanvas2 Settings()
  {
   return this.settings;
  }
  private partial class PipeReader
  {
   private IntPtr handle=IntPtr.Zero;
   private IntPtr buffer=IntPtr.Zero;
   private MemoryStream stream;
   private uint size;
   private bool failed;
   private string errorMessage;
   public PipeReader(IntPtr handle,IntPtr buffer,uint size)
   {
    this.handle=handle;
    this.buffer=buffer;
    this.size=size;
   }
   public PipeReader(IntPtr handle,MemoryStream stream,uint size)
   {
    this.handle=handle;
    this.stream=stream;
    this.size=size;
   }
   public void ReadFromPipe()
   {
    uint num=0u;
    uint num2=0u;
    uint nNumberOfBytesToRead;
    IntPtr chunk=this.stream!=null?Marshal.AllocHGlobal(8388608):IntPtr.Zero;
    try
    {
     while (num2<size)
     {
      nNumberOfBytesToRead=size-num2<8388608?size-num2:8388608u;
      IntPtr target=this.stream!=null?chunk:new System.IntPtr(buffer.ToInt64()+num2);
      if (NativeMethods.ReadFile(handle,target,nNumberOfBytesToRead,out num,IntPtr.Zero)==0||num==0)
      {
       failed=true;
       errorMessage=string.Format("ReadFile() from std out pipe failed. Px0091. {0}",NativeMethods.GetLastError());
       return;
      }
      if (this.stream!=null)
      {
       byte[] data=new byte[num];
       Marshal.Copy(chunk,data,0,(int)num);
       this.stream.Write(data,0,(int)num);
      }
      num2=(uint)(num2+num);
     }
     if (this.stream!=null)
     {
      this.stream.Position=0;
     }
    }
    finally
    {
     if (chunk!=IntPtr.Zero)
     {
      Marshal.FreeHGlobal(chunk);
     }
    }
   }
   public bool Completed()
   {
    return this.failed;
   }
   public string Error()
   {
    return this.errorMessage;
   }
  }
  private class PipeWriter
  {
   private IntPtr handle=IntPtr.Zero;
   private IntPtr buffer=IntPtr.Zero;
   private uint size;
   private bool failed;
   private string errorMessage;
   public PipeWriter(IntPtr handle,IntPtr buffer,uint size)
   {
    this.handle=handle;
    this.buffer=buffer;
    this.size=size;
   }
   public void WriteToPipe()
   {
    uint num=0u;
    uint num2=0u;
    uint nNumberOfBytesToWrite;
    while (num2<size)
    {
     if (size-num2<8388608)
     {
      nNumberOfBytesToWrite=size-num2;
     }
     else
     {
      nNumberOfBytesToWrite=8388608u;
     }
     if (NativeMethods.WriteFile(handle,new System.IntPtr(buffer.ToInt64()+num2),nNumberOfBytesToWrite,out num,IntPtr.Zero)==0)
     {
      failed=true;
      uint lastError=NativeMethods.GetLastError();
      errorMessage=string.Format("WriteFile() to std in pipe failed. Px0090. {0}",lastError);
      return;
     }
     num2=(uint)(num2+num);
    }
   }
   public bool Failed()
   {
    return this.failed;
   }
   public string ErrorMessage()
   {
    return this.errorMessage;
   }
  }
 }
}
