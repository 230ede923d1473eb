/*
 * Parameterless app event delegates, plus an exit callback with a confirm flag.
 */
namespace welvabex
{
    public delegate void OnJumpReturnCallback();

    public delegate void OnPauseMusicFunc();

    public delegate void OnResumeMusicFunc();

    public delegate void OnSplashScreenFinishListener();

    public delegate void OpenExitGameCallback(bool isConfirmExit);
}
