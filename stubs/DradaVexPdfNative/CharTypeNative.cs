// Stand-in for the kernel32 functions the engine calls through CharTypeNative: the last error, the bidirectional
// character types of GetStringTypeExW (CT_CTYPE2) and FileTimeToSystemTime. The character types come from the
// Unicode categories and blocks that .NET knows; the time from DateTime.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace LanriVia
{
    /// <summary>Which character type information GetStringTypeExW returns</summary>
    internal enum CharTypeFlags
    {
        CType1 = 1,
        CType2 = 2,
        CType3 = 4
    }

    /// <summary>A SYSTEMTIME: the parts of a date and time</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SystemTimeStruct
    {
        public ushort Year;
        public ushort Month;
        public ushort DayOfWeek;
        public ushort Day;
        public ushort Hour;
        public ushort Minute;
        public ushort Second;
        public ushort Milliseconds;
    }

    internal static class CharTypeNative
    {
        public static uint GetLastError()
        {
            return (uint)Marshal.GetLastWin32Error();
        }

        /// <summary>Fills the bidirectional type (C2_*) of each character; only CType2 is known</summary>
        public static bool GetStringTypeExW(uint locale, CharTypeFlags infoType, string text, int count, ushort[] types)
        {
            if (infoType != CharTypeFlags.CType2 || text == null || types == null)
            {
                return false;
            }
            for (int i = 0; i < count && i < text.Length && i < types.Length; i++)
            {
                types[i] = BidiType(text[i]);
            }
            return true;
        }

        /// <summary>Reads a FILETIME from the pointer and gives its UTC date and time</summary>
        public static bool FileTimeToSystemTime(IntPtr fileTime, ref SystemTimeStruct systemTime)
        {
            if (fileTime == IntPtr.Zero)
            {
                return false;
            }
            DateTime time = DateTime.FromFileTimeUtc(Marshal.ReadInt64(fileTime));
            systemTime.Year = (ushort)time.Year;
            systemTime.Month = (ushort)time.Month;
            systemTime.DayOfWeek = (ushort)time.DayOfWeek;
            systemTime.Day = (ushort)time.Day;
            systemTime.Hour = (ushort)time.Hour;
            systemTime.Minute = (ushort)time.Minute;
            systemTime.Second = (ushort)time.Second;
            systemTime.Milliseconds = (ushort)time.Millisecond;
            return true;
        }

        private static ushort BidiType(char c)
        {
            if (c >= '\u0660' && c <= '\u0669' || c >= '\u06F0' && c <= '\u06F9')
            {
                return 6;
            }
            if (c >= '\u0590' && c <= '\u08FF' || c >= '\uFB1D' && c <= '\uFDFF' || c >= '\uFE70' && c <= '\uFEFF')
            {
                return char.IsWhiteSpace(c) ? (ushort)10 : (ushort)2;
            }
            if (char.IsDigit(c))
            {
                return 3;
            }
            if (c == '+' || c == '-')
            {
                return 4;
            }
            if (c == '#' || c == '$' || c == '%' || CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.CurrencySymbol)
            {
                return 5;
            }
            if (c == ',' || c == '.' || c == ':' || c == '/')
            {
                return 7;
            }
            if (c == '\n' || c == '\r' || c == '\u2029')
            {
                return 8;
            }
            if (c == '\t')
            {
                return 9;
            }
            if (char.IsWhiteSpace(c))
            {
                return 10;
            }
            if (char.IsLetter(c) || CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
            {
                return 1;
            }
            return char.IsControl(c) ? (ushort)0 : (ushort)11;
        }
    }
}
