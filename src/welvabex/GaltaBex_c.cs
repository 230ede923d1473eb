/*
 * Gathers the P/Invoke declarations through which C# reaches the native welvabex library for game
 * services: safe-area insets, foreground and background state, lifecycle listeners, exit and
 * market pages, vibration, sharing, device and app details, and promoted apps. No logic runs in
 * C#; each member is an extern static call. Text comes back by filling a caller's StringBuilder,
 * whose capacity must be at least the size or bufferSize passed beside it; the caller reads
 * ToString() afterwards. A delegate passed as a listener or callback becomes a native function
 * pointer that does not keep the delegate alive, so the caller must keep it referenced while
 * native code may call it.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace welvabex
{
    /// <summary>
    /// Internal, so only this assembly reaches the imports. No bool-returning import here carries a
    /// MarshalAs attribute, so each uses the default 4-byte BOOL return, and native code must
    /// return a 32-bit value where nonzero means true. The four safe-area insets come back through
    /// ref parameters, so all four are read after the call returns.
    /// </summary>
    internal class GaltaBex_c
    {
        //获取安全区域边界
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getSafeInsets(ref float left, ref float top, ref float right, ref float bottom);

        /// <summary>
        /// Returns nothing, so the only sign from this hook is the passed delegate being called,
        /// and that delegate must stay referenced until then.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_onSplashScreenFinish(OnSplashScreenFinishListener onSplashScreenFinishListener);

        //游戏是否为前台
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isForeground();

        //游戏是否为后台
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isBackground();

        //检查签名信息
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_checkSignature();

        //设置进入前台事件监听
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_setOnBecameForegroundListener(OnBecameForegroundListener onBecameForegroundListener);

        //设置进入后台事件监听
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_setOnBecameBackgroundListener(OnBecameBackgroundListener onBecameBackgroundListener);

        //设置唤醒事件监听
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_setOnAwakenListener(OnAwakenListener onAwakenListener);



        //检测应用是否安装
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_checkAppInstalled(string packageName);

        //弹出一条 Toast
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_showToast(string text);

        //是否开启更多游戏
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isMoreGame();

        //打开更多游戏
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_openMoreGame();

        //是否开启退出游戏
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isExitGame();

        //打开退出游戏
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_openExitGame(OpenExitGameCallback openExitGameCallback);


        //检测是否有不良词汇
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isBadWord(string text);




        //游戏处理音乐暂停
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_onPauseMusic(OnPauseMusicFunc onPauseMusicFunc);

        //游戏处理音乐恢复
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_onResumeMusic(OnResumeMusicFunc onResumeMusicFunc);




        //-----------
        //震动接口

        //是否支持震动
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_hasVibrator();

        //震动设备 milliseconds： 震动时间（毫秒）， amplitude 震动振幅
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_vibrate(int milliseconds, int amplitude);

        //取消震动
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_cancelVibrate();

        //-----------
        //跳转应用商店来给游戏好评接口

        //是否支持给游戏好评
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isComment();

        //打开给游戏应用商店评价页面
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_openComment(OnJumpReturnCallback onJumpReturnCallback);

        /// <summary>
        /// Market-jump check without a jumpType; checkJumpMarket2 forwards a jumpType unchanged,
        /// like jumpMarket2 and jumpMarket3.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_checkJumpMarket();

        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_checkJumpMarket2(int jumpType);

        /// <summary>
        /// Returns a bool at once and also hands over an OnJumpReturnCallback that native code may
        /// call later, so that delegate must stay referenced past this call.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_jumpMarket(OnJumpReturnCallback onJumpReturnCallback);

        /// <summary>
        /// Same call with a jumpType added; C# passes it through with no range check.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_jumpMarket2(OnJumpReturnCallback onJumpReturnCallback, int jumpType);

        /// <summary>
        /// Adds a packageName string after jumpType, marshaled like the other string arguments in
        /// this class.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_jumpMarket3(OnJumpReturnCallback onJumpReturnCallback, int jumpType, string packageName);

        //-----------
        // 微会分享接口

        //是否支持微会分享
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_isWhShare();

        //获取微会分享图标地址
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getWhShareIconUrl(StringBuilder url, int bufferSize);

        //获取微会分享图标路径
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getWhShareIconPath(StringBuilder path, int bufferSize);

        //打开微会分享
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_openWhShare();



        //------ 获取游戏信息 ------

        //获取设备ID
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getDeviceId(StringBuilder deviceId, int size);

        //获取用户ID
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getUserId(StringBuilder userId, int size);

        //获取设备型号
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getModel(StringBuilder model, int size);

        //获取设备操作系统版本
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getOSVersion(StringBuilder OSVersion, int size);

        //获取应用包名
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPackageName(StringBuilder packageName, int size);

        //获取应用名
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getAppName(StringBuilder appName, int size);

        //获取应用版本名
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getVersionName(StringBuilder versionName, int size);

        //获取应用版本号
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getVersionCode(StringBuilder versionCode, int size);

        //获取应用id
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getAppid(StringBuilder appId, int size);

        //获取项目id
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPrjectId(StringBuilder prjectId, int size);

        //获取渠道id
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getChannelId(StringBuilder channelId, int size);



        //向服务器请求游戏推广数据
        [DllImport("welvabex")]
        internal static extern int Welvabex_Games_fetchPromoteAppData(string position);

        //查询推广数据属性
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPromoteAppPosition(int id, StringBuilder position, int size);

        /// <summary>
        /// Like every promote-app getter, this takes the record's int id first, then the buffer and
        /// its size.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPromoteAppTitle(int id, StringBuilder title, int size);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPromoteAppDesc(int id, StringBuilder desc, int size);

        /// <summary>
        /// Icon URL and icon path are separate fields, each read into its own buffer under the same
        /// size rule.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPromoteAppIconUrl(int id, StringBuilder url, int size);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Games_getPromoteAppIconPath(int id, StringBuilder path, int size);

        //跳转游戏
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Games_openPromoteApp(int id);
    }
}
