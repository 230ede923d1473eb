/*
 * Covers the capsule lottery, daily sign-in and offline earnings by booting the game through Game,
 * clicking its buttons, running frames and then checking live data, the saved game_Data.json,
 * PlayerPrefs and the sign file. Lottery tests seed UnityEngine.Random before each click so the
 * prize is fixed. Sign tests write the sign file before opening the panel to set the streak.
 * Offline tests rewrite LastExitTimeChou in the saved JSON and boot again. Every test starts from
 * Game.Start, directly or through ComeBackAfter, so each one works on a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Capsule lottery, daily sign-in, offline earnings.</summary>
public class DailyTests
{
    // ---------- The seed gives the prize (a colour draw, then randRate over 0..100) ----------
    const int TenDiamonds = 1, ThreeRevives = 2, TwentyDiamonds = 3, IncomeX2 = 0;

    /// <summary>
    /// Returns the prize panel's component after the draw has had 5.1 s of frames to finish; the
    /// prize text and the data are read only after that.
    /// </summary>
    static StackBall_GetPrizePanel Draw(StackBall_LotteryPanel lottery, Button button, int seed)
    {
        // The seed must be set before the click, because the draw uses Random from the click
        // onward; seeding afterwards would not fix the prize.
        UnityEngine.Random.InitState(seed);
        button.onClick.Invoke();
        Game.Run(5.1f);
        return lottery.getPanel.GetComponent<StackBall_GetPrizePanel>();
    }

    [Fact]
    public void FreeDailyDrawThenTenDiamondsAPrizeEach()
    {
        StackBall_MainPanel main = Game.Start();
        // On a fresh install no "Day" key exists yet, so the free draw is unused and the lottery
        // button's red dot shows.
        Assert.True(main.imgZuanPanRed.activeSelf);
        main.btnZhuanPan.onClick.Invoke();
        StackBall_LotteryPanel lottery = main.LotteryPanel.GetComponent<StackBall_LotteryPanel>();
        Assert.True(lottery.lotteryByDiaBtn.transform.GetChild(1).gameObject.activeSelf); // "free"

        // Diamonds go from 0 to exactly 10, so this first draw charged nothing.
        StackBall_GetPrizePanel prize = Draw(lottery, lottery.lotteryByDiaBtn, TenDiamonds);
        Assert.Equal(10, Game.Data.diamondCount);
        Assert.True(prize.gameObject.activeSelf);
        Assert.Equal("10钻石", prize.ballName.text);
        // Storing today's day of month is what marks the free draw as spent; the red dot clears
        // and the button switches to its cost child.
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("Day"));
        Assert.False(main.imgZuanPanRed.activeSelf);
        Assert.True(lottery.lotteryByDiaBtn.transform.GetChild(0).gameObject.activeSelf); // cost

        prize = Draw(lottery, lottery.lotteryByDiaBtn, TwentyDiamonds);
        // The second draw costs 10 and pays 20: 10 − 10 + 20 = 20.
        Assert.Equal(10 - 10 + 20, Game.Data.diamondCount);
        Assert.Equal("20钻石", prize.ballName.text);

        prize.receiveBtn.onClick.Invoke();
        Assert.False(lottery.gameObject.activeSelf);
        main.btnZhuanPan.onClick.Invoke();
        // 9 is one short of the 10-diamond price, so the click must give a tip, take nothing, and
        // show no prize even after the draw's 5.1 s.
        Game.Data.diamondCount = 9;
        lottery.lotteryByDiaBtn.onClick.Invoke();
        Assert.Contains("钻石不足", Game.Tips()[0]);
        Game.Run(5.1f);
        Assert.Equal(9, Game.Data.diamondCount);
        Assert.False(prize.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Ad draws charge no diamonds and do not write "Day", so the free daily draw stays available.
    /// </summary>
    [Fact]
    public void AdDrawGivesRevivesOrDoubleIncome()
    {
        StackBall_MainPanel main = Game.Start();
        main.btnZhuanPan.onClick.Invoke();
        StackBall_LotteryPanel lottery = main.LotteryPanel.GetComponent<StackBall_LotteryPanel>();
        Assert.True(lottery.lotteryByAdsBtn.gameObject.activeSelf);

        StackBall_GetPrizePanel prize = Draw(lottery, lottery.lotteryByAdsBtn, ThreeRevives);
        Assert.Equal(3, Game.Data.resurrectionPropsCount);
        Assert.Equal("复活道具×3", prize.ballName.text);

        prize = Draw(lottery, lottery.lotteryByAdsBtn, IncomeX2);
        Assert.Equal("收益加倍持续120秒", prize.ballName.text);
        Assert.Equal(2f, GameDataCol.Instance.IncomeBeiShu_XianShi);
        // The window allows for the frames that ran in Draw after the prize was granted, e.g.
        // about 5 s leaves roughly 115 s.
        Assert.InRange(GameDataCol.Instance.ShouYiEndTime - Time.time, 115f, 120f);
        Assert.Equal(0, Game.Data.diamondCount);
        Assert.False(PlayerPrefs.HasKey("Day")); // the free draw is still there
        Assert.Empty(Game.Errors);
    }

    // ---------- The native stand-in keeps "count yyyymmdd" in welvabex_sign_ytdd2.txt ----------
    static string SignFile { get { return Path.Combine(Game.Dir, "welvabex_sign_ytdd2.txt"); } }
    /// <summary>
    /// Formats the date daysAgo days before today in the same yyyyMMdd form the sign file stores.
    /// </summary>
    static string Day(int daysAgo) { return DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd"); }

    static StackBall_SignPanel OpenSign(StackBall_MainPanel main)
    {
        main.btnTask.onClick.Invoke();
        return main.SignPanel.GetComponent<StackBall_SignPanel>();
    }

    /// <summary>Taps a button, runs frames until the sign's callback has come (the diamond flies, or the sign
    /// failed), then the 0.7 s diamond tween.</summary>
    static void Tap(StackBall_SignPanel sign, Button button)
    {
        bool failed = false;
        // The flag is set only by that exact log text; |= keeps it true once it has been seen.
        Application.LogCallback seen = (text, stack, type) => failed |= text == "Sign in FAILED!";
        Application.logMessageReceived += seen;
        button.onClick.Invoke();
        // RunUntil stops after 300 frames (about 10 s), so a callback that never comes ends the
        // wait and the later asserts fail instead of the test hanging.
        Game.RunUntil(() => failed || sign.imgDiamond.activeSelf);
        // The handler is removed before returning so handlers do not pile up across taps and
        // tests.
        Application.logMessageReceived -= seen;
        // One more second covers the 0.7 s diamond tween so the reward is counted.
        Game.Run(1f);
    }

    [Fact]
    public void FirstSignGivesTwentyDiamondsOnceADay()
    {
        StackBall_MainPanel main = Game.Start();
        List<string> logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        Assert.True(main.imgSignRed.activeSelf);
        StackBall_SignPanel sign = OpenSign(main);
        sign.closeBtn.onClick.Invoke();
        sign = OpenSign(main); // opened twice: one click still signs once

        Tap(sign, sign.signBtn);

        // The 20 is both in memory and already written to game_Data.json.
        Assert.Equal(20, Game.Data.diamondCount);
        Assert.Equal(20, Game.Saved().diamondCount);
        Assert.Equal("1 " + Day(0), File.ReadAllText(SignFile).Trim());
        // Child 5 of each item is its signed mark; after the first sign only day 1 has it.
        Assert.True(sign.items[0].GetChild(5).gameObject.activeSelf);
        Assert.False(sign.items[1].GetChild(5).gameObject.activeSelf);
        Assert.False(sign.signBtn.interactable);
        Assert.DoesNotContain("Sign in FAILED!", logs);

        // A second tap on the same day must log the failure and pay nothing; diamonds stay at 20.
        Tap(sign, sign.signBtn); // the same day again: refused
        Assert.Contains("Sign in FAILED!", logs);
        Assert.Equal(20, Game.Data.diamondCount);
        Game.Run(1f);
        Assert.False(main.imgSignRed.activeSelf);
        Assert.Empty(Game.Errors);
    }

    /// <summary>
    /// Row 1: count 2 signed yesterday becomes 3 and pays 40. Row 2: count 3 signed three days ago
    /// restarts at 1 and pays 20.
    /// </summary>
    [Theory]
    [InlineData(2, 1, 40, 3)] // streak goes on: day 3
    [InlineData(3, 3, 20, 1)] // more than a day missed: the streak restarts
    public void TheStreakPicksTheReward(int count, int daysAgo, int diamonds, int newCount)
    {
        StackBall_MainPanel main = Game.Start();
        // The file is written after Start but before the panel opens, so the panel reads this
        // streak when it opens.
        File.WriteAllText(SignFile, count + " " + Day(daysAgo) + "\n");
        StackBall_SignPanel sign = OpenSign(main);
        // Child 0 of the second item is active only for the row whose stored count is 2.
        Assert.Equal(count == 2, sign.items[1].GetChild(0).gameObject.activeSelf);

        Tap(sign, sign.signBtn);

        Assert.Equal(diamonds, Game.Data.diamondCount);
        Assert.Equal(newCount + " " + Day(0), File.ReadAllText(SignFile).Trim());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheSeventhSignShowsTheFullWeekAndTheNextDayStartsANewOne()
    {
        StackBall_MainPanel main = Game.Start();
        File.WriteAllText(SignFile, "6 " + Day(1) + "\n");
        StackBall_SignPanel sign = OpenSign(main);

        Tap(sign, sign.signBtn);
        // Count 6 from yesterday makes today the seventh sign, which pays 80; every item then
        // shows its mark.
        Assert.Equal(80, Game.Data.diamondCount);
        Assert.Equal("7 " + Day(0), File.ReadAllText(SignFile).Trim());
        Assert.All(sign.items, item => Assert.True(item.GetChild(5).gameObject.activeSelf));

        // the next day a sign is due again: the week is reset on opening and pays day 1's 20
        File.WriteAllText(SignFile, "7 " + Day(1) + "\n");
        // The panel is reopened because the week reset happens when it opens, not when the file
        // changes.
        sign.closeBtn.onClick.Invoke();
        sign = OpenSign(main);
        Assert.All(sign.items, item => Assert.False(item.GetChild(5).gameObject.activeSelf));
        Tap(sign, sign.signBtn);
        Assert.Equal(80 + 20, Game.Data.diamondCount);
        Assert.Equal("1 " + Day(0), File.ReadAllText(SignFile).Trim());
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SignByAdGivesThreeTimes()
    {
        // The ad sign pays three times day 1's 20 (60) and advances the file just as a normal sign
        // does.
        StackBall_MainPanel main = Game.Start();
        StackBall_SignPanel sign = OpenSign(main);
        Assert.True(sign.signByAdsBtn.gameObject.activeSelf);

        Tap(sign, sign.signByAdsBtn);

        Assert.Equal(60, Game.Data.diamondCount);
        Assert.Equal("1 " + Day(0), File.ReadAllText(SignFile).Trim());
        Assert.Empty(Game.Errors);
    }

    // ---------- A later run opens LiXianPanel with the earnings for the time away ----------
    /// <summary>A first run, then a second one after secondsAway; the board is emptied so only rewards move the coins.</summary>
    static StackBall_LiXianPanel ComeBackAfter(long secondsAway, out ulong coins)
    {
        StackBall_MainPanel main = Game.Start();
        // The first run has no stored exit time, so no offline panel opens.
        Assert.False(main.liXianPanl.activeSelf);
        Game.Restart();
        StackBall_GameData saved = Game.Saved();
        // A negative secondsAway puts the exit time in the future, as with a clock set back.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), away = now - secondsAway;
        saved.LastExitTimeChou = away.ToString();
        // The forged exit time is written back so the next Boot reads it as the last exit.
        File.WriteAllText(Path.Combine(Game.Dir, "game_Data.json"), LitJson.JsonMapper.ToJson(saved));
        Game.Boot();
        Game.Run(0.2f);
        StackBall_LiXianPanel panel = StackBall_MainPanel.Instance.liXianPanl.GetComponent<StackBall_LiXianPanel>();
        Assert.True(panel.gameObject.activeSelf);
        // Boot replaces the exit time with a value no earlier than now, so a later boot does not
        // pay the same time again.
        Assert.True(long.Parse(Game.Saved().LastExitTimeChou) >= now);
        Game.Data.packList[0] = 0;
        Game.Run(1f);
        // The baseline is read after the board is emptied and a second has run, so later
        // differences come only from the panel's reward.
        coins = ulong.Parse(Game.Data.coinsCount);
        return panel;
    }

    // 2 h away counts as 5400 s: income 5 × (1 + 1 + 1) × 5400 × 0.2 = 16200
    [Fact]
    public void OfflineEarningsAreCollected()
    {
        StackBall_LiXianPanel panel = ComeBackAfter(2 * 3600, out ulong coins);
        // 16200 is shown as thousands with two decimals: 16200 / 1000 = 16.20K.
        Assert.Equal("16.20K", panel.txtMoney.text);

        panel.btnLingQu.onClick.Invoke();
        Game.Run(0.8f);

        // Claiming adds exactly 16200 and the new total is already saved.
        Assert.Equal(coins + 16200, ulong.Parse(Game.Data.coinsCount));
        Assert.Equal(Game.Data.coinsCount, Game.Saved().coinsCount);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(Game.Errors);

        // a clock set back an hour pays nothing
        panel = ComeBackAfter(-3600, out coins);
        Assert.Equal("0", panel.txtMoney.text);
    }

    [Fact]
    public void OfflineEarningsTripleByAdOrNoneOnClose()
    {
        // The ad button pays three times the earnings: 3 × 16200 = 48600.
        StackBall_LiXianPanel panel = ComeBackAfter(2 * 3600, out ulong coins);
        panel.btnVideoSanBei.onClick.Invoke();
        Game.Run(1f);
        Assert.Equal(coins + 3 * 16200, ulong.Parse(Game.Data.coinsCount));
        Assert.False(panel.gameObject.activeSelf);

        panel = ComeBackAfter(2 * 3600, out coins);
        // Closing the panel pays nothing, so the coins stay at the baseline.
        panel.btnClose.onClick.Invoke();
        Game.Run(1f);
        Assert.Equal(coins, ulong.Parse(Game.Data.coinsCount));
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }
}
