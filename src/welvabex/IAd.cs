/*
 * Ad callbacks: on close with a reward flag, on open with a success flag.
 */
using AOT;
using LitJson;

namespace welvabex
{
    public delegate void OnAdCloseCallback(bool isReward);

    public delegate void OpenAdResultCallback(bool isSuccess);
}
