/*
 * Converts fixed-layout structs to and from raw bytes on a stream by copying them through a
 * temporary unmanaged buffer, so the bytes follow the struct's marshalled layout rather than its
 * managed one.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public static class Utility
    {
        public static T ReadStructure<T>(Stream inputStream) where T : struct
        {
            // The marshalled size can differ from the managed size, and each call reads exactly
            // this many bytes.
            int size = Marshal.SizeOf(typeof(T));
            Byte[] bytes = new Byte[size];
            int offset = 0;
            while (offset < size)
            {
                int read = inputStream.Read(bytes, offset, size - offset);
                if (read <= 0)
                    throw new EndOfStreamException();
                offset += read;
            }
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, ptr, size);
            var returnStructure = Marshal.PtrToStructure(ptr, typeof(T));
            Marshal.FreeHGlobal(ptr);
            return (T)returnStructure;
        }

        public static void WriteStructure<T>(Stream outputStream, T structure) where T : struct
        {
            // The write side uses the same marshalled size, so a struct written here is the same
            // length that ReadStructure expects.
            int size = Marshal.SizeOf(typeof(T));
            Byte[] bytes = new Byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(structure, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
            Marshal.FreeHGlobal(ptr);
            outputStream.Write(bytes, 0, size);
        }
    }
}
