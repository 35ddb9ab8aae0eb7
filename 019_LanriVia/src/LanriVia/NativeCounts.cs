using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>The status the PDF reader helper process returns first for every request; 0 is success</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeCounts
	{
		public uint ErrorCode;
	}

	/// <summary>The first message sent to the PDF reader helper process: the command and the maximum run time in seconds</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativePageCountInfo2
	{
		public uint Command;
		public uint MaxRunTime;
	}

	/// <summary>The page count the PDF reader helper process returns after the status</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativePageCountInfo
	{
		public uint PageCount;
	}
}
