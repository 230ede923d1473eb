/*
 * Tests the red-envelope rewards, the 19.5 cut-off, cash-out and the rules panel. Each test boots
 * through the local Start, either as a newcomer whose switch server answers "1" or as a returning
 * player with the switch already saved. Envelopes are opened from the main panel, a new-skin claim
 * or a level win. TakeAndClose then steps each one through open, reward and close, and the tests
 * check currentMoney, the table indexes and the saved JSON. Toast captures the process's standard
 * output while an action runs and returns the text after the toast marker.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;
using static Scene;

/// <summary>Red envelopes (HongBaoPanel), the 19.5 threshold, cash-out (TiXianPanel) and rules (ShuoMingPanel).</summary>
public class HongBaoTests
{
    /// <summary>A newcomer boots with the switch server answering "1"; otherwise the switch is 1 from an earlier run.</summary>
    static StackBall_MainPanel Start(bool newcomer = true)
    {
        Game.Reset();
        // BootAsking answers the switch request with "1", so the newcomer's envelope can show on
        // the main panel.
        if (newcomer) Game.BootAsking("1");
        else
        {
            // The switch and the non-newcomer flag are set after the Reset but before Boot, so the
            // boot reads them as saved from an earlier run.
            PlayerPrefs.SetInt("HongBao", 1);
            Game.Data.isXinRen = false;
            Game.Boot();
        }
        // 1.2 s of frames lets the main panel finish deciding what to show.
        Game.Run(1.2f);
        return StackBall_MainPanel.Instance;
    }

    /// <summary>The panel's own ad flow: open, run the ad, the animation event, close.</summary>
    static void TakeAndClose(HongBaoPanel hb)
    {
        Game.Run(0.1f);
        Assert.False(hb.openPanel.activeSelf);
        hb.openBtn.onClick.Invoke();
        Game.Run(0.2f);
        Assert.True(hb.openPanel.activeSelf);
        Assert.False(hb.closeBtn.gameObject.activeSelf);
        // Calls the method the open animation's event would call; the close button appears only
        // after it.
        hb.SendMessage("OpenBtn");
        Assert.True(hb.closeBtn.gameObject.activeSelf);
        hb.closeBtn.onClick.Invoke();
        Assert.False(hb.gameObject.activeSelf);
        Assert.False(hb.openPanel.activeSelf);
    }

    [Fact]
    public void NewcomerEnvelopeOpensOnTheMainPanelAndPays308()
    {
        // A newcomer gets the XinRen envelope with tips[0] shown, and the cash-out, rules and
        // envelope entries on the main panel.
        StackBall_MainPanel main = Start();
        HongBaoPanel hb = main.HongBaoUI.GetComponent<HongBaoPanel>();

        Assert.True(hb.gameObject.activeSelf);
        Assert.Equal(HongBaoType.XinRen, hb.type);
        Assert.True(hb.tips[0].activeSelf);
        Assert.False(hb.tips[1].activeSelf);
        Assert.True(main.tixianBtn.gameObject.activeSelf);
        Assert.True(main.shuomingBtn.gameObject.activeSelf);
        Assert.True(main.imgHongBao.activeSelf);

        TakeAndClose(hb);

        Assert.Equal("3.08", hb.countTxt.text);
        // The reward is checked to 6 decimals both in memory and in the saved file, together with
        // the cleared newcomer flag.
        Assert.Equal(3.08, Game.Data.currentMoney, 6);
        Assert.False(Game.Data.isXinRen);
        Assert.Equal(3.08, Game.Saved().currentMoney, 6);
        Assert.False(Game.Saved().isXinRen);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    [Fact]
    public void NewSkinClaimOpensTheMergeLevelEnvelope()
    {
        StackBall_MainPanel main = Start(newcomer: false);
        HongBaoPanel hb = main.HongBaoUI.GetComponent<HongBaoPanel>();
        Assert.False(hb.gameObject.activeSelf);

        main.GetNewSkinPanel.SetActive(true);
        main.GetNewSkinPanel.GetComponent<StackBall_GetNewSkinPanel>().btnLingQu.onClick.Invoke();

        Assert.True(hb.gameObject.activeSelf);
        Assert.Equal(HongBaoType.HeChengLv, hb.type);
        Assert.True(hb.tips[1].activeSelf);
        TakeAndClose(hb);
        // The first merge envelope pays 1.26 and moves indexByHeCheng from 0 to 1.
        Assert.Equal(1.26, Game.Data.currentMoney, 6);
        Assert.Equal(1, Game.Data.indexByHeCheng);
        Assert.Equal(1.26, Game.Saved().currentMoney, 6);

        // Past the table: 0.12 each; from 12 on the smaller steps (HeChengLv 0.05, 0.03, 0.02, 0.01).
        double[][] steps = { new[] { 5, 0.12 }, new[] { 12, 0.05 }, new[] { 14, 0.03 }, new[] { 16, 0.02 }, new[] { 19.4, 0.01 } };
        Game.Data.indexByHeCheng = 21;
        foreach (double[] s in steps)
        {
            Game.Data.currentMoney = s[0];
            main.OpenHongBao(HongBaoType.HeChengLv, 1);
            TakeAndClose(hb);
            // Checked to 5 decimals so double rounding in sums such as 19.4 + 0.01 still passes.
            Assert.Equal(s[0] + s[1], Game.Data.currentMoney, 5);
        }
        // Past its table the index stays at 21, so paying does not advance it.
        Assert.Equal(21, Game.Data.indexByHeCheng);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    [Fact]
    public void WinOpensTheLevelEnvelopeAndClosingOpensThePassPanel()
    {
        Start(false).playBtn.onClick.Invoke();
        Game.Run(0.2f);
        LevelTests.Win(Object.FindObjectOfType<BallControl>());
        StackBall_GamePanel gp = StackBall_GamePanel.Instance;
        HongBaoPanel hb = gp.HongBaoUI.GetComponent<HongBaoPanel>();
        GameObject pass = StackBall_GameManager.Instance.PassPanel;
        Assert.True(hb.gameObject.activeSelf);
        Assert.True(hb.tips[1].activeSelf);
        Assert.False(pass.activeSelf);
        TakeAndClose(hb);

        // The first level envelope pays 0.16 and moves indexByGame to 1; closing it then opens the
        // pass panel.
        Assert.Equal(0.16, Game.Data.currentMoney, 6);
        Assert.Equal(1, Game.Data.indexByGame);
        Assert.True(pass.activeSelf);

        // A fail or fever envelope stops the game until it is closed; from 18 it pays 0.01; past its table 0.05.
        Game.Data.currentMoney = 18;
        gp.OpenHongBao(HongBaoType.Game, 2);
        // The time scale is set to 0 as a stopped game would have it; closing the envelope must
        // set it back to 1.
        Time.timeScale = 0;
        TakeAndClose(hb);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(18.01, Game.Data.currentMoney, 5);
        Game.Data.currentMoney = 1;
        // At index 73, past the game table, an envelope pays 0.05: 1 → 1.05.
        Game.Data.indexByGame = 73;
        gp.OpenHongBao(HongBaoType.Game, 2);
        TakeAndClose(hb);
        Assert.Equal(1.05, Game.Data.currentMoney, 5);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    [Fact]
    public void At195TheEntryPointsHideAndTheSwitchClears()
    {
        StackBall_MainPanel main = Start(newcomer: false);
        Assert.True(main.tixianBtn.gameObject.activeSelf);

        // At 19.5 the next frames hide the cash-out, rules and envelope entries and set the saved
        // switch to 0.
        Game.Data.currentMoney = 19.5;
        Game.Run(1f);

        Assert.False(main.tixianBtn.gameObject.activeSelf);
        Assert.False(main.shuomingBtn.gameObject.activeSelf);
        Assert.False(main.imgHongBao.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("HongBao"));
        main.GetNewSkinPanel.SetActive(true);
        main.GetNewSkinPanel.GetComponent<StackBall_GetNewSkinPanel>().btnLingQu.onClick.Invoke();
        // With the switch cleared, a new-skin claim no longer opens an envelope.
        Assert.False(main.HongBaoUI.activeSelf);

        // Without the switch (no server answer) nothing shows, newcomer or not.
        main = Game.Start();
        Game.Run(1.2f);
        Assert.False(main.HongBaoUI.activeSelf);
        Assert.False(main.tixianBtn.gameObject.activeSelf);
        Assert.False(main.imgHongBao.activeSelf);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    [Fact]
    public void CashOutShowsTheBalanceAndRefusesAmountsAboveIt()
    {
        StackBall_MainPanel main = Start(newcomer: false);
        // 19.26 is below the smallest amount of 20, so every cash-out request is refused.
        Game.Data.currentMoney = 19.26;
        TiXianPanel tx = main.TiXianUI.GetComponent<TiXianPanel>();

        main.shuomingBtn.onClick.Invoke();
        Game.Run(0.1f);
        main.ShuoMingUI.GetComponent<ShuoMingPanel>().tixianBtn.onClick.Invoke();
        Assert.False(main.ShuoMingUI.activeSelf);
        Assert.True(tx.gameObject.activeSelf);
        Game.Run(0.1f);

        Assert.Equal("19.26元", tx.nowCount.text);
        Assert.Equal("19.26元", tx.nowCountTip.text);
        Assert.Equal(new[] { "20元", "30元", "50元", "80元" }, System.Array.ConvertAll(tx.moneyTxts, t => t.text));
        // Child 0 of an amount button is its selected mark; the first amount starts selected, and
        // choosing another moves the mark and turns its text white.
        Assert.True(tx.moneyBtns[0].transform.GetChild(0).gameObject.activeSelf);
        tx.moneyBtns[2].onClick.Invoke();
        Assert.False(tx.moneyBtns[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(tx.moneyBtns[2].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(Color.white, tx.moneyTxts[2].color);

        Assert.Equal("当前可提现金额不足", Toast(() => tx.tixianBtn.onClick.Invoke()));
        Game.Data.currentMoney = 50;
        // At a balance of 50 the 50 request is accepted, so no toast line is printed and the
        // capture is empty.
        Assert.Equal("", Toast(() => tx.tixianBtn.onClick.Invoke()));

        tx.jiluBtn.onClick.Invoke();
        Assert.True(tx.jiluTip.activeSelf);
        tx.closeBtn.onClick.Invoke();
        Assert.False(tx.jiluTip.activeSelf);
        tx.backBtn.onClick.Invoke();
        Assert.False(tx.gameObject.activeSelf);

        main.tixianBtn.onClick.Invoke();
        Assert.True(tx.gameObject.activeSelf);
        main.shuomingBtn.onClick.Invoke();
        Game.Run(0.1f);
        main.ShuoMingUI.GetComponent<ShuoMingPanel>().closeBtn.onClick.Invoke();
        Assert.False(main.ShuoMingUI.activeSelf);
        Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors));
    }

    /// <summary>The toast lines the native stand-in printed while action ran.</summary>
    static string Toast(System.Action action)
    {
        string path = System.IO.Path.Combine(Game.Dir, "stdout.txt");
        // dup keeps a copy of standard output so it can be put back after the action.
        int saved = dup(1);
        using (var f = System.IO.File.Create(path))
        {
            // Points file descriptor 1 at the capture file; the handle is used as a descriptor,
            // which holds where libc is used.
            dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
            // finally restores standard output and closes the copy even when the action throws.
            try { action(); } finally { dup2(saved, 1); close(saved); }
        }
        string text = System.IO.File.ReadAllText(path);
        int at = text.IndexOf("[welvabex] toast: ");
        // 18 is the length of the marker, so only the text after it is returned; with no toast the
        // result is "".
        return at < 0 ? "" : text.Substring(at + 18).TrimEnd('\n');
    }

    /// <summary>
    /// These calls are loaded from libc, so Toast needs a platform that has it.
    /// </summary>
    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int to);
    [DllImport("libc")] static extern int close(int fd);
}
