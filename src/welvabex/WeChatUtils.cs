/*
 * App lifecycle listener delegates, plus two sequential ANSI structs that mirror native user and
 * rank records for marshaling. Each string is an inline, fixed-size char buffer, so each struct
 * has one fixed layout that native code can read and fill.
 */
using System.Runtime.InteropServices;
using AOT;
using welvabex;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace welvabex
{
    public delegate void OnAwakenListener();

    public delegate void OnBecameBackgroundListener();

    public delegate void OnBecameForegroundListener();

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct UserInfo_c
    {
        /// <summary>
        /// ByValTStr with SizeConst 64 reserves 64 chars inline, including the terminator. A longer
        /// value keeps at most its first 63 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userName;
        public int sex;
        /// <summary>
        /// The head image URL gets 256 chars, the largest buffer in either struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string headImgUrl;
        /// <summary>
        /// Scores travel as fixed text buffers, not as numbers.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score_week;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score_all;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct RankItem_c
    {
        /// <summary>
        /// rankId comes first and there is no score_week or score_all field, so this layout differs
        /// from UserInfo_c.
        /// </summary>
        public int rankId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userName;
        public int sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string headImgUrl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score;
    }
}
