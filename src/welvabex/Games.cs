/*
 * Wraps a native platform layer for a Unity game: static methods on GaltaBex forward calls to
 * GaltaBex_c, turning ref floats into a Rect and filled StringBuilder buffers into strings.
 * Callbacks take a two-step path. The public method stores the caller's delegate in a static
 * field, then hands native code a fixed static trampoline. When native code calls the trampoline,
 * it forwards to whatever delegate that field holds at that moment. Some trampolines clear their
 * field after one call while others keep it for repeated events, and promotion entries come back
 * as integer handles that PromoteAppData reads lazily.
 */
namespace welvabex
{
    /// <summary>
    /// Plain holder of four public, mutable edges; getSafeInsets uses it to carry inset amounts per
    /// side rather than a rectangle's corners.
    /// </summary>
    public class Rect
    {
        public Rect(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public float left;
        public float top;
        public float right;
        public float bottom;
    }

    public class GaltaBex
    {
        /// <summary>
        /// Caller-supplied delegates, one per native event; each stays null until its registration
        /// method runs, and a null field makes the matching trampoline a no-op instead of throwing.
        /// </summary>
        static OnSplashScreenFinishListener s_onSplashScreenFinishListener = null;
        static OnBecameForegroundListener s_onBecameForegroundListener = null;
        static OnBecameBackgroundListener s_onBecameBackgroundListener = null;
        static OnAwakenListener s_onAwakenListener = null;
        static OpenExitGameCallback s_openExitGameCallback = null;
        static OnJumpReturnCallback s_onJumpReturnCallback = null;
        static OnJumpReturnCallback s_onOpenCommentReturnCallback = null;
        static OnPauseMusicFunc s_onPauseMusicFunc = null;
        static OnResumeMusicFunc s_onResumeMusicFunc = null;

        // Native code keeps the trampolines it is given, so the delegates behind them must stay alive.
        static OnSplashScreenFinishListener s_COnSplashScreenFinishListenerDelegate = s_COnSplashScreenFinishListener;
        static OnBecameForegroundListener s_COnBecameForegroundListenerDelegate = s_COnBecameForegroundListener;
        static OnBecameBackgroundListener s_COnBecameBackgroundListenerDelegate = s_COnBecameBackgroundListener;
        static OnAwakenListener s_COnAwakenListenerDelegate = s_COnAwakenListener;
        static OpenExitGameCallback s_COpenExitGameCallbackDelegate = s_COpenExitGameCallback;
        static OnJumpReturnCallback s_COnJumpReturnCallbackDelegate = s_COnJumpReturnCallback;
        static OnPauseMusicFunc s_COnPauseMusicFuncDelegate = s_COnPauseMusicFunc;
        static OnResumeMusicFunc s_COnResumeMusicFuncDelegate = s_COnResumeMusicFunc;

        /// <summary>
        /// Marked with MonoPInvokeCallback so an ahead-of-time compiled build can let native code
        /// call this static method directly.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OnSplashScreenFinishListener))]
        static private void s_COnSplashScreenFinishListener()
        {
            if (null != s_onSplashScreenFinishListener)
            {
                s_onSplashScreenFinishListener();
                // Cleared only after the listener returns, so the listener fires once per
                // registration. A listener registered from inside the callback is wiped by this
                // line, and if the listener throws, the field stays set.
                s_onSplashScreenFinishListener = null;
            }
        }

        /// <summary>
        /// Unlike the splash trampoline, this one keeps its listener, so every foreground event
        /// reaches the same delegate until setOnBecameForegroundListener replaces it; the
        /// background and awaken trampolines behave the same way.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OnBecameForegroundListener))]
        static private void s_COnBecameForegroundListener()
        {
            if (null != s_onBecameForegroundListener)
            {
                s_onBecameForegroundListener();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(OnBecameBackgroundListener))]
        static private void s_COnBecameBackgroundListener()
        {
            if (null != s_onBecameBackgroundListener)
            {
                s_onBecameBackgroundListener();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(OnAwakenListener))]
        static private void s_COnAwakenListener()
        {
            if (null != s_onAwakenListener)
            {
                s_onAwakenListener();
            }
        }

        /// <summary>
        /// Passes the native flag straight through and then drops the delegate, so each
        /// openExitGame call yields at most one answer.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OpenExitGameCallback))]
        static private void s_COpenExitGameCallback(bool isConfirmExit)
        {
            if (null != s_openExitGameCallback)
            {
                s_openExitGameCallback(isConfirmExit);
                s_openExitGameCallback = null;
            }
        }

        /// <summary>
        /// Serves openComment and all three jumpMarket overloads through the single
        /// s_onJumpReturnCallback field, so starting a second jump before the first returns
        /// replaces the pending delegate and only the newest caller is notified, once.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OnJumpReturnCallback))]
        static private void s_COnJumpReturnCallback()
        {
            if (null != s_onJumpReturnCallback)
            {
                s_onJumpReturnCallback();
                s_onJumpReturnCallback = null;
            }
        }

        [AOT.MonoPInvokeCallback(typeof(OnJumpReturnCallback))]
        static private void s_COnOpenCommentReturnCallback()
        {
            if (null != s_onOpenCommentReturnCallback)
            {
                s_onOpenCommentReturnCallback();
                s_onOpenCommentReturnCallback = null;
            }
        }

        /// <summary>
        /// The pause and resume trampolines are persistent: they run the stored delegate on every
        /// native request until it is replaced.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OnPauseMusicFunc))]
        static private void s_COnPauseMusicFunc()
        {
            if (null != s_onPauseMusicFunc)
            {
                s_onPauseMusicFunc();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(OnResumeMusicFunc))]
        static private void s_COnResumeMusicFunc()
        {
            if (null != s_onResumeMusicFunc)
            {
                s_onResumeMusicFunc();
            }
        }

        /// <summary>
        /// Native code writes the four insets through ref floats that start at 0, so any side the
        /// callee leaves untouched comes back as 0.
        /// </summary>
        public static Rect getSafeInsets()
        {
            float l = 0;
            float t = 0;
            float r = 0;
            float b = 0;
            GaltaBex_c.Welvabex_Games_getSafeInsets(ref l, ref t, ref r, ref b);
            return new Rect(l, t, r, b);
        }

        /// <summary>
        /// Assigns the field before registering the trampoline, so the new listener is already in
        /// place when native code can call back. Passing null still registers the trampoline, and
        /// the event then reaches nothing.
        /// </summary>
        public static void onSplashScreenFinish(OnSplashScreenFinishListener onSplashScreenFinishListener)
        {
            s_onSplashScreenFinishListener = onSplashScreenFinishListener;
            GaltaBex_c.Welvabex_Games_onSplashScreenFinish(s_COnSplashScreenFinishListenerDelegate);
        }

        /// <summary>
        /// Replaces any earlier listener; native code always receives the same long-lived
        /// trampoline delegate, never the caller's own delegate.
        /// </summary>
        public static void setOnBecameForegroundListener(OnBecameForegroundListener onBecameForegroundListener)
        {
            s_onBecameForegroundListener = onBecameForegroundListener;
            GaltaBex_c.Welvabex_Games_setOnBecameForegroundListener(s_COnBecameForegroundListenerDelegate);
        }        

        public static void setOnBecameBackgroundListener(OnBecameBackgroundListener onBecameBackgroundListener)
        {
            s_onBecameBackgroundListener = onBecameBackgroundListener;
            GaltaBex_c.Welvabex_Games_setOnBecameBackgroundListener(s_COnBecameBackgroundListenerDelegate);
        }

        public static void setOnAwakenListener(OnAwakenListener onAwakenListener)
        {
            s_onAwakenListener = onAwakenListener;
            GaltaBex_c.Welvabex_Games_setOnAwakenListener(s_COnAwakenListenerDelegate);
        }

        public static bool checkSignature()
        {
            return GaltaBex_c.Welvabex_Games_checkSignature();
        }

        public static void checkAppInstalled(string packageName)
        {
            GaltaBex_c.Welvabex_Games_checkAppInstalled(packageName);
        }       

        public static void showToast(string text)
        {
            GaltaBex_c.Welvabex_Games_showToast(text);
        }

        public static bool isMoreGame()
        {
            return GaltaBex_c.Welvabex_Games_isMoreGame();
        }

        public static void openMoreGame()
        {
            GaltaBex_c.Welvabex_Games_openMoreGame();
        }

        public static bool isExitGame()
        {
            return GaltaBex_c.Welvabex_Games_isExitGame();
        }

        /// <summary>
        /// The bool the caller receives later comes from native code; calling again before an
        /// answer arrives replaces the pending callback.
        /// </summary>
        public static void openExitGame(OpenExitGameCallback openExitGameCallback)
        {
            s_openExitGameCallback = openExitGameCallback;
            GaltaBex_c.Welvabex_Games_openExitGame(s_COpenExitGameCallbackDelegate);
        }

        public static bool isComment()
        {
            return GaltaBex_c.Welvabex_Games_isComment();
        }

        /// <summary>
        /// Returns the native result as it is; the stored delegate runs later, through
        /// s_COnJumpReturnCallback, only when native code calls back.
        /// </summary>
        public static bool openComment(OnJumpReturnCallback onJumpReturnCallback)
        {
            s_onJumpReturnCallback = onJumpReturnCallback;
            return GaltaBex_c.Welvabex_Games_openComment(s_COnJumpReturnCallbackDelegate);
        }

        public static bool checkJumpMarket()
        {
            return GaltaBex_c.Welvabex_Games_checkJumpMarket();
        }

        /// <summary>
        /// The overloads reach separate native entry points chosen by argument count, and jumpType
        /// is passed through unchanged.
        /// </summary>
        public static bool checkJumpMarket(int jumpType)
        {
            return GaltaBex_c.Welvabex_Games_checkJumpMarket2(jumpType);
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback)
        {
            s_onJumpReturnCallback = onJumpReturnCallback;
            return GaltaBex_c.Welvabex_Games_jumpMarket(s_COnJumpReturnCallbackDelegate);
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback, int jumpType)
        {
            s_onJumpReturnCallback = onJumpReturnCallback;
            return GaltaBex_c.Welvabex_Games_jumpMarket2(s_COnJumpReturnCallbackDelegate, jumpType);
        }

        public static bool jumpMarket(OnJumpReturnCallback onJumpReturnCallback, int jumpType, string packageName)
        {
            s_onJumpReturnCallback = onJumpReturnCallback;
            return GaltaBex_c.Welvabex_Games_jumpMarket3(s_COnJumpReturnCallbackDelegate, jumpType, packageName);
        }

        public static bool isWhShare()
        {
            return GaltaBex_c.Welvabex_Games_isWhShare();
        }

        public static string getWhShareIconPath()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
            GaltaBex_c.Welvabex_Games_getWhShareIconPath(sb, 128);
            string s = sb.ToString();
            if (!string.IsNullOrEmpty(s))
            {
                s = "file:///" + s;
            }
            return s;
        }

        public static bool openWhShare()
        {
            return GaltaBex_c.Welvabex_Games_openWhShare();
        }

        public static bool isBadWord(string text)
        {
            return GaltaBex_c.Welvabex_Games_isBadWord(text);
        }

        /// <summary>
        /// Like the lifecycle listeners, these delegates are kept for repeated use, and calling
        /// again swaps the delegate.
        /// </summary>
        public static void onPauseMusic(OnPauseMusicFunc onPauseMusicFunc)
        {
            s_onPauseMusicFunc = onPauseMusicFunc;
            GaltaBex_c.Welvabex_Games_onPauseMusic(s_COnPauseMusicFuncDelegate);
        }

        public static void onResumeMusic(OnResumeMusicFunc onResumeMusicFunc)
        {
            s_onResumeMusicFunc = onResumeMusicFunc;
            GaltaBex_c.Welvabex_Games_onResumeMusic(s_COnResumeMusicFuncDelegate);
        }

        public static bool hasVibrator()
        {
            return GaltaBex_c.Welvabex_Games_hasVibrator();
        }

        /// <summary>
        /// amplitude defaults to -1 and is forwarded unchanged alongside milliseconds.
        /// </summary>
        public static void vibrate(int milliseconds, int amplitude = -1)
        {
            GaltaBex_c.Welvabex_Games_vibrate(milliseconds, amplitude);
        }

        public static void cancelVibrate()
        {
            GaltaBex_c.Welvabex_Games_cancelVibrate();
        }

        /// <summary>
        /// Each device and app query below follows one pattern: a fresh 1024-character buffer, its
        /// size passed to the callee, and the text returned without a prefix or other change.
        /// </summary>
        public static string getUserId()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getUserId(sb, 1024);
            return sb.ToString();
        }
        public static string getDeviceId()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getDeviceId(sb, 1024);
            return sb.ToString();
        }
        public static string getModel()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getModel(sb, 1024);
            return sb.ToString();
        }
        public static string getOSVersion()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getOSVersion(sb, 1024);
            return sb.ToString();
        }
        public static string getPackageName()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getPackageName(sb, 1024);
            return sb.ToString();
        }
        public static string getAppName()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getAppName(sb, 1024);
            return sb.ToString();
        }
        public static string getVersionName()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getVersionName(sb, 1024);
            return sb.ToString();
        }
        public static string getVersionCode()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getVersionCode(sb, 1024);
            return sb.ToString();
        }

        public static string getAppid()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getAppid(sb, 1024);
            return sb.ToString();
        }

        public static string getPrjectId()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getPrjectId(sb, 1024);
            return sb.ToString();
        }

        public static string getChannelId()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            GaltaBex_c.Welvabex_Games_getChannelId(sb, 1024);
            return sb.ToString();
        }        

        /// <summary>
        /// Native code returns an integer handle for the position. Only a positive handle produces
        /// a PromoteAppData; 0 or a negative value yields null, so callers must check before use.
        /// Nothing is read at this point, because the object stores just the handle.
        /// </summary>
        public static IPromoteAppData fetchPromoteAppData(string position)
        {
            IPromoteAppData ppd = null;
            int id = GaltaBex_c.Welvabex_Games_fetchPromoteAppData(position);
            if (id > 0)
            {
                ppd = new PromoteAppData(id);
            }
            return ppd;
        }
    }    

    /// <summary>
    /// Every getter queries native code again with the stored handle, so repeated calls return
    /// whatever native code currently holds for it; text fields use 256-character buffers.
    /// </summary>
    internal class PromoteAppData : IPromoteAppData
    {
        private int id;

        public PromoteAppData(int id)
        {
            this.id = id;
        }

        public string getTitle()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            GaltaBex_c.Welvabex_Games_getPromoteAppTitle(id, sb, 256);
            return sb.ToString();
        }

        public string getDesc()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            GaltaBex_c.Welvabex_Games_getPromoteAppDesc(id, sb, 256);
            return sb.ToString();
        }

        public string getPosition()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            GaltaBex_c.Welvabex_Games_getPromoteAppPosition(id, sb, 256);
            return sb.ToString();
        }

        public string getIconUrl()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            GaltaBex_c.Welvabex_Games_getPromoteAppIconUrl(id, sb, 256);
            return sb.ToString();
        }

        public string getIconPath()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            GaltaBex_c.Welvabex_Games_getPromoteAppIconPath(id, sb, 256);
            string s = sb.ToString();
            if (!string.IsNullOrEmpty(s))
            {
                s = "file:///" + s;
            }
            return s;
        }

        /// <summary>
        /// Passes only the handle and returns the native result.
        /// </summary>
        public bool open()
        {
            return GaltaBex_c.Welvabex_Games_openPromoteApp(id);
        }
    }
}
