/*
 * Checks the two timed income boosts through their panels: the ×2 that the main panel's btn2bei
 * opens on ShouYiPanel, and the ×5 on the UFO's DoubleIncomePanel, each bought with 20 diamonds or
 * with an ad. Each test starts a fresh game with Game.Start, taps by invoking onClick and moves
 * time with Game.Run. It then reads the multipliers on GameDataCol.Instance, the live data in
 * Game.Data and the written save through Game.Saved. The base income is 5 coins a second, so
 * IncomeOfNextSecond gives 10 under ×2 and 25 under ×5.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Timed ×2 (ShouYiPanel), UFO → DoubleIncomePanel ×5.</summary>
public class BoostTests
{
    /// <summary>
    /// Coins are kept as a decimal string, so this parses them before and after one second of game
    /// time and returns the difference; the ulong subtraction relies on coins only growing over
    /// that second.
    /// </summary>
    static ulong IncomeOfNextSecond()
    {
        ulong coins = ulong.Parse(Game.Data.coinsCount);
        Game.Run(1f);
        return ulong.Parse(Game.Data.coinsCount) - coins;
    }

    [Fact]
    public void DiamondsDoubleTheIncomeForSixtySeconds()
    {
        StackBall_MainPanel main = Game.Start();
        // Exactly the price: the checks below expect 0 diamonds left, both live and saved.
        Game.Data.diamondCount = 20;
        main.btn2bei.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_ShouYiPanel panel = main.ShouYiPanel.GetComponent<StackBall_ShouYiPanel>();

        panel.btnDiamondJiaBei.onClick.Invoke();

        Assert.Equal(0, Game.Data.diamondCount);
        Assert.Equal(2f, GameDataCol.Instance.JiaSuBeiShu_XianShi);
        Assert.Equal(0, Game.Saved().diamondCount);
        // After one frame the 60 s countdown label already reads 00:59, and the effect object
        // jiasuxiaoguo is shown while the boost runs.
        Host.Frame();
        Assert.Equal("00:59", panel.timeTxt.text);
        Assert.Equal(10UL, IncomeOfNextSecond());
        Assert.True(main.jiasuxiaoguo.activeSelf);

        // Sixty seconds later the boost has ended: multiplier 1, income back to 5 a second and the
        // effect hidden.
        Game.Run(60f);
        Assert.Equal(1f, GameDataCol.Instance.JiaSuBeiShu_XianShi);
        Assert.Equal(5UL, IncomeOfNextSecond());
        Assert.False(main.jiasuxiaoguo.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void AdDoublesForFreeAndTooFewDiamondsTip()
    {
        StackBall_MainPanel main = Game.Start();
        main.btn2bei.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_ShouYiPanel panel = main.ShouYiPanel.GetComponent<StackBall_ShouYiPanel>();

        // A fresh game has no diamonds, so this tap only gives the tip and leaves the multiplier
        // at 1.
        panel.btnDiamondJiaBei.onClick.Invoke();
        Assert.Contains("钻石不足", Game.Tips()[0]);
        Assert.Equal(1f, GameDataCol.Instance.JiaSuBeiShu_XianShi);

        Assert.True(panel.btnVideoJiaBei.gameObject.activeSelf);
        panel.btnVideoJiaBei.onClick.Invoke();
        // 0.2 s lets the ad's reward arrive; 61 s below is just past the 60 s the boost lasts.
        Game.Run(0.2f);
        Assert.Equal(2f, GameDataCol.Instance.JiaSuBeiShu_XianShi);
        Assert.Equal(0, Game.Data.diamondCount);
        Game.Run(61f);
        Assert.Equal(1f, GameDataCol.Instance.JiaSuBeiShu_XianShi);
        Assert.Empty(Game.Errors);
    }

    static StackBall_DoubleIncomePanel OpenFromUfo(StackBall_MainPanel main)
    {
        // The UFO's tap target is the Button on its second child; the panel it opens is the
        // chanChuPanel of the StackBall_UFOCol on the same object.
        main.ufoBtn.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
        return main.ufoBtn.GetComponent<StackBall_UFOCol>().chanChuPanel.GetComponent<StackBall_DoubleIncomePanel>();
    }

    [Fact]
    public void UfoDiamondsGiveFiveTimesIncomeForSixtySecondsThenTheUfoComesBack()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.diamondCount = 20;
        StackBall_DoubleIncomePanel panel = OpenFromUfo(main);
        Assert.True(panel.gameObject.activeSelf);

        panel.accelerateByDia.onClick.Invoke();

        Assert.Equal(0, Game.Data.diamondCount);
        Assert.Equal(0, Game.Saved().diamondCount);
        Assert.Equal(5f, GameDataCol.Instance.IncomeBeiShu_XianShi);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(main.ufoBtn.activeSelf);
        Assert.Equal(25UL, IncomeOfNextSecond());
        Assert.True(main.jingbixialuo.activeSelf);

        Game.Run(60f);
        Assert.Equal(1f, GameDataCol.Instance.IncomeBeiShu_XianShi);
        Assert.True(main.ufoBtn.activeSelf);
        Assert.False(main.jingbixialuo.activeSelf);
        Assert.Equal(5UL, IncomeOfNextSecond());

        // bought while a lottery ×2 runs: ×5 in its place, 60 s added to what is left
        Game.Data.diamondCount = 20;
        GameDataCol.Instance.IncomeBeiShu_XianShi = 2;
        // Stands for a ×2 with 100 s left; the ×5 replaces it and adds 60 s, so the end is
        // Time.time + 160, compared to 3 decimals.
        GameDataCol.Instance.ShouYiEndTime = Time.time + 100f;
        OpenFromUfo(main).accelerateByDia.onClick.Invoke();
        Assert.Equal(5f, GameDataCol.Instance.IncomeBeiShu_XianShi);
        Assert.Equal(Time.time + 160f, GameDataCol.Instance.ShouYiEndTime, 3);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void UfoAdGivesFiveTimesAndRestoresTheMusicAndTooFewDiamondsTip()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_DoubleIncomePanel panel = OpenFromUfo(main);

        panel.accelerateByDia.onClick.Invoke();
        Assert.Contains("钻石不足", Game.Tips()[0]);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(1f, GameDataCol.Instance.IncomeBeiShu_XianShi);

        Assert.True(panel.accelerateByVideo.gameObject.activeSelf);
        panel.accelerateByVideo.onClick.Invoke();
        Game.Run(0.2f);
        Assert.Equal(5f, GameDataCol.Instance.IncomeBeiShu_XianShi);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(main.ufoBtn.activeSelf);
        // After the ad the music volume preference must be back at 1.
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Empty(Game.Errors);
    }
}
