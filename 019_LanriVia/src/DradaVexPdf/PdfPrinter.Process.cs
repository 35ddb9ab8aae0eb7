/*
 * Prints a PDF through the same helper-process protocol. ProcessPdf writes a run-time record, then
 * a NativePrintRequest with operation, page range, colour and dpi followed by the passwords, then
 * the PDF bytes. It reads back a status record and a NativePageCountInfo page count. Each exchange
 * allocates its own unmanaged buffer in a try/finally and kills the process before rethrowing as
 * DradaVexPdfException. For the Print operation, the page range is clamped and the still-running
 * process is handed to PdfPrintJob, and an outer finally kills the process on every path.
 */
using System;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
    // The printing itself: sends the PDF document to the helper process, which returns the page images the print job prints
    public partial class PdfPrinter
    {
		/// <summary>
		/// Any operation other than Print returns once the page count is stored in pdfPageCount and
		/// pdfInfo. nativeBuffer is shared by all steps and reset to Zero after each free, so a
		/// later finally never frees the same block twice.
		/// </summary>
		private void ProcessPdf(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber, PrintOperation operation, ref uint pdfPageCount)
		{
			if (pdfBuffer == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

			// Computed once and passed to PdfPrintJob.
			bool isEvaluation = CanvasEventFactory.Create(SerialNumber).HasExpired();
			ConversionRequest pageSource = new ConversionRequest(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), rdaLicenseFilePath, UserImpersonation);
			ProcessLauncher processLauncher = new ProcessLauncher(pageSource);
			IntPtr nativeBuffer = IntPtr.Zero;

			try
			{
				// start the printing process
				processLauncher.Start();
				if (processLauncher.HasFailed)
					throw new DradaVexPdfException(processLauncher.ErrorMessage);

				// send the maximum run time
				try
				{
					NativePageCountInfo2 runTimeParams = new NativePageCountInfo2();
					int runTimeParamsLength = Marshal.SizeOf(runTimeParams);
					// Printing sends Command 4 in this record, where extraction sends 2.
					runTimeParams.Command = 4;
					runTimeParams.MaxRunTime = (uint)maxRunTime;
					nativeBuffer = Marshal.AllocHGlobal(runTimeParamsLength);
					Marshal.StructureToPtr(runTimeParams, nativeBuffer, false);
					processLauncher.WaitForExit(processLauncher.StdinWrite, nativeBuffer, (uint)runTimeParamsLength, pageSource.TimeoutMs());
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						// The process is killed before the exception is thrown, so it does not
						// keep running after a failed write.
						processLauncher.Kill();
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

				// send the operation parameters, the password(s) and the pdf buffer
				try
				{
					NativePrintRequest printRequest = new NativePrintRequest();
					int printRequestLength = Marshal.SizeOf(printRequest);
					printRequest.Operation = (uint)operation;
					printRequest.FirstPageNumber = (uint)firstPdfPageNumber;
					printRequest.LastPageNumber = (uint)lastPdfPageNumber;
					printRequest.PdfDataLength = (uint)pdfBuffer.Length;
					printRequest.PrintColor = (byte)printColor;
					printRequest.Dpi = (uint)dpi;
					// passwordsLength accumulates the offsets, with the owner password at 0 and
					// the user password right after it. For example, owner "pw" takes 3 bytes at
					// offset 0 and an empty user password takes 1 byte at offset 3, making
					// PasswordsLength 4.
					uint passwordsLength = 0;

					// get owner password bytes
					byte[] ownerPasswordBytes = System.Text.Encoding.UTF8.GetBytes(
						ownerPassword == null ? String.Empty : ownerPassword);
					// The extra zero byte terminates the string, so an empty password still sends
					// one byte.
					byte[] ownerPasswordBuffer = new byte[ownerPasswordBytes.Length + 1];
					System.Array.Copy(ownerPasswordBytes, ownerPasswordBuffer, ownerPasswordBytes.Length);
					ownerPasswordBuffer[ownerPasswordBuffer.Length - 1] = 0; // null terminator
					printRequest.OwnerPasswordOffset = passwordsLength;
					printRequest.OwnerPasswordLength = (uint)ownerPasswordBuffer.Length;
					passwordsLength += printRequest.OwnerPasswordLength;

					// get user password bytes
					byte[] userPasswordBytes = System.Text.Encoding.UTF8.GetBytes(
						userPassword == null ? String.Empty : userPassword);
					byte[] userPasswordBuffer = new byte[userPasswordBytes.Length + 1];
					System.Array.Copy(userPasswordBytes, userPasswordBuffer, userPasswordBytes.Length);
					userPasswordBuffer[userPasswordBuffer.Length - 1] = 0; // null terminator
					printRequest.UserPasswordOffset = passwordsLength;
					printRequest.UserPasswordLength = (uint)userPasswordBuffer.Length;
					passwordsLength += printRequest.UserPasswordLength;
					printRequest.PasswordsLength = passwordsLength;

					// allocate native buffer for parameters and password(s)
					uint requestBufferLength = passwordsLength + (uint)printRequestLength;
					// One block holds the request struct followed by the passwords, and the
					// password offsets count from the first byte after the struct.
					nativeBuffer = Marshal.AllocHGlobal((int)requestBufferLength);

					// create parameters in buffer
					Marshal.StructureToPtr(printRequest, nativeBuffer, false);

					// set owner and user passwords in native buffer
					IntPtr passwordBufferAdvancedPointer = new System.IntPtr(nativeBuffer.ToInt64() + printRequestLength);
					IntPtr passwordBufferAdvancedPointer2 = System.IntPtr.Zero;
					// Each password is copied to the end of the struct plus its own offset within
					// the password area.
					passwordBufferAdvancedPointer2 = new System.IntPtr(passwordBufferAdvancedPointer.ToInt64() + printRequest.OwnerPasswordOffset);
					Marshal.Copy(ownerPasswordBuffer, 0, passwordBufferAdvancedPointer2, (int)printRequest.OwnerPasswordLength);
					passwordBufferAdvancedPointer2 = new System.IntPtr(passwordBufferAdvancedPointer.ToInt64() + printRequest.UserPasswordOffset);
					Marshal.Copy(userPasswordBuffer, 0, passwordBufferAdvancedPointer2, (int)printRequest.UserPasswordLength);

					// send parameters and password(s)
					processLauncher.WaitForExit(processLauncher.StdinWrite, nativeBuffer, requestBufferLength, pageSource.TimeoutMs());

					// send pdf buffer
					processLauncher.Communicate(processLauncher.StdinWrite, pdfBuffer, (uint)pdfBuffer.Length, pageSource.TimeoutMs());
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Kill();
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
				uint operationResultLength = (uint)Marshal.SizeOf(operationResult);
				// The status record comes first, so a document the process rejected stops here
				// before any page count is read.
				try
				{
					nativeBuffer = Marshal.AllocHGlobal((int)operationResultLength);
					processLauncher.Communicate(processLauncher.StdoutRead, nativeBuffer, operationResultLength, pageSource.TimeoutMs());
					operationResult = (NativeCounts)Marshal.PtrToStructure(nativeBuffer, typeof(NativeCounts));
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Kill();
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
						processLauncher.Kill();
					}
					catch { }

					// An error code with no entry in ErrorMessages falls back to a second resource
					// string.
					string errorMsg = ProcessLauncher.ErrorMessages[operationResult.ErrorCode] as string;
					string errorFormat = RepeatingCanvasInPdfPageEventParams.DecodeString("", 4);
					if (errorMsg == null)
						errorMsg = RepeatingCanvasInPdfPageEventParams.DecodeString("", 4);

					throw new DradaVexPdfException(String.Format(String.Format(errorFormat, errorMsg), new object[] { }));
				}

				// read the pdf page count
				NativePageCountInfo pageCountInfo = new NativePageCountInfo();
				// The page count record follows the status record and is only read when the status
				// was zero.
				uint pageCountInfoLength = (uint)Marshal.SizeOf(pageCountInfo);
				try
				{
					nativeBuffer = Marshal.AllocHGlobal((int)pageCountInfoLength);
					processLauncher.Communicate(processLauncher.StdoutRead, nativeBuffer, pageCountInfoLength, pageSource.TimeoutMs());
					pageCountInfo = (NativePageCountInfo)Marshal.PtrToStructure(nativeBuffer, typeof(NativePageCountInfo));
				}
				catch (Exception ex)
				{
					// close process
					try
					{
						processLauncher.Kill();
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

				pdfPageCount = pageCountInfo.PageCount;
				pdfInfo.PdfPageCount = (int)pdfPageCount;

				if (operation != PrintOperation.Print)
					return;

				// compute the range of pages to print
				int firstPageNumber = firstPdfPageNumber;
				int lastPageNumber = lastPdfPageNumber;
				// A first page below 1 means the first page, and a last page below 1 or past the
				// end means the last page. For example, 0..0 on a 5-page document becomes 1..5,
				// which is 5 pages. 7..9 becomes 7..5, which gives -1 pages, so nothing is
				// printed.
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
					// PdfPrintJob takes the running process and its request, so the page images
					// are read from the same process after the page count.
					printJob = new PdfPrintJob(this, processLauncher, pageSource, isEvaluation, pagesToPrint, silentPrint, hardMarginsEnabled);
					printJob.Print();
				}
				finally
				{
					// The job's handlers are detached whether Print returns or throws.
					if (printJob != null)
						printJob.DetachHandlers();
				}
			}
			finally
			{
				// close process
				try
				{
					// This runs on every path, including the early non-Print returns and after a
					// step has already killed the process. Its exceptions are swallowed so a
					// failing kill cannot replace the original error.
					processLauncher.Kill();
				}
				catch { }
			}
		}
    }
}
