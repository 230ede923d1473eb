/*
 * Declares native welvabex analytics entry points: profile sign-in and sign-off, player level,
 * payment, purchase, item use and bonus records, level start, finish and fail, and custom events.
 * The numbered suffixes mark variants with extra parameters, since C exports cannot share a name.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyAnalytics_c
    {
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignIn(string uid);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignIn2(string provider, string uid);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignOff();

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_setPlayerLevel(int level);

        /// <summary>
        /// money is an int while coin and price are doubles, so currency amounts and coin values
        /// cross with different types.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_pay(int money, double coin, string payType);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_pay2(int money, string item, int number, double price, string payType);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_buy(string item, int number, double price);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_use(string item, int number, double price);

        /// <summary>
        /// trigger is an int code passed through unchanged.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_bonus(double coin, int trigger);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_bonus2(string item, int number, double price, int trigger);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_startLevel(string level);

        /// <summary>
        /// Level ids and scores are passed as strings, not numbers.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_finishLevel(string level, string score);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_failLevel(string level, string score);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event(string eventId);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event2(string eventId, string label);

        /// <summary>
        /// attributes is a raw native pointer, so the caller builds and frees that native object;
        /// event4 adds an int duration.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event3(string eventId, System.IntPtr attributes);

        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event4(string eventId, System.IntPtr attributes, int duration);
    }
}
