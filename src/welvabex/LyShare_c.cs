/*
 * Declares the native share imports. quickShare reports through a callback whose delegate the
 * caller must keep referenced until native code has called it.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    internal class LyShare_c
    {
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Share_isEnableShare();

        [DllImport("welvabex")]
        internal static extern bool Welvabex_Share_isSupportShare();

        [DllImport("welvabex")]
        internal static extern bool Welvabex_Share_isSupportShare2(int sharePlatform);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Share_quickShare(CShareResponseCallback callback);
    }
}
