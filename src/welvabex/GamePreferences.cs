/*
 * Exposes the native key-value preference store as static methods. Each method forwards straight
 * to GamePreferences_c with no caching or checks in C#, so stored values and defaults come from
 * native code. Every setter and deleteKey flushes by default. Passing flush false leaves the
 * change pending, so several writes can be followed by one flush() call, which also writes
 * anything else still pending.
 */
using UnityEngine;

namespace welvabex
{
    // 游戏预设
    public class GamePreferences
    {
        // 获取
        public static int getInt(string key, int defaultValue = 0)
        {
            return GamePreferences_c.Welvabex_GamePreferences_getInt(key, defaultValue);
        }

        // 写入
        public static void setInt(string key, int value, bool flush = true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setInt(key, value, flush);
        }

        // 获取
        public static float getFloat(string key, float defaultValue = 0f)
        {
            return GamePreferences_c.Welvabex_GamePreferences_getFloat(key, defaultValue);
        }

        // 写入
        public static void setFloat(string key, float value, bool flush = true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setFloat(key, value, flush);
        }

        // 获取
        public static string getString(string key, string defaultValue = "")
        {
            // Only this getter also hands LyUtils.createStringDelegate to the native call.
            return GamePreferences_c.Welvabex_GamePreferences_getString(key, defaultValue, LyUtils.createStringDelegate);
        }

        // 写入
        public static void setString(string key, string value, bool flush = true)
        {
            GamePreferences_c.Welvabex_GamePreferences_setString(key, value, flush);
        }

        // 写入（写入磁盘，顺便把其他还没有写入的内容也写入）
        public static void flush()
        {
            GamePreferences_c.Welvabex_GamePreferences_flush();
        }

        // 是否写入
        public static bool hasKey(string key)
        {
            return GamePreferences_c.Welvabex_GamePreferences_hasKey(key);
        }

        // 删除
        public static void deleteKey(string key, bool flush = true)
        {
            GamePreferences_c.Welvabex_GamePreferences_deleteKey(key, flush);
        }
    }
}
