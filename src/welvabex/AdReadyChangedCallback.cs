/*
 * Delegate type that receives the ad readiness state as a bool.
 */
namespace welvabex
{
    public delegate void AdReadyChangedCallback(bool isReady);
}
