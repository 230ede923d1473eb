/*
 * Declares native welvabex ad entry points: readiness checks, global switches, opening and closing
 * ad positions by name, reading position parameters and a video open limit. Native ad data has its
 * own cycle of load, count, fetch, read values, report exposure and click, then destroy. Text
 * results come back through caller-sized StringBuilder buffers.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace welvabex
{
    class LyAds_c
    {
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Ads_isAdReady(string adPositionName);

        [DllImport("welvabex")]
        internal static extern bool Welvabex_Ads_isAdReady2(string adPositionName, string type);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_switchOnAd();

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_switchOffAd();

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_openAd(string adPositionName);

        /// <summary>
        /// Welvabex_Ads_openAd_with_key hands these delegates to native code, and they receive back
        /// the key passed there, so one handler can tell several open requests apart. The delegate
        /// instances must stay referenced until native code stops calling them, or the garbage
        /// collector may reclaim them.
        /// </summary>
        internal delegate void COpenAdResultCallback(bool isSuccess, int key);

        internal delegate void COnAdCloseCallback(bool isReward, int key);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_openAd_with_key(string adPositionName, COpenAdResultCallback openResultCallback, COnAdCloseCallback onAdCloseCallback, int key);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_closeAd(string adPositionName);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_closeAllBannerAd();

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_getAdPositionParam(string adPositionName, string valueName, StringBuilder param, int paramSize);

        [DllImport("welvabex")]
        internal static extern int Welvabex_Ads_getVideoLimitOpenNum();

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_loadNativeAdData(string adPositionName, int count);

        [DllImport("welvabex")]
        internal static extern int Welvabex_Ads_getLoadedNativeAdDataCount(string adPositionName);

        /// <summary>
        /// Returns an int id of the kind the value, exposure, click and destroy entries take as
        /// nativeAdDataId.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern int Welvabex_Ads_fetchNativeAdData(string adPositionName);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_getNativeAdDataValue(int nativeAdDataId, string key, StringBuilder paramBuffer, int paramBufferSize);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_nativeAdDataOnExposured(int nativeAdDataId, string from);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_nativeAdDataOnClicked(int nativeAdDataId, string from);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_destroyNativeAdData(int nativeAdDataId);
    }
}
