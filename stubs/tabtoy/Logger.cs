// Stand-in for tabtoy's C# Logger: formats a line and writes it through its log targets.
using System.Collections.Generic;

namespace tabtoy
{
    public class Logger
    {
        /// <summary>
        /// Where lines go; a new logger writes to the debugger output.
        /// </summary>
        public readonly List<LogTarget> Targets = new List<LogTarget> { new DebuggerTarget() };

        public void ErrorLine(string format, params object[] args)
        {
            string msg = string.Format(format, args);
            foreach (LogTarget target in Targets)
            {
                target.WriteLog(LogLevel.Error, msg);
            }
        }
    }
}
