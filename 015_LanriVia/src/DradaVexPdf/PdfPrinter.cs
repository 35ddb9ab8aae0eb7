/*
 * Prints a PDF, or counts its pages, by sending the whole document to a separate process over that
 * process's standard input and reading its replies from standard output. Every PrintPdf and
 * PdfPageCount overload converts its input from a file path to a stream to a byte array, then
 * calls ActualPrint. ActualPrint launches the process and writes a run-time command. It then
 * writes a request header followed by null-terminated passwords and the PDF bytes, and reads back
 * an error record and a page count. Counting stops there. Printing clamps the page range and hands
 * the still-running process to a print job that raises this object's page events.
 */
using System;
using System.IO;
using LanriVia;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Each PdfPageCount or PrintPdf call starts its own process and shuts it down before
    /// returning. Between calls the object keeps only its settings and the last page count in
    /// PdfInfo.
    /// </summary>
    public class PdfPrinter
	{
		#region Private fields

		private string m_userPassword;
		private string m_ownerPassword;
		private string m_serialNumber;
		private string m_rdaFilePath;
		private PageOptions m_userImpersonation;
		private PdfInfo m_pdfInfo;
		private PdfPrintColor m_color;
		private PageSettings m_pageSettings;
		private string m_documentName;
		private PrinterSettings m_printerSettings;
		private bool m_silentPrinting;
		/// <summary>
		/// Sent once per call, as the first message to the process, after a cast to an unsigned
		/// value.
		/// </summary>
		private int m_maxRunTime = 7200;
		/// <summary>
		/// Copied into the request header of each call as an unsigned value.
		/// </summary>
		private int m_dpi = 300;
		private bool m_hardMarginsEnabled = true;

		#endregion

		#region Public members
		
		/// <summary>
		/// Every reference-typed member a getter exposes is created here, except the passwords,
		/// serial number and path, so those getters never return null. A new PrinterSettings
		/// targets the system default printer until the caller changes it.
		/// </summary>
		public PdfPrinter()
		{
			m_userImpersonation = new PageOptions();
			m_pdfInfo = new PdfInfo();

			m_pageSettings = new System.Drawing.Printing.PageSettings();

			m_documentName = "Pdf Document";

			m_printerSettings = new System.Drawing.Printing.PrinterSettings();
		}

        /// <summary>
        /// These three events fire only through the internal Raise methods below, which do nothing
        /// when no handler is attached.
        /// </summary>
        public event PdfPrinterPagePrintDelegate PdfPagePrintEvent;

        public event PdfPrinterPagePrintedDelegate PdfPagePrintedEvent;

        public event PdfPrinterBeforePrintPageDelegate BeforePdfPagePrintEvent;

        public PageSettings PageSettings
		{
			get {
				return m_pageSettings;
			}
		}

		public string DocumentName
		{
			get { 
				return m_documentName;
			}
			set {
				m_documentName = value;
			}
		}

		public PrinterSettings PrinterSettings
		{
			get {
				return m_printerSettings;
			}
		}

		public int MaxRunTime
		{
			get { 
				return m_maxRunTime;
			}
			set { 
				m_maxRunTime = value;
			}
		}

		public string UserPassword
		{
			get {
				return m_userPassword;
			}
			set {
				m_userPassword = value;
			}
		}

		public string OwnerPassword
		{
			get {
				return m_ownerPassword;
			}
			set {
				m_ownerPassword = value;
			}
		}

		public string SerialNumber
		{
			get {
				return m_serialNumber;
			}
			set {
				m_serialNumber = value;
			}
		}

		public bool SilentPrinting
		{
			get {
				return m_silentPrinting;
			}
			set {
				m_silentPrinting = value;
			}
		}

		public bool HardMarginsEnabled
		{
			get {
				return m_hardMarginsEnabled;
			}
			set {
				m_hardMarginsEnabled = value;
			}
		}

		/// <summary>
		/// Passed into the PageSource that each ActualPrint call builds, so changes apply from the
		/// next call onward.
		/// </summary>
		internal PageOptions UserImpersonation
		{
			get {
				return m_userImpersonation;
			}
		}

		/// <summary>
		/// Only stored here; it is read when the next ActualPrint call creates its PageSource.
		/// </summary>
		public void SetRdaFilePath(string filePath)
		{
			m_rdaFilePath = filePath;
		}

		public PdfInfo PdfInfo
		{
			get {
				return m_pdfInfo;
			}
		}

		public PdfPrintColor PrintColor
		{
			get {
				return m_color;
			}
			set {
				m_color = value;
			}
		}

		public int DPI
		{
			get {
				return m_dpi;
			}
			set {
				m_dpi = value;
			}
		}

		/// <summary>
		/// Handlers run synchronously on whichever thread calls this method.
		/// </summary>
		internal void RaisePagePrint(PdfPrinterPagePrintParams pagePrintParams)
		{
			if (PdfPagePrintEvent != null)
				PdfPagePrintEvent(pagePrintParams);
		}

		internal void RaisePagePrinted(PdfPrinterPagePrintedParams pagePrintedParams)
		{
			if (PdfPagePrintedEvent != null)
				PdfPagePrintedEvent(pagePrintedParams);
		}

		internal void RaiseBeforePrintPage(PdfPrinterBeforePrintPageParams prm)
		{
			if (BeforePdfPagePrintEvent != null)
				BeforePdfPagePrintEvent(prm);
		}

		/// <summary>
		/// Opens the file for reading with shared read access, so other readers may keep it open.
		/// The stream is disposed once its bytes have been read.
		/// </summary>
		public int PdfPageCount(string pdfFile)
		{
			// check pdf file
			if (pdfFile == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

			// open file
			using (FileStream fs = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				return PdfPageCount(fs);
			}
		}

		/// <summary>
		/// Reads the stream through to its end with PdfUtilities.ReadWholeStream before anything is
		/// sent, so the whole document is held in memory.
		/// </summary>
		public int PdfPageCount(Stream pdfStream)
		{
			if (pdfStream == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

			// read pdf bytes
			byte[] pdfBytes = PdfUtilities.ReadWholeStream(pdfStream);

			return PdfPageCount(pdfBytes);
		}

		/// <summary>
		/// Launches the process just like printing, but in CountPages mode with a nominal range of
		/// 1 to 0. As a side effect, PdfInfo.PdfPageCount is updated.
		/// </summary>
		public int PdfPageCount(byte[] pdfBuffer)
		{
			uint pdfPageCount = 0;
			ActualPrint(pdfBuffer, 1, 0, PrintMode.CountPages, ref pdfPageCount);
			return (int)pdfPageCount;
		}

		/// <summary>
		/// A last page of 0 means through the end of the document, because ActualPrint replaces a
		/// last page below 1 with the page count.
		/// </summary>
		public void PrintPdf(string pdfFile)
		{
			PrintPdf(pdfFile, 1, 0);
		}

		public void PrintPdf(Stream pdfStream)
		{
			PrintPdf(pdfStream, 1, 0);
		}

		public void PrintPdf(byte[] pdfBuffer)
		{
			PrintPdf(pdfBuffer, 1, 0);
		}

		public void PrintPdf(string pdfFile, int firstPdfPageNumber)
		{
			PrintPdf(pdfFile, firstPdfPageNumber, 0);
		}

		public void PrintPdf(Stream pdfStream, int firstPdfPageNumber)
		{
			PrintPdf(pdfStream, firstPdfPageNumber, 0);
		}

		public void PrintPdf(byte[] pdfBuffer, int firstPdfPageNumber)
		{
			PrintPdf(pdfBuffer, firstPdfPageNumber, 0);
		}

		public void PrintPdf(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			// check pdf file
			if (pdfFile == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

			// open file
			using (FileStream fs = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read)) {
				PrintPdf(fs, firstPdfPageNumber, lastPdfPageNumber);
			}
		}

		public void PrintPdf(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			if (pdfStream == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));

			// read pdf bytes
			byte[] pdfBytes = PdfUtilities.ReadWholeStream(pdfStream);

			PrintPdf(pdfBytes, firstPdfPageNumber, lastPdfPageNumber);
		}

		public void PrintPdf(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			uint pdfPageCount = 0;
			ActualPrint(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, PrintMode.Print, ref pdfPageCount);
		}

		#endregion

		#region Private members

		/// <summary>
		/// Runs one whole exchange with a new process. The message order must match what the
		/// process expects: run-time command, request header with passwords, PDF bytes; then read
		/// the result record and the page count. Each step shuts the process down and wraps its
		/// exception before rethrowing, and the outer finally shuts it down again on every path.
		/// </summary>
		private void ActualPrint(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, PrintMode operation, ref uint pdfPageCount)
		{
			if (pdfBuffer == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			// Checked before the process starts and passed to the print job. Counting pages
			// computes it too, but never uses it.
			bool serialNumberValid = ElementFactory.Create(SerialNumber).IsValid();
			PageSource pageSource = new PageSource(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), m_rdaFilePath, UserImpersonation);
			ProcessLauncher processLauncher = new ProcessLauncher(pageSource);
			IntPtr nativeBuffer = IntPtr.Zero;

			try
			{
				// start the printing process
				processLauncher.Launch();
				// A launch failure is reported with the launcher's own message, before anything is
				// written.
				if (processLauncher.HasFailed())
					throw new DradaVexPdfException(processLauncher.ErrorMessage());

				// send the maximum run time
				try
				{
					// Command 4 carries only the run-time limit. The struct is marshalled into
					// unmanaged memory because Write takes a pointer and a byte length.
					NativePageCountInfo2 runTimeParams = new NativePageCountInfo2();
					int runTimeParamsLength = Marshal.SizeOf(runTimeParams);
					runTimeParams.Command = 4;
					runTimeParams.MaxRunTime = (uint)m_maxRunTime;
					nativeBuffer = Marshal.AllocHGlobal(runTimeParamsLength);
					Marshal.StructureToPtr(runTimeParams, nativeBuffer, false);
					processLauncher.Write(processLauncher.StdInputWrite, nativeBuffer, (uint)runTimeParamsLength, pageSource.TimeoutMs());
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						// Shutdown errors are swallowed so the wrapped message from the write
						// failure is the one that reaches the caller.
						processLauncher.Shutdown();
					}
					catch { }

					throw new DradaVexPdfException(String.Format(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), ex.Message), new object[] { }));
				}
				finally
				{
					// Resetting the pointer to zero keeps the later blocks, which reuse the same
					// variable, from freeing this memory a second time.
					if (nativeBuffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(nativeBuffer);
						nativeBuffer = IntPtr.Zero;
					}
				}

				// send the operation parameters, the password(s) and the pdf buffer
				try
				{
					NativePrintRequest printRequest = new NativePrintRequest();
					int printRequestLength = Marshal.SizeOf(printRequest);
					// The enum and int settings are cast without range checks. A negative page
					// number or DPI reaches the process as a large unsigned value, and the color
					// is cut to one byte.
					printRequest.Operation = (uint)operation;
					printRequest.FirstPageNumber = (uint)firstPdfPageNumber;
					printRequest.LastPageNumber = (uint)lastPdfPageNumber;
					printRequest.PdfDataLength = (uint)pdfBuffer.Length;
					printRequest.PrintColor = (byte)m_color;
					printRequest.Dpi = (uint)m_dpi;
					// Offsets are relative to the start of the password area. For example, owner
					// "ab" becomes 3 bytes at offset 0, and a null user password becomes 1 byte
					// (just the terminator) at offset 3, giving PasswordsLength 4.
					uint passwordsLength = 0;

					// get owner password bytes
					byte[] ownerPasswordBytes = System.Text.Encoding.UTF8.GetBytes(
						m_ownerPassword == null ? String.Empty : m_ownerPassword);
					// Each password is copied into a buffer one byte longer than its UTF-8 form,
					// so the last byte is a terminator even when the password is empty or null.
					byte[] ownerPasswordBuffer = new byte[ownerPasswordBytes.Length + 1];
					System.Array.Copy(ownerPasswordBytes, ownerPasswordBuffer, ownerPasswordBytes.Length);
					ownerPasswordBuffer[ownerPasswordBuffer.Length - 1] = 0; // null terminator
					printRequest.OwnerPasswordOffset = passwordsLength;
					printRequest.OwnerPasswordLength = (uint)ownerPasswordBuffer.Length;
					passwordsLength += printRequest.OwnerPasswordLength;

					// get user password bytes
					byte[] userPasswordBytes = System.Text.Encoding.UTF8.GetBytes(
						m_userPassword == null ? String.Empty : m_userPassword);
					byte[] userPasswordBuffer = new byte[userPasswordBytes.Length + 1];
					System.Array.Copy(userPasswordBytes, userPasswordBuffer, userPasswordBytes.Length);
					userPasswordBuffer[userPasswordBuffer.Length - 1] = 0; // null terminator
					printRequest.UserPasswordOffset = passwordsLength;
					printRequest.UserPasswordLength = (uint)userPasswordBuffer.Length;
					passwordsLength += printRequest.UserPasswordLength;
					printRequest.PasswordsLength = passwordsLength;

					// allocate native buffer for parameters and password(s)
					uint requestBufferLength = passwordsLength + (uint)printRequestLength;
					// One allocation holds the marshalled header followed directly by the password
					// area, so both go out in a single Write.
					nativeBuffer = Marshal.AllocHGlobal((int)requestBufferLength);

					// create parameters in buffer
					Marshal.StructureToPtr(printRequest, nativeBuffer, false);

					// set owner and user passwords in native buffer
					IntPtr passwordBufferAdvancedPointer = new System.IntPtr(nativeBuffer.ToInt64() + printRequestLength);
					IntPtr passwordBufferAdvancedPointer2 = System.IntPtr.Zero;
					// The password area begins right after the header, and each password lands at
					// that base plus its offset.
					passwordBufferAdvancedPointer2 = new System.IntPtr(passwordBufferAdvancedPointer.ToInt64() + printRequest.OwnerPasswordOffset);
					Marshal.Copy(ownerPasswordBuffer, 0, passwordBufferAdvancedPointer2, (int)printRequest.OwnerPasswordLength);
					passwordBufferAdvancedPointer2 = new System.IntPtr(passwordBufferAdvancedPointer.ToInt64() + printRequest.UserPasswordOffset);
					// The PDF bytes go in a separate write after this buffer. The process learns
					// their size from PdfDataLength in the header.
					Marshal.Copy(userPasswordBuffer, 0, passwordBufferAdvancedPointer2, (int)printRequest.UserPasswordLength);

					// send parameters and password(s)
					processLauncher.Write(processLauncher.StdInputWrite, nativeBuffer, requestBufferLength, pageSource.TimeoutMs());

					// send pdf buffer
					processLauncher.Write(processLauncher.StdInputWrite, pdfBuffer, (uint)pdfBuffer.Length, pageSource.TimeoutMs());
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Shutdown();
					}
					catch { }

					throw new DradaVexPdfException(String.Format(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), ex.Message), new object[] { }));
				}
				finally
				{
					if (nativeBuffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(nativeBuffer);
						nativeBuffer = IntPtr.Zero;
					}
				}

				// read the operation result
				NativeCounts operationResult = new NativeCounts();
				// The reply is read as a fixed-size record matching the NativeCounts layout. The
				// read is bounded by the same PageSource timeout used for the writes.
				uint operationResultLength = (uint)Marshal.SizeOf(operationResult);
				try
				{
					nativeBuffer = Marshal.AllocHGlobal((int)operationResultLength);
					processLauncher.Read(processLauncher.StdOutputRead, nativeBuffer, operationResultLength, pageSource.TimeoutMs());
					// The record is copied out of unmanaged memory before the finally frees the
					// buffer.
					operationResult = (NativeCounts)Marshal.PtrToStructure(nativeBuffer, typeof(NativeCounts));
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Shutdown();
					}
					catch { }

					throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), ex.Message));
				}
				finally
				{
					if (nativeBuffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(nativeBuffer);
						nativeBuffer = IntPtr.Zero;
					}
				}

				// check for error
				if (operationResult.ErrorCode != 0)
				{
					// close process
					try
					{
						// The process is shut down before the message is built, so it does not
						// stay alive while the exception propagates.
						processLauncher.Shutdown();
					}
					catch { }

					// The code is looked up in the launcher's message table. A code missing from
					// the table gives null and falls back to a generic message.
					string errorMsg = ProcessLauncher.ErrorMessages[operationResult.ErrorCode] as string;
					string errorFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 4);
					if (errorMsg == null)
						errorMsg = RepeatingCanvasInPdfPageEventParams.DecodeString("", 4);

					throw new DradaVexPdfException(String.Format(String.Format(errorFormat, errorMsg), new object[] { }));
				}

				// read the pdf page count
				NativePageCountInfo pageCountInfo = new NativePageCountInfo();
				uint pageCountInfoLength = (uint)Marshal.SizeOf(pageCountInfo);
				try
				{
					nativeBuffer = Marshal.AllocHGlobal((int)pageCountInfoLength);
					// The page count comes only after a zero error code; a nonzero code has
					// already thrown.
					processLauncher.Read(processLauncher.StdOutputRead, nativeBuffer, pageCountInfoLength, pageSource.TimeoutMs());
					pageCountInfo = (NativePageCountInfo)Marshal.PtrToStructure(nativeBuffer, typeof(NativePageCountInfo));
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Shutdown();
					}
					catch { }

					throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), ex.Message));
				}
				finally
				{
					if (nativeBuffer != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(nativeBuffer);
						nativeBuffer = IntPtr.Zero;
					}
				}

				// Stored in PdfInfo for both counting and printing, so callers can read it after
				// PrintPdf as well.
				pdfPageCount = pageCountInfo.PageCount;
				m_pdfInfo.PdfPageCount = (int)pdfPageCount;

				// Counting ends here. The outer finally still shuts the process down.
				if (operation != PrintMode.Print)
					return;

				// compute the range of pages to print
				int firstPageNumber = firstPdfPageNumber;
				int lastPageNumber = lastPdfPageNumber;
				// For a 10-page file: range 0..0 becomes 1..10 (10 pages), 3..15 becomes 3..10 (8
				// pages), and 12..0 becomes 12..10, which leaves -1 pages and returns without
				// printing.
				if (firstPageNumber < 1)
					firstPageNumber = 1;
				if (lastPageNumber < 1 || lastPageNumber > pdfPageCount)
					lastPageNumber = (int)pdfPageCount;

				int pagesToPrint = lastPageNumber - firstPageNumber + 1;
				if (pagesToPrint <= 0)
					return;

				// print the pages
				PdfPrintJob printJob = null;
				try
				{
					// The print job reuses the already-running process and page source, and
					// receives this object so it can raise the page events.
					printJob = new PdfPrintJob(this, processLauncher, pageSource, serialNumberValid, pagesToPrint, m_silentPrinting, m_hardMarginsEnabled);
					printJob.Print();
				}
				finally
				{
					// Handlers are detached even if Print throws, so the job keeps no references
					// through this object's events.
					if (printJob != null)
						printJob.DetachHandlers();
				}
			}
			finally
			{
				// close process
				try
				{
					// Runs on every exit path, including success, so each call leaves no process
					// behind. After an inner failure this is a second Shutdown, and its exceptions
					// are ignored.
					processLauncher.Shutdown();
				}
				catch { }
			}
		}
		
		#endregion
	}
}
