/*
 * Exposes sharing availability checks and a quick-share call, turning the native integer result
 * and reason string into a ShareResponse for the caller's delegate.
 */
using System.Collections.Generic;

namespace welvabex
{
    public class LyShare
    { 
        /// <summary>
        /// Holds each pending wrapper delegate so it stays reachable while native code may still
        /// call it; each entry is removed once its callback runs.
        /// </summary>
        private static List<welvabex.CShareResponseCallback> s_cShareResponseCallbacks =
            new List<welvabex.CShareResponseCallback>();

        public static bool isEnableShare()
        {
            return LyShare_c.Welvabex_Share_isEnableShare();
        }

        public static bool isSupportShare()
        {
            return LyShare_c.Welvabex_Share_isSupportShare();
        }

        public static bool isSupportShare(SharePlatform sharePlatform)
        {
            return LyShare_c.Welvabex_Share_isSupportShare2((int)sharePlatform);
        }

        public static void quickShare(ShareResponseCallback shareResponseCallback)
        {
            CShareResponseCallback cShareResponseCallback = null;
            if (shareResponseCallback != null)
            {
                // The lambda removes itself. By the time it runs, cShareResponseCallback holds the
                // lambda, since the assignment completes before native code receives it. The int
                // result is cast directly to ShareResult.
                cShareResponseCallback = (int result, string reason) =>
                {
                    ShareResponse shareResponse = default(ShareResponse);
                    shareResponse.shareResult = (ShareResult)result;
                    shareResponse.reason = reason;
                    shareResponseCallback(shareResponse);
                    s_cShareResponseCallbacks.Remove(cShareResponseCallback);
                };
                s_cShareResponseCallbacks.Add(cShareResponseCallback);
            }
            // A null callback passes null to native code and adds nothing to the list.
            LyShare_c.Welvabex_Share_quickShare(cShareResponseCallback);
        }
    }
}
