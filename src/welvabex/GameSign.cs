/*
 * Wraps the native sign-in records, keyed by mode_id. Every method except sign calls GameSign_c
 * synchronously on the caller's thread. sign starts a new foreground thread per call, runs the
 * blocking signSync there and passes callback(retcode) to LyThread.post, so sign returns before
 * any result exists and callback must be non-null. Calls are not merged, so two quick sign calls
 * run two native requests in parallel, and a foreground thread can keep the process alive until
 * its call returns. Dates are plain ints produced and compared by native code.
 */
using UnityEngine;
using System.Threading;

namespace welvabex
{
    /// 签到
    public class GameSign
    {
        // 签到回调
        public delegate void SignCallback(int retcode);

        // 获取上次签到日期
        public static int getLastSignDate(string mode_id)
        {
            return GameSign_c.Welvabex_GameSign_getLastSignDate(mode_id);
        }

        // 获取当前签到天数
        public static int getSignNum(string mode_id)
        {
            return GameSign_c.Welvabex_GameSign_getSignNum(mode_id);
        }

        // 重置记录
        public static void resetSignNum(string mode_id)
        {
            GameSign_c.Welvabex_GameSign_resetSignNum(mode_id);
        }

        /// 获取当前日期
        public static int getCurrentDate()
        {
            return GameSign_c.Welvabex_GameSign_getCurrentDate();
        }

        /// 是否需要签到
        public static bool isNeedSign(string mode_id)
        {
            return GameSign_c.Welvabex_GameSign_isNeedSign(mode_id);
        }

        // 签到
        public static void sign(string mode_id, SignCallback callback)
        {
            // 一个新的线程调用网络接口
            Thread thread = new Thread(() =>
            {
                // 调用网络同步接口
                int retcode = GameSign_c.Welvabex_GameSign_signSync(mode_id);

                // 投递到主线程
                LyThread.post(() =>
                {
                    // 调用回调函数
                    callback(retcode);
                });
            });

            // 开启线程
            thread.Start();
        }

        // 获取间隔天数
        public static int getIntervalDay(int date1, int date2)
        {
            return GameSign_c.Welvabex_GameSign_getIntervalDay(date1, date2);
        }

        // 获取上次签到日期到今日的间隔天
        public static int getLastAndCurrentIntervalSignDay(string mode_id)
        {
            return GameSign_c.Welvabex_GameSign_getLastAndCurrentIntervalSignDay(mode_id);
        }
    }
}
