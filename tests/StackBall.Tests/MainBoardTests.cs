/*
 * Exercises the idle merge board on the main scene. Game.Start opens it, Board writes levels into
 * packList and refreshes the slots, and Drag or TouchDrag move a slot's ball as the scene's drag
 * events would. Buying, merging, moving, selling, eggs, skins and rewards are then checked through
 * Game.Data, Game.Saved() and Game.Tips(). In packList, as the asserts show, 0 is an empty slot,
 * -1 a locked one, 31 an egg and 32 a colour egg. Game.Run drives the income tick, the egg drops
 * and the reward delays. Dispose checks after every fact that nothing logged an error.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs of the idle board (StackBall_MainPanel and its slots). Each test ends with no error logged.</summary>
public class MainBoardTests : IDisposable
{
    /// <summary>
    /// The exact tip texts the game shows. Game.Tips() is compared against them in order, so they
    /// must match character for character.
    /// </summary>
    static readonly string NoSlot = "没有多余空位！", NoDiamonds = "钻石不足！", Unlocked = "解锁新位置", Sold = "出售成功！";

    /// <summary>Saved state a test starts from: packList entries from slot 0 on, applied to the board; one income tick.</summary>
    internal static void Board(StackBall_MainPanel main, params int[] pack)
    {
        // Only the first pack.Length entries are overwritten, so later slots, including -1 locks,
        // keep their state. UptateInfo redraws the slots, and the 1 s run lets one income tick
        // recompute currentIncome from the new board.
        for (int i = 0; i < pack.Length; i++) Game.Data.packList[i] = pack[i];
        main.UptateInfo();
        Game.Run(1f);
    }

    internal static StackBall_PackItemCol Slot(StackBall_MainPanel main, int i)
    {
        // Knapsack children are the slots in packList order, so child i shows packList[i].
        return main.Knapsack.GetChild(i).GetComponent<StackBall_PackItemCol>();
    }

    /// <summary>The scene's EventTrigger: DragStart, Drag, the ball image moved onto target, DragEnd.</summary>
    internal static void Drag(StackBall_MainPanel main, int from, Transform target)
    {
        StackBall_PackItemCol slot = Slot(main, from);
        // Scene.Get reads the slot's imgBall member, the image that is moved while dragging.
        Transform ball = (Transform)Scene.Get(slot, "imgBall");
        slot.DragStart();
        Assert.True(main.maskImg.activeSelf);
        slot.Drag();
        // The drop target is decided from where the image was left, not from the pointer. DragEnd
        // puts the image back under its own slot whatever happened, as the last assert checks.
        ball.position = target.position;
        slot.DragEnd();
        Assert.False(main.maskImg.activeSelf);
        Assert.Same(slot.transform, ball.parent);
    }

    static void Drag(StackBall_MainPanel main, int from, int to) { Drag(main, from, main.Knapsack.GetChild(to)); }

    /// <summary>A finger on slot `from`'s ball, moved over frames onto slot `to` and lifted (the scene's
    /// SlotDragEvents call DragStart, Drag, DragEnd): the ball follows the finger.</summary>
    static void TouchDrag(StackBall_MainPanel main, int from, int to)
    {
        Transform ball = (Transform)Scene.Get(Slot(main, from), "imgBall");
        // The finger grabs the ball 5,5 off its centre, and the path runs to the same offset on
        // the target slot.
        Vector3 grab = new Vector3(5, 5, 0), start = ball.position + grab, end = main.Knapsack.GetChild(to).position + grab;
        Finger(start, TouchPhase.Began);
        Assert.True(main.maskImg.activeSelf);
        for (int i = 1; i <= 4; i++)
        {
            // Four steps of Lerp: i = 2, for example, puts the finger halfway, and the ball must
            // always sit exactly the grab offset behind it, so the ball follows the finger without
            // snapping to it.
            Vector3 p = Vector3.Lerp(start, end, i / 4f);
            Finger(p, TouchPhase.Moved);
            Assert.True(p - grab == ball.position, "the ball is at " + ball.position + ", the finger at " + p);
        }
        Finger(end, TouchPhase.Ended);
        Assert.False(main.maskImg.activeSelf);
        Assert.Same(Slot(main, from).transform, ball.parent);
    }

    static void Finger(Vector3 p, TouchPhase phase)
    {
        // Both the mouse position and a single touch are set, so either input path sees the
        // finger; one frame then runs so the drag events handle this phase.
        Host.SetMousePosition(p);
        Host.SetTouches(new Touch { position = new Vector2(p.x, p.y), phase = phase });
        Host.Frame();
    }

    /// <summary>No exception or error was logged by the game (with the messages when some were).</summary>
    internal static void NoErrors() { Assert.True(Game.Errors.Count == 0, string.Join("\n", Game.Errors)); }

    /// <summary>
    /// xUnit creates a new instance for each fact and disposes it afterward, so every fact is
    /// checked for logged errors without calling NoErrors itself.
    /// </summary>
    public void Dispose() { NoErrors(); }

    /// <summary>
    /// coinsCount is kept as a decimal string; parsing it to ulong lets the asserts do arithmetic
    /// on it.
    /// </summary>
    static ulong Coins { get { return ulong.Parse(Game.Data.coinsCount); } }

    /// <summary>
    /// The per-second income of one ball of the given level, from the ball config; currentIncome is
    /// expected to be the sum of these over the board.
    /// </summary>
    static ulong BallCoins(int lv) { return Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(lv).Coins; }

    // ---------- Buy the current ball with coins ----------

    [Fact]
    public void BuyButtonPlacesTheCurrentBallInTheFirstFreeSlot()
    {
        // A fresh board holds a level-1 ball in slot 0, so the purchase lands in slot 1. The price
        // goes from 100 to 117, and income from 5 to 10 with two level-1 balls.
        StackBall_MainPanel main = Game.Start();
        ulong coins = ulong.Parse(Game.Data.coinsCount);

        main.btnBuyBall.onClick.Invoke();

        Assert.Equal(1, Game.Data.packList[1]);
        Assert.Equal(coins - 100, ulong.Parse(Game.Data.coinsCount));
        Assert.Equal("117", Game.Data.currentPriceList[0]);
        Assert.Equal("10", Game.Data.currentIncome);
        Assert.Equal(1, main.Knapsack.GetChild(1).GetComponent<StackBall_PackItemCol>().BallLv);
    }

    [Fact]
    public void BuyButtonWithTheBoardFullShowsTheNoSlotTip()
    {
        StackBall_MainPanel main = Game.Start();
        main.btnBuyBall.onClick.Invoke();
        main.btnBuyBall.onClick.Invoke();
        main.btnBuyBall.onClick.Invoke();
        // Three purchases fill slots 1 to 3 and raise the price to 160. Slot 4 is locked at -1, so
        // the fourth purchase only shows NoSlot, spends nothing and does not open the upgrade
        // panel.
        Assert.Equal("160", Game.Data.currentPriceList[0]);
        ulong coins = Coins;

        main.btnBuyBall.onClick.Invoke();

        Assert.Equal(new[] { NoSlot }, Game.Tips());
        Assert.Equal(new[] { 1, 1, 1, 1, -1 }, Game.Data.packList.Take(5).ToArray());
        Assert.Equal(coins, Coins);
        Assert.False(main.UpBallPanel.activeSelf);
    }

    [Fact]
    public void BuyButtonWithoutEnoughCoinsOpensTheUpgradeBuy()
    {
        StackBall_MainPanel main = Game.Start();
        // 99 coins are one short of the 100 price. The upgrade panel opens instead, with no tip,
        // and nothing is bought or repriced.
        Game.Data.coinsCount = "99";

        main.btnBuyBall.onClick.Invoke();

        Assert.True(main.UpBallPanel.activeSelf);
        Assert.Equal(0, Game.Data.packList[1]);
        Assert.Equal("99", Game.Data.coinsCount);
        Assert.Equal("100", Game.Data.currentPriceList[0]);
        Assert.Empty(Game.Tips());
    }

    // ---------- Upgrade buy (UpBallPanel) ----------

    static StackBall_UpBallPanel OpenUpBall(StackBall_MainPanel main)
    {
        // With no coins, any buy falls through to the upgrade panel, which offers ball 1 raised to
        // ball 3.
        Game.Data.coinsCount = "0";
        main.btnBuyBall.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_UpBallPanel up = main.UpBallPanel.GetComponent<StackBall_UpBallPanel>();
        Assert.True(up.gameObject.activeSelf);
        Assert.Equal("ball_1", up.imgCurrentBall.overrideSprite.name);
        Assert.Equal("ball_3", up.imgUpEndBall.overrideSprite.name);
        Assert.True(up.btnVideoUp.gameObject.activeSelf);
        return up;
    }

    [Fact]
    public void UpgradeBuyByDiamondsPlacesABallTwoLevelsUpWithoutItsIncome()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_UpBallPanel up = OpenUpBall(main);
        // The diamond upgrade costs 5, so 7 leaves 2, and the level-3 ball is saved in the first
        // free slot.
        Game.Data.diamondCount = 7;

        up.btnDiamondUp.onClick.Invoke();

        Assert.False(up.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.diamondCount);
        Assert.Equal(3, Game.Data.packList[1]);
        Assert.Equal(3, Slot(main, 1).BallLv);
        Assert.Equal(3, Game.Saved().packList[1]);
        Assert.Equal(2, Game.Saved().diamondCount);
        // the ball's income is not added here; the next income tick recomputes it
        Assert.Equal("5", Game.Data.currentIncome);
        Game.Run(1f);
        Assert.Equal("" + (BallCoins(1) + BallCoins(3)), Game.Data.currentIncome);
    }

    [Fact]
    public void UpgradeBuyWithFewerThanFiveDiamondsShowsTheTip()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_UpBallPanel up = OpenUpBall(main);
        // Four diamonds are one short of the 5 needed. The tip shows and the panel stays open with
        // nothing spent or placed.
        Game.Data.diamondCount = 4;

        up.btnDiamondUp.onClick.Invoke();

        Assert.Equal(new[] { NoDiamonds }, Game.Tips());
        Assert.True(up.gameObject.activeSelf);
        Assert.Equal(4, Game.Data.diamondCount);
        Assert.Equal(0, Game.Data.packList[1]);
    }

    [Fact]
    public void UpgradeBuyWithTheBoardFullShowsTheNoSlotTip()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_UpBallPanel up = OpenUpBall(main);
        // Board fills slots 0 to 3 after the panel is open. Both the diamond path and the ad path
        // then refuse with NoSlot, spend nothing and leave the panel open until it is closed.
        Board(main, 1, 1, 1, 1);
        Game.Data.diamondCount = 10;

        up.btnDiamondUp.onClick.Invoke();
        Assert.Equal(new[] { NoSlot }, Game.Tips());
        up.btnVideoUp.onClick.Invoke();
        Game.Run(0.1f);

        Assert.Equal(new[] { NoSlot, NoSlot }, Game.Tips());
        Assert.Equal(10, Game.Data.diamondCount);
        Assert.Equal(new[] { 1, 1, 1, 1 }, Game.Data.packList.Take(4).ToArray());
        Assert.True(up.gameObject.activeSelf);
        up.closeBtn.onClick.Invoke();
        Assert.False(up.gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeBuyByAdPlacesTheBallFree()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_UpBallPanel up = OpenUpBall(main);

        // The ad path places the same level-3 ball without charging any diamonds.
        up.btnVideoUp.onClick.Invoke();
        Game.Run(0.1f);

        Assert.False(up.gameObject.activeSelf);
        Assert.Equal(0, Game.Data.diamondCount);
        Assert.Equal(3, Game.Data.packList[1]);
        Assert.Equal(3, Game.Saved().packList[1]);
    }

    // ---------- Merge ----------

    [Theory]
    [InlineData(2)]
    [InlineData(6)]
    public void ANewHighestLevelOpensTheSkinPanelAndUnlocksSlotsForLevelsTwoToSix(int lv)
    {
        StackBall_MainPanel main = Game.Start();
        // Setting currentPlayerLV to lv makes the merged ball a new highest level. For lv = 2 the
        // merge gives 3: buy level max(2 - 4, 1) = 1, slot 5 unlocks and experience is 3 × 5 - 10
        // = 5. For lv = 6 it gives 7: buy level 2, slot 9 stays locked and experience is 25.
        Game.Data.currentPlayerLV = lv;
        Board(main, lv, lv);

        // The touch path is used here, so the merge also covers the scene's own drag events.
        TouchDrag(main, 0, 1);

        Assert.Equal(0, Game.Data.packList[0]);
        Assert.Equal(lv + 1, Game.Data.packList[1]);
        Assert.Equal(lv + 1, Game.Data.currentPlayerLV);
        Assert.Equal(Mathf.Max(lv - 4, 1), Game.Data.currentCanBuyBallLv);
        Assert.True(main.GetNewSkinPanel.activeSelf);
        Assert.Equal("" + BallCoins(lv + 1), Game.Data.currentIncome);
        bool unlocks = lv + 1 <= 6;
        Assert.Equal(unlocks ? 0 : -1, Game.Data.packList[lv + 3]);
        Assert.Equal(unlocks, main.Knapsack.GetChild(lv + 3).gameObject.activeSelf);
        // two tips for one unlock: the merge's own and UnlockPos's
        Assert.Equal(unlocks ? new[] { Unlocked, Unlocked } : new string[0], Game.Tips());

        Game.Run(0.4f);
        Assert.Equal(1, Game.Data.PlayerLV);
        Assert.Equal((lv + 1) * 5 - 10, Game.Data.expValue);
        // The skin panel is open, so the level reward does not show even after 0.4 s.
        Assert.False(main.GetUpgradePrizePanel.activeSelf);
    }

    [Fact]
    public void AMergeBelowTheHighestLevelThatLevelsThePlayerUpOpensTheReward()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.currentPlayerLV = 5;
        // Highest level 5 with a 1 + 1 merge below it, so no skin panel or unlock tip follows. The
        // level-2 result lands in the target slot 0 and the source slot empties.
        Board(main, 1, 0, 1);

        Drag(main, 2, 0);

        Assert.Equal(new[] { 2, 0, 0 }, Game.Data.packList.Take(3).ToArray());
        Assert.False(main.GetNewSkinPanel.activeSelf);
        Assert.Equal(5, Game.Data.currentPlayerLV);
        Assert.Empty(Game.Tips());
        Assert.False(main.GetUpgradePrizePanel.activeSelf);

        // The experience is applied after the delay: 0.4 s later the player reaches level 1,
        // isPlayerLvUp is set and the reward panel opens.
        Game.Run(0.4f);

        Assert.Equal(1, Game.Data.PlayerLV);
        Assert.True(main.isPlayerLvUp);
        Assert.True(main.GetUpgradePrizePanel.activeSelf);

        // the next merge gives 10 of the 20 experience level 2 needs
        Board(main, 1, 1, 0);
        Drag(main, 1, 0);
        // After this merge isPlayerLvUp is cleared again, since level 2 is not reached.
        Game.Run(0.4f);
        Assert.Equal(1, Game.Data.PlayerLV);
        Assert.Equal(10, Game.Data.expValue);
        Assert.False(main.isPlayerLvUp);
    }

    [Fact]
    public void LevelThirtyBallsDoNotMerge()
    {
        // A pair of level-30 balls is refused. Both slots keep 30, income is unchanged and the
        // dragged image snaps back to its slot's centre.
        const int lv = 30;
        StackBall_MainPanel main = Game.Start();
        Board(main, lv, lv);
        string income = Game.Data.currentIncome;

        Drag(main, 1, 0);

        Assert.Equal(new[] { lv, lv }, Game.Data.packList.Take(2).ToArray());
        Assert.Equal(lv, Slot(main, 0).BallLv);
        Assert.Equal(lv, Slot(main, 1).BallLv);
        Assert.Equal(income, Game.Data.currentIncome);
        Assert.Equal(Vector3.zero, ((Transform)Scene.Get(Slot(main, 1), "imgBall")).localPosition);
        Assert.False(main.GetNewSkinPanel.activeSelf);
    }

    // ---------- Move / swap ----------

    [Fact]
    public void DraggingOntoAnEmptySlotMovesTheBallAndOntoAnotherLevelSwaps()
    {
        StackBall_MainPanel main = Game.Start();

        // Dropped onto an empty slot, the ball moves there, turning [1,0,0,0] into [0,0,1,0].
        // Dropped onto a ball of another level, the two balls swap, and income is unchanged.
        Drag(main, 0, 2);
        Assert.Equal(new[] { 0, 0, 1, 0 }, Game.Data.packList.Take(4).ToArray());
        Assert.Equal(1, Slot(main, 2).BallLv);
        Assert.Equal(0, Slot(main, 0).BallLv);

        Board(main, 2, 0, 1, 0);
        string income = Game.Data.currentIncome;
        Drag(main, 0, 2);
        Assert.Equal(new[] { 1, 0, 2, 0 }, Game.Data.packList.Take(4).ToArray());
        Assert.Equal(2, Slot(main, 2).BallLv);
        Assert.Equal(1, Slot(main, 0).BallLv);
        Assert.Equal(income, Game.Data.currentIncome);

        // dropped nearest its own slot: nothing changes
        Drag(main, 2, main.Knapsack.GetChild(2));
        Assert.Equal(new[] { 1, 0, 2, 0 }, Game.Data.packList.Take(4).ToArray());
    }

    // ---------- Sell ----------

    [Fact]
    public void DraggingOntoTheRecycleButtonSellsTheBall()
    {
        StackBall_MainPanel main = Game.Start();
        ulong coins = Coins;

        // Selling pays the level's BasicCoins (50 for level 1), empties the slot, drops income to
        // 0 and shows the Sold tip.
        Drag(main, 0, main.btnRecycle.transform);

        Assert.Equal(coins + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(1).BasicCoins, Coins);
        Assert.Equal(coins + 50, Coins);
        Assert.Equal(0, Game.Data.packList[0]);
        Assert.Equal(0, Slot(main, 0).BallLv);
        Assert.Equal("0", Game.Data.currentIncome);
        Assert.Equal(new[] { Sold }, Game.Tips());
    }

    [Fact]
    public void AnEggIsNotSold()
    {
        StackBall_MainPanel main = Game.Start();
        // An egg (31) dropped on the recycle button stays where it was: no coins and no tip.
        Board(main, 31);
        ulong coins = Coins;

        Drag(main, 0, main.btnRecycle.transform);

        Assert.Equal(31, Game.Data.packList[0]);
        Assert.Equal(coins, Coins);
        Assert.Empty(Game.Tips());
    }

    // ---------- New skin, level reward ----------

    [Fact]
    public void ClaimingTheNewSkinSetsItAndOpensTheLevelReward()
    {
        StackBall_MainPanel main = Game.Start();
        // Buying, then merging slot 1 into slot 0, makes a level-2 ball, which is a new highest
        // level, so the skin panel offers skin 2 after 0.4 s.
        main.btnBuyBall.onClick.Invoke();
        Drag(main, 1, 0);
        Game.Run(0.4f);
        StackBall_GetNewSkinPanel skin = main.GetNewSkinPanel.GetComponent<StackBall_GetNewSkinPanel>();
        Assert.Equal("2", skin.txtSkinLv.text);
        Assert.Equal("Ball 2", skin.txtSkinName.text);
        Assert.Equal("ball_2", skin.imgBall.overrideSprite.name);

        skin.btnLingQu.onClick.Invoke();
        Game.Run(0.1f);

        // Claiming saves skinID 2 and leaves one skin_2 instance under BallSkinPos on layer 9. It
        // then opens the level-1 reward of 100 coins and 1 diamond.
        Assert.False(skin.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.skinID);
        Assert.Equal(2, Game.Saved().skinID);
        Assert.Equal(1, main.BallSkinPos.childCount);
        Assert.Equal("skin_2(Clone)", main.BallSkinPos.GetChild(0).name);
        Assert.Equal(9, main.BallSkinPos.GetChild(0).gameObject.layer);
        StackBall_GetUpgradePrizePanel prize = main.GetUpgradePrizePanel.GetComponent<StackBall_GetUpgradePrizePanel>();
        Assert.True(prize.gameObject.activeSelf);
        Assert.Equal("1", prize.playerLv.text);
        Assert.Equal("100", prize.coinCount.text);
        Assert.Equal("1", prize.diaCount.text);
    }

    /// <summary>The reward panel of player level 2, over an empty board (no income while it pays).</summary>
    static StackBall_GetUpgradePrizePanel OpenPrize(StackBall_MainPanel main)
    {
        // Emptying slot 0 leaves the board without income, so the coin asserts see only the
        // reward. At PlayerLV 2 the panel shows 200 coins and 2 diamonds.
        Board(main, 0);
        Game.Data.PlayerLV = 2;
        main.GetUpgradePrizePanel.SetActive(true);
        Game.Run(0.1f);
        StackBall_GetUpgradePrizePanel prize = main.GetUpgradePrizePanel.GetComponent<StackBall_GetUpgradePrizePanel>();
        Assert.Equal("2", prize.playerLv.text);
        Assert.Equal("200", prize.coinCount.text);
        Assert.Equal("2", prize.diaCount.text);
        Assert.True(prize.byVideoBtn.gameObject.activeSelf);
        return prize;
    }

    [Fact]
    public void TheLevelRewardPaysCoinsAfterHalfASecondAndDiamondsAfterPointSeven()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_GetUpgradePrizePanel prize = OpenPrize(main);
        ulong coins = Coins;

        // Claiming locks the video button at once. Coins arrive within 0.6 s, but diamonds only
        // after 0.8 s; both are then saved and the panel closes.
        prize.lingquBtn.onClick.Invoke();
        Assert.False(prize.byVideoBtn.interactable);
        Game.Run(0.6f);
        Assert.Equal(coins + 200, Coins);
        Assert.Equal(0, Game.Data.diamondCount);
        Game.Run(0.2f);

        Assert.Equal(2, Game.Data.diamondCount);
        Assert.Equal(2, Game.Saved().diamondCount);
        Assert.Equal("" + (coins + 200), Game.Saved().coinsCount);
        Assert.False(prize.gameObject.activeSelf);
    }

    [Fact]
    public void TheLevelRewardByAdPaysTheSameAmounts()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_GetUpgradePrizePanel prize = OpenPrize(main);
        ulong coins = Coins;

        // The ad path pays the same 200 coins and 2 diamonds within 1 s.
        prize.byVideoBtn.onClick.Invoke();
        Game.Run(1f);

        Assert.Equal(coins + 200, Coins);
        Assert.Equal(2, Game.Data.diamondCount);
        Assert.Equal(2, Game.Saved().diamondCount);
        Assert.False(prize.gameObject.activeSelf);
        Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
    }

    [Fact]
    public void ClosingTheLevelRewardPaysNothing()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_GetUpgradePrizePanel prize = OpenPrize(main);
        ulong coins = Coins;

        // Closing pays nothing, even after a full second.
        prize.closeBtn.onClick.Invoke();
        Game.Run(1f);

        Assert.False(prize.gameObject.activeSelf);
        Assert.Equal(coins, Coins);
        Assert.Equal(0, Game.Data.diamondCount);
    }

    // ---------- Change skin ----------

    [Fact]
    public void TheSkinPanelBrowsesReachedLevelsAndChoosesOne()
    {
        StackBall_MainPanel main = Game.Start();
        // Player level 3 bounds browsing to balls 1 to 3. Grids holds three cells: left neighbour,
        // centre and right neighbour. At ball 1 the left arrow and left cell hide, and child 2 of
        // a cell marks the skin in use.
        Game.Data.currentPlayerLV = 3;
        main.btnChangeSkin.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_ChangeSkinPanel panel = main.ChangeSkinPanel.GetComponent<StackBall_ChangeSkinPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Ball 1", panel.txtSkinName.text);
        Assert.False(panel.btnLeft.gameObject.activeSelf);
        Assert.False(panel.Grids.GetChild(0).gameObject.activeSelf);
        Assert.True(panel.Grids.GetChild(1).GetChild(2).gameObject.activeSelf);

        panel.btnRight.onClick.Invoke();
        Assert.Equal("Ball 2", panel.txtSkinName.text);
        Assert.Equal("Info 2", panel.txtSkinInfo.text);
        Assert.Equal("ball_1", panel.Grids.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
        Assert.True(panel.Grids.GetChild(0).GetChild(2).gameObject.activeSelf);
        Assert.Equal("ball_2", panel.Grids.GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
        Assert.False(panel.Grids.GetChild(1).GetChild(2).gameObject.activeSelf);
        Assert.Equal("ball_3", panel.Grids.GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Image>().overrideSprite.name);

        // At ball 3 the right arrow and right cell hide, and a further right press stays on ball
        // 3.
        panel.btnRight.onClick.Invoke();
        Assert.Equal("Ball 3", panel.txtSkinName.text);
        Assert.False(panel.btnRight.gameObject.activeSelf);
        Assert.False(panel.Grids.GetChild(2).gameObject.activeSelf);
        panel.btnRight.onClick.Invoke();
        Assert.Equal("Ball 3", panel.txtSkinName.text);

        // a swipe to the right (more than 50 px) goes one to the left
        Host.SetMousePosition(new Vector3(100, 0, 0));
        panel.PointDown();
        Host.SetMousePosition(new Vector3(200, 0, 0));
        panel.PointUp();
        Assert.Equal("Ball 2", panel.txtSkinName.text);
        // Browsing leaves skinID at 1. Only btnChoose applies the shown skin, saves it and
        // replaces the single skin under BallSkinPos.
        Assert.Equal(1, Game.Data.skinID);

        panel.btnChoose.onClick.Invoke();
        Game.Run(0.1f);

        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.skinID);
        Assert.Equal(2, Game.Saved().skinID);
        Assert.Equal("skin_2(Clone)", main.BallSkinPos.GetChild(0).name);
        Assert.Equal(1, main.BallSkinPos.childCount);

        // Reopening the panel starts at the skin in use; moving left and then closing changes
        // nothing.
        main.btnChangeSkin.onClick.Invoke();
        Assert.Equal("Ball 2", panel.txtSkinName.text);
        panel.btnLeft.onClick.Invoke();
        panel.btnClose.onClick.Invoke();
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.skinID);
    }

    // ---------- Eggs ----------

    [Fact]
    public void EggsDropEveryThirtySecondsAndTheColourEggAt122AboveLevelThree()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.currentPlayerLV = 3;
        // At currentPlayerLV 3, no egg has dropped by 31 s. After raising it to 6, the next 30 s
        // put an egg (31) in the first free slot, slot 1, with huangdang shown.
        Game.Run(31f);
        Assert.Equal(new[] { 1, 0, 0, 0 }, Game.Data.packList.Take(4).ToArray());

        Game.Data.currentPlayerLV = 6;
        Game.Run(30f);
        Assert.Equal(new[] { 1, 31, 0, 0 }, Game.Data.packList.Take(4).ToArray());
        Assert.Equal(31, Slot(main, 1).BallLv);
        Assert.True(main.Knapsack.GetChild(1).Find("huangdang").gameObject.activeSelf);

        Game.Run(62f);
        // eggs at 90 and 120 s; at 122 s no slot is left for the colour egg: it is not dropped
        Assert.Equal(new[] { 1, 31, 31, 31, -1 }, Game.Data.packList.Take(5).ToArray());
        Assert.DoesNotContain(32, Game.Data.packList);
        // Eggs earn no income, so the single level-1 ball still gives 5.
        Assert.Equal("5", Game.Data.currentIncome);
    }

    [Fact]
    public void TheColourEggDropsOnceAt122Seconds()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.currentPlayerLV = 4;
        // Slots 0 to 6 are opened so four eggs fit. After the Board second and 120 more, slots 1
        // to 4 hold eggs.
        Board(main, 1, 0, 0, 0, 0, 0, 0);
        Game.Run(120f);
        Assert.Equal(new[] { 1, 31, 31, 31, 31, 0, 0 }, Game.Data.packList.Take(7).ToArray());

        Game.Run(1f);
        // One more second drops the colour egg (32) in slot 5. 40 s later only a plain egg follows
        // in slot 6, so the colour egg is not repeated.
        Assert.Equal(new[] { 1, 31, 31, 31, 31, 32, 0 }, Game.Data.packList.Take(7).ToArray());
        Assert.Equal(32, Slot(main, 5).BallLv);
        Game.Run(40f);
        Assert.Equal(new[] { 1, 31, 31, 31, 31, 32, 31 }, Game.Data.packList.Take(7).ToArray());
        Assert.True(main.Knapsack.GetChild(5).Find("zidang").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(4, 1)]
    [InlineData(6, 2)]
    [InlineData(8, 3)]
    [InlineData(11, 5)]
    [InlineData(14, 6)]
    public void OpeningAnEggGivesABallBelowTheHighestLevel(int highest, int lv)
    {
        // DropEggs(31) puts an egg in slot 1, next to the starting ball. Clicking it opens it at
        // once into a level tied to the highest level reached: 4 gives 1, 6 gives 2, 8 gives 3, 11
        // gives 5 and 14 gives 6. Income then counts both balls.
        StackBall_MainPanel main = Game.Start();
        Game.Data.currentPlayerLV = highest;
        main.DropEggs(31);
        Assert.Equal(31, Game.Data.packList[1]);

        Slot(main, 1).EggsEventClick();

        Assert.Equal(lv, Game.Data.packList[1]);
        Assert.Equal(lv, Slot(main, 1).BallLv);
        Assert.Equal("" + (BallCoins(1) + BallCoins(lv)), Game.Data.currentIncome);
        Assert.False(main.ColorEggPanel.activeSelf);
    }

    static StackBall_ColorEggPanel OpenColourEgg(StackBall_MainPanel main)
    {
        // Highest level 6. After one income tick, clicking the colour egg opens its panel for slot
        // 1, offering level 2 directly or level 4 by ad.
        Game.Data.currentPlayerLV = 6;
        main.DropEggs(32);
        Game.Run(1f);
        Assert.Equal(32, Game.Data.packList[1]);
        Slot(main, 1).EggsEventClick();
        StackBall_ColorEggPanel panel = main.ColorEggPanel.GetComponent<StackBall_ColorEggPanel>();
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(1, panel.BallIndex);
        Assert.Equal("2", panel.txtCurrentLv.text);
        Assert.Equal("4", panel.txtNext2Lv.text);
        Assert.Equal("ball_4", panel.ball2.sprite.name);
        Assert.True(panel.lvUpBallbtn.gameObject.activeSelf);
        return panel;
    }

    [Fact]
    public void TheColourEggGivesItsBall()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_ColorEggPanel panel = OpenColourEgg(main);

        // Taking the offer writes level 2 into the slot and recounts income at once.
        panel.getBallBtn.onClick.Invoke();

        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(2, Game.Data.packList[1]);
        Assert.Equal("" + (BallCoins(1) + BallCoins(2)), Game.Data.currentIncome);
    }

    [Fact]
    public void TheColourEggByAdGivesABallTwoLevelsUp()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_ColorEggPanel panel = OpenColourEgg(main);

        // The ad path writes level 4, two above the rolled level.
        panel.lvUpBallbtn.onClick.Invoke();
        Game.Run(0.1f);

        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(4, Game.Data.packList[1]);
        Assert.Equal(4, Slot(main, 1).BallLv);
    }

    [Fact]
    public void ClosingTheColourEggKeepsTheEgg()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_ColorEggPanel panel = OpenColourEgg(main);

        panel.closeBtn.onClick.Invoke();

        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(32, Game.Data.packList[1]);
        // the slot holds the rolled level until the next refresh
        Assert.Equal(2, Slot(main, 1).BallLv);
        Game.Run(1f);
        Assert.Equal(32, Slot(main, 1).BallLv);
        // With the egg still in place, income comes only from the level-1 ball.
        Assert.Equal("5", Game.Data.currentIncome);
    }

    // ---------- Video diamonds ----------

    [Fact]
    public void TheVideoButtonGivesFiveDiamonds()
    {
        StackBall_MainPanel main = Game.Start();
        // At start the button is usable and shows its child 2. Diamonds arrive only after the ad
        // finishes, hence 0 before the 0.1 s run. The label catches up a second later, and the
        // button stays usable for the next ad.
        Assert.True(main.btnVideoAddDia.interactable);
        Assert.True(main.btnVideoAddDia.transform.GetChild(2).gameObject.activeSelf);

        main.btnVideoAddDia.onClick.Invoke();
        Assert.Equal(0, Game.Data.diamondCount);
        Game.Run(0.1f);

        Assert.Equal(5, Game.Data.diamondCount);
        Assert.Equal(5, Game.Saved().diamondCount);
        Assert.True(main.btnVideoAddDia.interactable);
        Game.Run(1f);
        Assert.Equal("5", main.txtDiamond.text);
    }
}
