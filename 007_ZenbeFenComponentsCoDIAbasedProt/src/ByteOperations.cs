/*
 * Converts raw byte arrays for the device command classes into a hex string, an int, or a
 * marshalled struct. BytesToStruct first pads short input with zeros up to the struct's size.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure
{
    using System;
    using System.Runtime.InteropServices;

    internal static class ByteOperations
    {
        public static string BytesToHexString(byte[] data)
        {
            string result = string.Empty;
            if (data != null
                && data.Length > 0)
            {
                // BitConverter gives upper-case pairs joined by dashes, e.g. {0x0A, 0x1B} gives
                // "0A-1B", which the next line turns into "0A1B".
                result = BitConverter.ToString(data);
                result = result.Replace("-", string.Empty);
            }

            return result;
        }

        public static int BytesToInt(byte[] data)
        {
            // Reads the first four bytes in the machine's byte order.
            int resInt = BitConverter.ToInt32(data, 0);
            return resInt;
        }

        public static T BytesToStruct<T>(byte[] data)
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] buffer = data;
            if (data != null
                && data.Length < size)
            {
                buffer = new byte[size];
                Array.Copy(data, buffer, data.Length);
            }

            // Pinning fixes the buffer's address while PtrToStructure copies the struct's size in
            // bytes from it, so longer input is read only up to that size.
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            T result = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return result;
        }
    }
}
