/*
 * Defines log outputs for tabtoy: a base target whose WriteLog does nothing, and a subclass that
 * prefixes each message with its level and sends it to the Unity console.
 */
namespace tabtoy
{
    public class LogTarget
    {
        public virtual void WriteLog(LogLevel level, string msg) { }

        /// <summary>
        /// 将日志等级字符串化
        /// </summary>
        /// <param name="level">日志等级</param>
        /// <returns></returns>
        public static string LevelToString(LogLevel level)
        {
            // Levels not listed here fall through to the Unknown prefix.
            switch (level)
            {
                case LogLevel.Debug:
                    return "tabtoy [Debug] ";
                case LogLevel.Info:
                    return "tabtoy [Info] ";
                case LogLevel.Warnning:
                    return "tabtoy [Warn] ";
                case LogLevel.Error:
                    return "tabtoy [Error] ";
            }

            return "tabtoy [Unknown] ";
        }

    }

    /// <summary>
    /// 日志输出
    /// </summary>
    public class DebuggerTarget : LogTarget
    {
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="level">日志等级</param>
        /// <param name="msg">内容</param>
        public override void WriteLog(LogLevel level, string msg)
        {
            // Every level goes through Debug.Log, so errors and warnings appear as ordinary log
            // entries.
            UnityEngine.Debug.Log(LevelToString(level) + msg);
        }
    }
}
