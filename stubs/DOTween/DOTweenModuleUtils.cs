// Stand-in for DOTween's DOTweenModuleUtils (DG.Tweening): only imported with `using static`; nothing of it is called.
namespace DG.Tweening
{
    public static class DOTweenModuleUtils
    {
    }
}
