/*
 * Bridges native ads to C#. NativeAdDataImpl holds only the integer id that native code returned
 * for one loaded native ad, and reads text fields or reports exposure, click and release through
 * that id. LyAds forwards ad-position calls to LyAds_c. For openAd with callbacks, it files the
 * managed callbacks under a fresh integer key and hands native code two fixed static function
 * pointers plus that key. When native code reports back, the static trampolines look the key up,
 * invoke the callback once and drop it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using AOT;

namespace welvabex
{
    // 广告实例对象
    internal class NativeAdDataImpl: NativeAdData
    {
        // 广告对象 Id
        private int mNativeAdDataId;


        // 构造函数
        internal NativeAdDataImpl(int nativeAdDataId)
        {
            mNativeAdDataId = nativeAdDataId;
        }

        // 获取值
        // key: title, desc, iconUrl, imgUrl, logoUrl
        private string getValue(string key)
        {
            // Capacity and the size argument are both 256 and must change together, so at most
            // that much room is offered for any field.
            StringBuilder result = new StringBuilder(256);
            LyAds_c.Welvabex_Ads_getNativeAdDataValue(mNativeAdDataId, key, result, 256);
            return result.ToString();
        }

        // 获取标题
        public string getTitle()
        {
            return getValue("title");
        }

        // 获取描述
        public string getDesc()
        {
            return getValue("desc");
        }


        // 获取 ICON 资源路径
        public string getIconUrl()
        {
            return getValue("iconUrl");
        }

        // 获取 IMAGE 资源路径
        public string getImgUrl()
        {
            return getValue("imgUrl");
        }

        // 获取 logo 资源路径
        public string getLogoUrl()
        {
            return getValue("logoUrl");
        }

        // 曝光上报
        public void onExposured()
        {
            // Both reports tag the call with the fixed string "unity".
            LyAds_c.Welvabex_Ads_nativeAdDataOnExposured(mNativeAdDataId, "unity");
        }

        // 点击上报
        public void onClicked()
        {
            LyAds_c.Welvabex_Ads_nativeAdDataOnClicked(mNativeAdDataId, "unity");
        }

        // 释放
        public void destroy()
        {
            LyAds_c.Welvabex_Ads_destroyNativeAdData(mNativeAdDataId);
        }

    }

    // 广告
    public class LyAds
    {
        /// <summary>
        /// Last key handed out. openAd pre-increments it, so the first key is 1; unless checked
        /// arithmetic is enabled, it wraps to negative values after int.MaxValue calls.
        /// </summary>
        private static int s_openAdCallbackKey = 0;
        /// <summary>
        /// Both dictionaries share one key space, so a call that passes both callbacks has them
        /// filed under the same number.
        /// </summary>
        private static Dictionary<int, OpenAdResultCallback> s_openAdResultCallbacks = new Dictionary<int, OpenAdResultCallback>();
        private static Dictionary<int, OnAdCloseCallback> s_onAdCloseCallbacks = new Dictionary<int, OnAdCloseCallback>();

        // Native code keeps these function pointers until the ad closes, so the delegates behind them must stay alive.
        private static LyAds_c.COpenAdResultCallback s_COpenAdResultCallbackDelegate = s_COpenAdResultCallback;
        private static LyAds_c.COnAdCloseCallback s_COnAdCloseCallbackDelegate = s_COnAdCloseCallback;

        /// <summary>
        /// The attribute lets AOT builds such as IL2CPP expose this static method to native code,
        /// which calls it with the key given by openAd.
        /// </summary>
        [MonoPInvokeCallback(typeof(LyAds_c.COpenAdResultCallback))]
        private static void s_COpenAdResultCallback(bool isSuccess, int key)
        {
            OpenAdResultCallback openAdResultCallback = null;
            // An unknown key, or one with no registered callback, is ignored. The entry is removed
            // only after the callback returns, so a callback that throws leaves it in the
            // dictionary.
            if(s_openAdResultCallbacks.TryGetValue(key, out openAdResultCallback) && openAdResultCallback != null)
            {
                openAdResultCallback(isSuccess);

                s_openAdResultCallbacks.Remove(key);
            }
        }

        [MonoPInvokeCallback(typeof(LyAds_c.COnAdCloseCallback))]
        private static void s_COnAdCloseCallback(bool isReward, int key)
        {
            OnAdCloseCallback onAdCloseCallback = null;
            if(s_onAdCloseCallbacks.TryGetValue(key, out onAdCloseCallback) && onAdCloseCallback != null)
            {
                onAdCloseCallback(isReward);

                s_onAdCloseCallbacks.Remove(key);
            }
        }

        // 广告准备就绪
        public static bool isAdReady(string adPositionName)
        {
            return LyAds_c.Welvabex_Ads_isAdReady(adPositionName);
        }

        // 广告准备就绪 type: Video Interstitial Banner Native
        public static bool isAdReady(string adPositionName, string type)
        {
            return LyAds_c.Welvabex_Ads_isAdReady2(adPositionName, type);
        }

        public static void switchOnAd()
        {
            LyAds_c.Welvabex_Ads_switchOnAd();
        }
        public static void switchOffAd()
        {
            LyAds_c.Welvabex_Ads_switchOffAd();
        }

        ///  打开广告
        ///  adPositionName：广告位名
        public static void openAd(string adPositionName)
        {
            // This overload registers no callbacks and passes no key.
            LyAds_c.Welvabex_Ads_openAd(adPositionName);
        }

        ///  打开广告
        ///  adPositionName：广告位名
        ///  openAdResultCallback：打开广告的结果
        public static void openAd(string adPositionName, OpenAdResultCallback openAdResultCallback)
        {
            openAd(adPositionName, openAdResultCallback, null);
        }

        ///  打开广告
        ///  adPositionName：广告位名称
        ///  openAdResultCallback：打开广告的结果
        ///  onAdCloseCallback：广告关闭回调，isReward 表示是否获得奖励
        public static void openAd(string adPositionName, OpenAdResultCallback openAdResultCallback, OnAdCloseCallback onAdCloseCallback)
        {
            // 生成一个key
            int key = ++s_openAdCallbackKey;

            // A null callback is simply not filed. Native code still gets both function pointers,
            // and the trampoline then finds no entry for that key and does nothing. For example,
            // openAd("x", cb, null) files cb under key 1, and a close report for key 1 is dropped.
            if (openAdResultCallback != null)
            {
                s_openAdResultCallbacks.Add(key, openAdResultCallback);
            }

            if(onAdCloseCallback != null)
            {
                s_onAdCloseCallbacks.Add(key, onAdCloseCallback);
            }

            LyAds_c.Welvabex_Ads_openAd_with_key(adPositionName, s_COpenAdResultCallbackDelegate, s_COnAdCloseCallbackDelegate, key);
        }

        public static void closeAd(string adPositionName)
        {
            LyAds_c.Welvabex_Ads_closeAd(adPositionName);
        }

        public static void closeAllBannerAd()
        {
            LyAds_c.Welvabex_Ads_closeAllBannerAd();
        }

        // 加载信息流广告 adPositionName:广告位名, count:加载条数
        public static void loadNativeAdData(string adPositionName, Int32 count = 1)
        {
            LyAds_c.Welvabex_Ads_loadNativeAdData(adPositionName, count);
        }

        // 获取成功加载的信息流广告条数
        public static Int32 getLoadedNativeAdDataCount(string adPositionName)
        {
            return LyAds_c.Welvabex_Ads_getLoadedNativeAdDataCount(adPositionName);
        }

        // 获取信息流广告对象
        //  return: 获取失败返回 null
        public static NativeAdData fetchNativeAdData(string adPositionName)
        {
            // -1 is the only value treated as failure; any other id, 0 included, is wrapped in a
            // new NativeAdDataImpl.
            Int32 nativeAdId = LyAds_c.Welvabex_Ads_fetchNativeAdData(adPositionName);

            // 创建对象
            if (nativeAdId != -1)
            {
                return new NativeAdDataImpl(nativeAdId);
            }

            return null;
        }


        // 获取广告位置的自定义参数
        public static string getAdPositionParam(string adPositionName, string valueName)
        {
            // As with native ad fields, capacity and the size argument must match; here both are
            // 1024.
            StringBuilder param = new StringBuilder(1024);
            LyAds_c.Welvabex_Ads_getAdPositionParam(adPositionName, valueName, param, 1024);
            return param.ToString();
        }

        // 获取广告位置的自定义参数（整数），解析失败返回 defValue
        public static int getAdPositionParamInt(string adPositionName, string valueName, int defValue = 0)
        {
            string value = getAdPositionParam(adPositionName, valueName);

            try
            {
                // Int32.Parse accepts surrounding whitespace and a sign, so " -7 " gives -7. An
                // empty string, "3.5" or a number past int range throws, and the catch returns
                // defValue. Parsing uses the current culture.
                return Int32.Parse(value);
            }
            catch
            {

            }

            return defValue;
        }


        // 获取视频广告频次数
        public static int getVideoLimitOpenNum()
        {
            return LyAds_c.Welvabex_Ads_getVideoLimitOpenNum();
        }
    }
}
