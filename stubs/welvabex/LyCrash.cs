// Stand-in part of the welvabex SDK wrapper: the LyCrash class that SdkLoader.init calls (the wrapper
// ships only LyCrash_c). It forwards the game's error logs and exceptions to the native crash reporter.
using UnityEngine;

namespace welvabex
{
    // 崩溃上报
    public class LyCrash
    {
        // C# 脚本异常的类别
        private const int CATEGORY_CSHARP = 0;

        // 初始化：监听 Unity 日志（多次调用只监听一次）
        public static void init()
        {
            Application.logMessageReceived -= onLogMessageReceived;
            Application.logMessageReceived += onLogMessageReceived;
        }

        // 异常上报，错误和断言打印到崩溃日志，其他日志忽略
        private static void onLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                // condition 形如 "NullReferenceException: message"
                string name = "Exception";
                string msg = condition ?? "";
                int index = msg.IndexOf(": ");
                if (index > 0)
                {
                    name = msg.Substring(0, index);
                    msg = msg.Substring(index + 2);
                }
                LyCrash_c.Welvabex_LyCrash_reportException(CATEGORY_CSHARP, name, msg, stackTrace ?? "");
            }
            else if (type == LogType.Error)
            {
                LyCrash_c.Welvabex_LyCrash_printLog((int)LogPriority.Error, condition);
            }
            else if (type == LogType.Assert)
            {
                LyCrash_c.Welvabex_LyCrash_printLog((int)LogPriority.Assert, condition);
            }
        }
    }
}
