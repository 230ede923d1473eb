/*
 * Declares native welvabex crash-reporting entry points: prioritized log printing, a user scene
 * tag, and exception reports, with reportException2 adding a quitProgram flag.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyCrash_c
    {
        /// <summary>
        /// priority is a plain int, with no enum to constrain it here.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_printLog(int priority, string text);

        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_setUserSceneTag(string userSceneTag);

        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_reportException(int category, string type, string msg, string traceback);

        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_reportException2(int category, string type, string msg, string traceback, bool quitProgram);
    }
}
