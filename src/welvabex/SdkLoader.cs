/*
 * Starts the welvabex native SDK from managed code. init first starts LyThread, then gives native
 * code a callback, then runs the native init, and finally starts LyCrash. When native code calls
 * that callback, CRequestAppThreadFunc passes the native dispatch entry point to LyThread.post, so
 * native dispatch is driven through LyThread.
 */
using System.Runtime.InteropServices;
using AOT;

namespace welvabex
{
    public class SdkLoader
    {
        private delegate void RequestAppThreadFunc();

        // Native code keeps the function pointer, so the delegate behind it must stay alive.
        private static RequestAppThreadFunc s_CRequestAppThreadFuncDelegate = CRequestAppThreadFunc;

        /// <summary>
        /// The MonoPInvokeCallback attribute marks this static method so AOT builds can produce a
        /// native-callable entry point for it.
        /// </summary>
        [MonoPInvokeCallback(typeof(RequestAppThreadFunc))]
        private static void CRequestAppThreadFunc()
        {
            LyThread.post(Welvabex_SdkLoader_dispatchAppThread);
        }

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_init")]
        private static extern void Welvabex_SdkLoader_init();

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_setRequestAppThreadFunc")]
        private static extern void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc requestAppThreadFunc);

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_dispatchAppThread")]
        private static extern void Welvabex_SdkLoader_dispatchAppThread();

        [DllImport(LyUtils.WELVABEX_LIB, EntryPoint = "Welvabex_SdkLoader_addSearchPath")]
        private static extern void Welvabex_SdkLoader_addSearchPath(string path);

        public static void init()
        {
            LyThread.init();
            // The callback is set before Welvabex_SdkLoader_init, so it is already in place when
            // native init runs.
            Welvabex_SdkLoader_setRequestAppThreadFunc(s_CRequestAppThreadFuncDelegate);
            Welvabex_SdkLoader_init();
            LyCrash.init();
        }
    }
}
