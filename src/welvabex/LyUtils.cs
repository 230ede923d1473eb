/*
 * Small interop helpers: the native library name used in DllImport declarations, an identity
 * string delegate, and pointer arithmetic that picks 32-bit or 64-bit integer conversion by
 * IntPtr.Size.
 */
using System;
using System.Runtime.ConstrainedExecution;
using UnityEngine;

namespace welvabex
{
    public class LyUtils
    {
        internal delegate string CreateStringDelegate(string str);

        internal static CreateStringDelegate createStringDelegate = CreateString;

        private static string CreateString(string cString)
        {
            return cString;
        }

        public const string WELVABEX_LIB = "welvabex";

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static IntPtr IntPtrOffset(IntPtr pbase, int offset)
        {
            // With 4-byte pointers the sum is done in Int32. For example, base 0x1000 plus offset
            // 16 gives 0x1010; on other platforms it is done in Int64.
            if (4 == IntPtr.Size)
            {
                return (IntPtr) (pbase.ToInt32() + offset);
            }
            else
            {
                return (IntPtr) (pbase.ToInt64() + offset);
            }
        }
    }
}
