/*
 * Declares native entry points in the welvabex library for a key-value preference store of ints,
 * floats and strings, with key checks, deletion and an explicit flush.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class GamePreferences_c
    {
        [DllImport("welvabex")]
        internal static extern int Welvabex_GamePreferences_getInt(string key, int defaultValue);

        /// <summary>
        /// Each setter and deleteKey take a flush flag, and a separate flush entry is also
        /// declared.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setInt(string key, int value, bool flush);

        [DllImport("welvabex")]
        internal static extern float Welvabex_GamePreferences_getFloat(string key, float defaultValue);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setFloat(string key, float value, bool flush);

        /// <summary>
        /// Only the string getter also takes a LyUtils.CreateStringDelegate, which is passed to the
        /// native side along with the key and default.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern string Welvabex_GamePreferences_getString(string key, string defaultValue, LyUtils.CreateStringDelegate stringDelegate);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setString(string key, string value, bool flush);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_flush();

        [DllImport("welvabex")]
        internal static extern bool Welvabex_GamePreferences_hasKey(string key);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_deleteKey(string key, bool flush);
    }
}
