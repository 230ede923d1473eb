/*
 * Declares the native welvabex entry points behind GameRank. CMap_c creates, fills and frees a
 * string-to-string map passed around as an IntPtr, and GameRank_c covers ranking, self info, user
 * submission and goods. Strings cross with DllImport's default ANSI marshalling. getRankInfo and
 * getSelfInfo return native memory through a ref IntPtr that must go back to their matching
 * cleanup entry.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace welvabex
{
    class CMap_c
    {
        /// <summary>
        /// The returned handle is used for every setValue and the native call it is passed to, all
        /// before welvabex_cmap_cleanup frees it.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern System.IntPtr welvabex_cmap_init_str_str();

        [DllImport("welvabex")]
        internal static extern void welvabex_cmap_setValue_str_str(System.IntPtr cmap, string key, string value);

        [DllImport("welvabex")]
        internal static extern void welvabex_cmap_cleanup(System.IntPtr cmap);
    }

    class GameRank_c
    {
        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_updateRankInfoLocal(string mode_id, string rank_mode);

        /// <summary>
        /// GameRank calls each Sync entry only from a new worker thread, never on the caller's
        /// thread.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_updateRankInfoNetSync(string mode_id, string rank_mode);


        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_submitRankScoreSync(string mode_id, string score);

        /// <summary>
        /// GameRank reads rankItemArr as rankItemArrSize consecutive RankItem_c structs and then
        /// passes the same pointer to cleanupRankInfo.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getRankInfo(string mode_id, string rank_mode, ref System.IntPtr rankItemArr, ref int rankItemArrSize);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_cleanupRankInfo(ref System.IntPtr rankItemArr);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_getSelfRankId(string mode_id, string rank_mode);

        /// <summary>
        /// paramBuffer is marshalled as a writable character buffer, and paramBufferSize must not
        /// exceed its capacity.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getSelfRankScore(string mode_id, string rank_mode, StringBuilder paramBuffer, int paramBufferSize);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setDefaultUserInfo(string mode_id, System.IntPtr userParams);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getSelfInfo(string mode_id, ref System.IntPtr userInfo_c);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_cleanupUserInfo(ref System.IntPtr userInfo_c);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_submitUserInfoSync(string mode_id, System.IntPtr userParams);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum);

        [DllImport("welvabex")]
        internal static extern int Welvabex_GameRank_getSelfGoods(string mode_id, int goodsId, int defNum);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setSelfGoods(string mode_id, int goodsId, int goodsNum);

        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);

        /// <summary>
        /// The returned bool uses the default 4-byte BOOL marshalling.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern bool Welvabex_GameRank_useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum);
    }
}
