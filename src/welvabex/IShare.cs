/*
 * Share targets and results, and the ShareResponse struct passed to ShareResponseCallback. The
 * internal CShareResponseCallback carries the same two pieces of data as a raw int and a string.
 */
using AOT;

namespace welvabex
{
    public enum SharePlatform
    {
        WeChat = 1,
        WeChat_Circle = 2,
        WeChat_Favorite = 3,
        QQ = 4,
        QZONE = 5,
    }

    public enum ShareResult
    {
        Success = 0,
        Fail = 1,
        Cancel = 2,
    }

    public struct ShareResponse
    {
        public ShareResult shareResult;
        public string reason;
    }

    public delegate void ShareResponseCallback(ShareResponse shareResponse);

    internal delegate void CShareResponseCallback(int result, string reason);
}
