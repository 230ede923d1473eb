/*
 * Boots the game as the boot scene does, through Game.Reset and Game.BootAsking, which is given
 * the switch server's answer or null for no server. It then checks what the boot leaves: the main
 * scene, the saved default board and the HongBao preference. The other tests start from Game.Start
 * and check income and its label, callbacks posted through welvabex.LyThread.post from another
 * thread, and the save on Escape.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Boot and the game-switch server's answer, idle income, exit: the boot scene's object as the example creates it.</summary>
public class BootTests
{
    [Fact]
    public void BootLoadsTheMainSceneAndSavesTheDefaultBoard()
    {
        Game.Reset();
        Game.BootAsking(null);

        Assert.Equal("StackBall_MainScence", SceneManager.GetActiveScene().name);
        Assert.NotNull(StackBall_MainPanel.Instance);
        Assert.True(File.Exists(Path.Combine(Game.Dir, "storeData.json")));
        StackBall_GameData saved = Game.Saved();
        // Twelve slots: the first four hold 1, 0, 0, 0 and the rest -1; CardShopTests shows a
        // bought slot turning from -1 to 0.
        Assert.Equal(new[] { 1, 0, 0, 0, -1, -1, -1, -1, -1, -1, -1, -1 }, saved.packList.ToArray());
        Assert.Equal(1, saved.currentLv);
        // no switch server is set: the request fails and the key is left unset
        Assert.False(PlayerPrefs.HasKey("HongBao"));
    }

    [Theory]
    [InlineData("1", 1)]
    [InlineData("0", 0)]
    [InlineData("2", 0)]
    public void TheSwitchServersAnswerTurnsTheRedEnvelopesOnOrOff(string answer, int hongBao)
    {
        Game.Reset();
        // For the "off" cases the key is set to 1 first, so the check proves the answer writes 0
        // rather than leaving the key unset; "2" shows that any answer but "1" counts as off.
        if (hongBao == 0) PlayerPrefs.SetInt("HongBao", 1);
        Game.BootAsking(answer);
        // 1.2 s gives the request time to be answered before the key is read.
        Game.Run(1.2f);

        Assert.Equal(hongBao, PlayerPrefs.GetInt("HongBao"));
        StackBall_MainPanel main = StackBall_MainPanel.Instance;
        Assert.Equal(hongBao == 1, main.imgHongBao.activeSelf);
        if (hongBao == 1)
        {
            Assert.True(main.HongBaoUI.activeSelf);
            Assert.Equal(HongBaoType.XinRen, main.HongBaoUI.GetComponent<HongBaoPanel>().type);
        }
    }

    [Fact]
    public void IncomeIsAddedEverySecondAndSaved()
    {
        Game.Start();
        ulong start = ulong.Parse(Game.Data.coinsCount);

        Game.Run(3f);

        Assert.Equal("5", Game.Data.currentIncome);
        // Three seconds at 5 a second: 15 coins, and the save holds the same count.
        Assert.Equal(start + 3 * 5, ulong.Parse(Game.Data.coinsCount));
        Assert.Equal(Game.Data.coinsCount, Game.Saved().coinsCount);

        // the coin label's units step by a thousand
        Game.Data.coinsCount = "500000000000";
        Game.Run(1f);
        // 500000000000 is 500 × 10^9, shown as 500.00B; the one second of income added before the
        // label is drawn is too small to change two decimals.
        Assert.Equal("500.00B", StackBall_MainPanel.Instance.txtMoney.text);
        Game.Data.coinsCount = "34227114528029200";
        Game.Run(1f);
        // 34227114528029200 / 10^15 = 34.227…, rounded to 34.23 with unit aa.
        Assert.Equal("34.23aa", StackBall_MainPanel.Instance.txtMoney.text);
    }

    [Fact]
    public void AnSdkCallbackThatThrowsLeavesTheOthersToRun()
    {
        Game.Start();
        int ran = 0;
        // Posts from a separate thread and joins it, so the callback is queued before Game.Run
        // lets it run.
        void PostFromSdkThread(System.Action action)
        {
            Thread sdk = new Thread(() => welvabex.LyThread.post(action));
            sdk.Start();
            sdk.Join();
        }

        PostFromSdkThread(() => throw new System.InvalidOperationException("callback failed"));
        PostFromSdkThread(() => ran++);
        Game.Run(0.1f);
        PostFromSdkThread(() => ran++);
        Game.Run(0.1f);

        // Both counting callbacks ran, including the one queued right after the throwing one, and
        // exactly one error was logged.
        Assert.Equal(2, ran);
        Assert.Contains("callback failed", Assert.Single(Game.Errors));
    }

    [Fact]
    public void EscapeSavesAndQuits()
    {
        Game.Start();
        // game_Data.json is removed first, so the saved exit time checked below comes from the
        // Escape handling.
        File.Delete(Path.Combine(Game.Dir, "game_Data.json"));

        Host.PressKey(KeyCode.Escape);
        Game.Run(0.2f);

        Assert.True(Host.QuitRequested);
        Assert.Equal(Game.Data.LastExitTimeChou, Game.Saved().LastExitTimeChou);
    }
}
