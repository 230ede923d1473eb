/*
 * Forwards game analytics to LyAnalytics_c, one static method per call, covering sign-in and
 * sign-off, player level, payments, item purchase and use, bonuses, level start, finish and
 * failure, and custom events. Overloads map to numbered native entry points with their arguments
 * unchanged. The only logic is in the two attribute overloads, which copy a dictionary into a
 * native map, send it, and free the map.
 */
namespace welvabex
{
    public class LyAnalytics
    {
        public static void profileSignIn(string uid)
        {
            LyAnalytics_c.Welvabex_Analytics_profileSignIn(uid);
        }

        /// <summary>
        /// Differs from the one-argument overload only in reaching a separate native entry point
        /// that also takes provider.
        /// </summary>
        public static void profileSignIn(string provider, string uid)
        {
            LyAnalytics_c.Welvabex_Analytics_profileSignIn2(provider, uid);
        }

        public static void profileSignOff()
        {
            LyAnalytics_c.Welvabex_Analytics_profileSignOff();
        }

        public static void setPlayerLevel(int level)
        {
            LyAnalytics_c.Welvabex_Analytics_setPlayerLevel(level);
        }        

        /// <summary>
        /// The two pay overloads reach separate native functions: one reports a coin amount, the
        /// other an item with count and unit price.
        /// </summary>
        public static void pay(int money, double coin, string payType)
        {
            LyAnalytics_c.Welvabex_Analytics_pay(money, coin, payType);
        }

        public static void pay(int money, string item, int number, double price, string payType)
        {
            LyAnalytics_c.Welvabex_Analytics_pay2(money, item, number, price, payType);
        }


        public static void buy(string item, int number, double price)
        {
            LyAnalytics_c.Welvabex_Analytics_buy(item, number, price);
        }

        public static void use(string item, int number, double price)
        {
            LyAnalytics_c.Welvabex_Analytics_use(item, number, price);
        }

        public static void bonus(double coin, int trigger)
        {
            LyAnalytics_c.Welvabex_Analytics_bonus(coin, trigger);
        }

        public static void bonus(string item, int number, double price, int trigger)
        {
            LyAnalytics_c.Welvabex_Analytics_bonus2(item, number, price, trigger);
        }

        public static void startLevel(string level)
        {
            LyAnalytics_c.Welvabex_Analytics_startLevel(level);
        }

        /// <summary>
        /// score defaults to an empty string, so a level finished or failed without a score still
        /// sends a string rather than null.
        /// </summary>
        public static void finishLevel(string level, string score = "")
        {
            LyAnalytics_c.Welvabex_Analytics_finishLevel(level, score);
        }

        public static void failLevel(string level, string score = "")
        {
            LyAnalytics_c.Welvabex_Analytics_failLevel(level, score);
        }

        public static void eventNum(string eventId)//计算该事件发生的次数，其内部会自动对传入的eventId进行相同eventId事件发生次数的汇总，并通过与该 eventId 相关的update策略来返回最后汇总的结果。
        {
            LyAnalytics_c.Welvabex_Analytics_event(eventId);
        }

        public static void eventNum(string eventId, string label)
        {
            LyAnalytics_c.Welvabex_Analytics_event2(eventId, label);
        }

        public static void eventNum(string eventId, System.Collections.Generic.Dictionary<string, string> attributes)//计算事件，通过事件的参数细分对事件进行分类。eventId作为事件标识，可以是啤酒品牌或文章类型等等，attributes与eventId不同，是参数(k, v)，用于描述该事件的属性。 
        {
            // Builds a native string map, copies every key and value into it, sends its handle,
            // and frees it with welvabex_cmap_cleanup only after the event call returns, so the
            // map must not be used past that point. An empty dictionary sends an empty map, and a
            // null dictionary throws before any event is sent.
            System.IntPtr map = CMap_c.welvabex_cmap_init_str_str();
            foreach (System.Collections.Generic.KeyValuePair<string, string> keyValuePair in attributes)
            {
                CMap_c.welvabex_cmap_setValue_str_str(map, keyValuePair.Key, keyValuePair.Value);
            }
            LyAnalytics_c.Welvabex_Analytics_event3(eventId, map);
            CMap_c.welvabex_cmap_cleanup(map);
        }

        public static void eventValue(string eventId, System.Collections.Generic.Dictionary<string, string> attributes, int duration)//除自身属性参数(attributes)外，还有额外的int类型参数，例如游戏过关的关卡数，也有重要的分析价值，因此可以使用int类型参数。
        {
            // Follows the same map lifetime as the eventNum overload, with duration passed as the
            // extra int.
            System.IntPtr map = CMap_c.welvabex_cmap_init_str_str();
            foreach (System.Collections.Generic.KeyValuePair<string, string> keyValuePair in attributes)
            {
                CMap_c.welvabex_cmap_setValue_str_str(map, keyValuePair.Key, keyValuePair.Value);
            }
            LyAnalytics_c.Welvabex_Analytics_event4(eventId, map, duration);
            CMap_c.welvabex_cmap_cleanup(map);
        }
    }
}
