/*
 * Wraps the native welvabex ranking, user profile and goods calls for game code. Each network call
 * runs on a new thread, and its int result code goes through LyThread.post to the caller's
 * callback. The read calls run synchronously on the caller's thread. Native data returned through
 * pointers is marshalled into RankItem or UserInfo objects and then released with the matching
 * cleanup call, and user fields are sent as a string map built with CMap_c.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace welvabex
{
    /// 用户信息
    public class UserInfo
    {
        /// <summary>
        /// userId is never sent by setDefaultUserInfo or submitUserInfo; only name, sex and head
        /// image go into the native map.
        /// </summary>
        public string userId;

        /// 用户姓名
        public string userName;

        /// 用户性别 0 未知 1 男 2 女
        public int sex;

        /// 用户头像
        public string headImgUrl;

        /// 分数（仅在接收的时候才有赋值）
        public string score_week;
        public string score_all;

        /// <summary>
        /// The parameterless constructor leaves every field null or 0; the internal one copies each
        /// field from a marshalled UserInfo_c.
        /// </summary>
        public UserInfo()
        {
        }

        // cpp 拷贝构造
        internal UserInfo(UserInfo_c userInfo_c)
        {
            userId = userInfo_c.userId;
            userName = userInfo_c.userName;
            sex = userInfo_c.sex;
            headImgUrl = userInfo_c.headImgUrl;
            score_week = userInfo_c.score_week;
            score_all = userInfo_c.score_all;
        }
    }

    /// 排名信息
    public class RankItem
    {
        // 排名Id
        public int rankId;

        // 用户ID
        public string userId;

        // 用户姓名
        public string userName;

        // 用户性别 0 未知 1 男 2 女
        public int sex;

        // 用户头像
        public string headImgUrl;

        // 分数
        public string score;


        /// <summary>
        /// getRankInfo creates these through the internal constructor, filling them field by field
        /// from RankItem_c.
        /// </summary>
        public RankItem()
        {
        }

        // cpp 拷贝构造
        internal RankItem(RankItem_c rankItem_c)
        {
            rankId = rankItem_c.rankId;
            userId = rankItem_c.userId;
            userName = rankItem_c.userName;
            sex = rankItem_c.sex;
            headImgUrl = rankItem_c.headImgUrl;
            score = rankItem_c.score;
        }
    }


    /// <summary>
    /// updateRankInfo, submitRankScore and submitUserInfo each start their own Thread, run a native
    /// Sync call there and post callback(retcode) through LyThread.post, invoking the callback
    /// without a null check. updateRankInfo first runs the local refresh synchronously on the
    /// caller's thread and discards its result, so only the network code reaches the callback.
    /// </summary>
    public class GameRank
    {
        // 更新排名数据回调
        public delegate void UpdateRankInfoCallback(int retcode);
        // 上传用户信息
        public delegate void SubmitUserInfoCallback(int retcode);
        // 上传分数回调
        public delegate void SubmitRankScoreCallback(int retcode);

        // 更新排名数据
        public static void updateRankInfo(string mode_id, string rank_mode, UpdateRankInfoCallback callback)
        {
            // 先本地获取一下
            GameRank_c.Welvabex_GameRank_updateRankInfoLocal(mode_id, rank_mode);

            // 在开启一个新的线程调用网络接口
            Thread thread = new Thread(() =>
            {
                // 调用同步的网络接口
                int retcode = GameRank_c.Welvabex_GameRank_updateRankInfoNetSync(mode_id, rank_mode);

                // 投递到主线程
                LyThread.post(() =>
                {
                    // 调用回调函数
                    callback(retcode);
                });
            });

            // 开启线程
            thread.Start();
        }

        // 上传分数
        public static void submitRankScore(string mode_id, string score, SubmitRankScoreCallback callback)
        {
            // 一个新的线程调用网络接口
            Thread thread = new Thread(() =>
            {
                // mode_id and score are captured by the lambda and read on the worker thread;
                // score goes through as a string unchanged.
                int retcode = GameRank_c.Welvabex_GameRank_submitRankScoreSync(mode_id, score);

                // 投递到主线程
                LyThread.post(() =>
                {
                    // 调用回调函数
                    callback(retcode);
                });
            });


            // 开启线程
            thread.Start();
        }

        // 获取排名数据
        public static List<RankItem> getRankInfo(string mode_id, string rank_mode)
        {
            // Stays null when the native count is zero or negative, so callers must handle null
            // rather than an empty list.
            List<RankItem> rankList = null;

            // Any exception during the native call or marshalling is swallowed, and the method
            // returns null or, if the failure came mid-loop, the items built so far.
            try
            {
                // 相关值
                IntPtr ptr = IntPtr.Zero;
                // The native call fills ptr with consecutive RankItem_c structs and rankNum with
                // their count; element i sits at ptr + i * Marshal.SizeOf(RankItem_c), e.g. with a
                // 40-byte struct item 3 starts 120 bytes in, and cleanup follows the loop so every
                // element is read first.
                int rankNum = 0;

                // 获取排名数据
                GameRank_c.Welvabex_GameRank_getRankInfo(mode_id, rank_mode, ref ptr, ref rankNum);

                // 转换
                if (rankNum > 0)
                {
                    // 初始化
                    rankList = new List<RankItem>();

                    // 循环
                    for (int i = 0; i < rankNum; ++i)
                    {
                        // 获取指针
                        IntPtr rankItemPtr = LyUtils.IntPtrOffset(ptr, i * Marshal.SizeOf(typeof(RankItem_c)));

                        // 指针转结构体
                        RankItem_c rankItem_c = (RankItem_c)Marshal.PtrToStructure(rankItemPtr, typeof(RankItem_c));

                        // 转成c# 对象
                        RankItem rankItem = new RankItem(rankItem_c);

                        // 添加
                        rankList.Add(rankItem);
                    }

                    // 释放 c 结构体
                    GameRank_c.Welvabex_GameRank_cleanupRankInfo(ref ptr);
                }
            }
            catch
            {
            }

            return rankList;
        }

        // 获取排名Id
        public static int getSelfRankId(string mode_id, string rank_mode)
        {
            // A synchronous native read on the caller's thread, with no thread or callback
            // involved.
            return GameRank_c.Welvabex_GameRank_getSelfRankId(mode_id, rank_mode);
        }

        // 获取排名分数
        public static string getSelfRankScore(string mode_id, string rank_mode)
        {
            // The capacity and the size argument are both 32 and must change together, since the
            // size tells native code how much it may write into the buffer the StringBuilder
            // marshals.
            StringBuilder scoreBuilder = new StringBuilder(32);
            GameRank_c.Welvabex_GameRank_getSelfRankScore(mode_id, rank_mode, scoreBuilder, 32);

            return scoreBuilder.ToString();
        }

        // 设置默认用户信息
        //  userInfo 的 userId 字段无效
        public static void setDefaultUserInfo(string mode_id, UserInfo userInfo)
        {
            // 先新建CMap对象
            IntPtr map = CMap_c.welvabex_cmap_init_str_str();

            // 设置参数
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_name", userInfo.userName);
            // Sex goes into the map as decimal text, e.g. 2 becomes "2", because the map takes
            // only string values.
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_sex", userInfo.sex.ToString());
            CMap_c.welvabex_cmap_setValue_str_str(map, "user_image", userInfo.headImgUrl);

            // 调用
            GameRank_c.Welvabex_GameRank_setDefaultUserInfo(mode_id, map);

            // 释放
            CMap_c.welvabex_cmap_cleanup(map);
        }

        // 获取用户信息
        public static UserInfo getSelfInfo(string mode_id)
        {
            // The native call points user_ptr at a UserInfo_c, which must be marshalled into a new
            // UserInfo before cleanupUserInfo releases it.
            UserInfo userInfo = null;

            // c 用户信息指针
            IntPtr user_ptr = IntPtr.Zero;

            // 获取用户信息
            GameRank_c.Welvabex_GameRank_getSelfInfo(mode_id, ref user_ptr);

            // 返回c#结构体
            userInfo = new UserInfo((UserInfo_c)Marshal.PtrToStructure(user_ptr, typeof(UserInfo_c)));

            // 释放c结构体
            GameRank_c.Welvabex_GameRank_cleanupUserInfo(ref user_ptr);

            return userInfo;
        }

        // 上传用户信息
        //  新用户信息
        //  userInfo 的 userId 字段无效
        public static void submitUserInfo(string mode_id, UserInfo userInfo, SubmitUserInfoCallback callback)
        {
            // 一个新的线程调用网络接口
            Thread thread = new Thread(() =>
            {
                // 先新建CMap对象
                IntPtr map = CMap_c.welvabex_cmap_init_str_str();

                // 设置参数
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_name", userInfo.userName);
                // The map is built, sent and freed entirely on the worker thread, and userInfo is
                // read there rather than at call time, so it holds whatever values it has when the
                // thread reads it.
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_sex", userInfo.sex.ToString());
                CMap_c.welvabex_cmap_setValue_str_str(map, "user_image", userInfo.headImgUrl);

                // 调用网络同步接口
                int retcode = GameRank_c.Welvabex_GameRank_submitUserInfoSync(mode_id, map);

                // 释放
                CMap_c.welvabex_cmap_cleanup(map);

                // 投递到主线程
                LyThread.post(() =>
                {
                    // 调用回调函数
                    callback(retcode);
                });
            });

            // 开启线程
            thread.Start();
        }



        // **** 物品相关的接口 ****

        // 设置默认物品数量
        public static void setDefaultGoodsNum(string mode_id, int goodsId, int goodsNum)
        {
            // Thin synchronous pass-throughs to the native goods store, keyed by mode_id and
            // goodsId.
            GameRank_c.Welvabex_GameRank_setDefaultGoodsNum(mode_id, goodsId, goodsNum);
        }

        // 获取玩家物品数量（defNum: 当还没有物品的时候，默认物品数）
        public static int getSelfGoods(string mode_id, int goodsId, int defNum = 0)
        {
            return GameRank_c.Welvabex_GameRank_getSelfGoods(mode_id, goodsId, defNum);
        }

        // 设置玩家物品数量
        public static void setSelfGoods(string mode_id, int goodsId, int goodsNum)
        {
            GameRank_c.Welvabex_GameRank_setSelfGoods(mode_id, goodsId, goodsNum);
        }

        // 增加玩家物品数量（defNum: 当还没有物品的时候，默认物品数）
        public static void addSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum = 0)
        {
            GameRank_c.Welvabex_GameRank_addSelfGoods(mode_id, goodsId, goodsNum, defNum);
        }

        // 使用玩家物品数量 defNum: 当还没有物品的时候，默认物品数 return:成功true，失败false
        public static bool useSelfGoods(string mode_id, int goodsId, int goodsNum, int defNum = 0)
        {
            // The result uses .NET's default 4-byte BOOL return marshalling, so the native
            // function must return a 32-bit value.
            return GameRank_c.Welvabex_GameRank_useSelfGoods(mode_id, goodsId, goodsNum, defNum);
        }
    }
}
