/*
 * Declares native welvabex entry points for daily sign-in: the last sign date and count per
 * mode_id, a reset, the current date, a need-sign check, the sign call itself, and day intervals
 * between int dates.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    class GameSign_c
    {
        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_getLastSignDate(string mode_id);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_getSignNum(string mode_id);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameSign_resetSignNum(string mode_id);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_getCurrentDate();

        [DllImport("welvabex")]
        internal static extern bool Welvabex_GameSign_isNeedSign(string mode_id);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_signSync(string mode_id);

        /// <summary>
        /// Takes two dates in the same int form the date getters return, and no mode_id.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_getIntervalDay(int date1, int date2);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameSign_getLastAndCurrentIntervalSignDay(string mode_id);
    }
}
