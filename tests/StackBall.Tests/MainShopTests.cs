/*
 * Drives the ball shop through its buttons on a freshly started game. It checks what each purchase
 * does to the coins, diamonds, prices, board and labels. OpenShop sets the highest level reached
 * before pressing the store button, which decides each item's buy face. Face reads which of the
 * buy button's four children is active. Scroll moves the list content frame by frame so that the
 * recycling list reassigns its eight items to later levels and back. MainBoardTests.NoErrors is
 * called when xUnit disposes the class after each test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The ball shop (StorePanel, its InfinityGridLayoutGroupRank list of StackBall_BallItemsCol).</summary>
public class MainShopTests : IDisposable
{
    public void Dispose() { MainBoardTests.NoErrors(); }

    /// <summary>Opens the shop with this highest level reached; item i of the list shows ball level i+1.</summary>
    static StackBall_BallItemsCol[] OpenShop(StackBall_MainPanel main, int highest)
    {
        // Set before the button press so the panel's items are set up for this level.
        Game.Data.currentPlayerLV = highest;
        main.btnStore.onClick.Invoke();
        Game.Run(0.1f);
        StackBall_StorePanel store = main.StorePanel.GetComponent<StackBall_StorePanel>();
        Assert.True(store.gameObject.activeSelf);
        StackBall_BallItemsCol[] items = store.ballListContent.GetComponentsInChildren<StackBall_BallItemsCol>();
        // The list always starts with its eight items showing levels 1 to 8 in order.
        Assert.Equal(Enumerable.Range(1, 8), items.Select(i => i.currentItemID));
        return items;
    }

    /// <summary>Which of the buy button's faces shows: 0 coins, 1 diamonds, 2 ad, 3 locked.</summary>
    static int Face(StackBall_BallItemsCol item)
    {
        Transform b = item.buyBallByCoin.transform;
        int[] shown = Enumerable.Range(0, 4).Where(i => b.GetChild(i).gameObject.activeSelf).ToArray();
        // Exactly one face may be active.
        Assert.Single(shown);
        return shown[0];
    }

    /// <summary>
    /// The coin count is kept as a decimal string and parsed for arithmetic.
    /// </summary>
    static ulong Coins { get { return ulong.Parse(Game.Data.coinsCount); } }

    [Fact]
    public void TheShopSellsReachedLevelsForCoins()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_BallItemsCol[] items = OpenShop(main, 3);
        // With level 3 reached, levels 1 to 3 sell for coins and levels 4 to 8 are locked.
        Assert.Equal(new[] { 0, 0, 0, 3, 3, 3, 3, 3 }, items.Select(Face));
        Assert.Equal("X1.50K", items[1].priceTxt.text);
        Assert.Equal("Ball 2", items[1].ballName.text);
        Assert.Equal("LV.2", items[1].lvTxt.text);
        Assert.Equal("15", items[1].gainTxt.text);
        Assert.Equal("？？？", items[3].ballName.text);
        Assert.False(items[3].buyBallByCoin.interactable);
        ulong coins = Coins;

        items[1].buyBallByCoin.onClick.Invoke();

        // The bought level-2 ball goes into board slot 1, the first empty one after the starting
        // ball in slot 0.
        Assert.Equal(new[] { 1, 2, 0, 0 }, Game.Data.packList.Take(4).ToArray());
        Assert.Equal(2, MainBoardTests.Slot(main, 1).BallLv);
        Assert.Equal(coins - 1500, Coins);
        // The price rises by the factor 1.175 and is truncated: 1500 × 1.175 = 1762.5, stored as
        // "1762".
        Assert.Equal("1762", Game.Data.currentPriceList[1]);
        Assert.Equal("X1.76K", items[1].priceTxt.text);
        Assert.Equal("20", Game.Data.currentIncome);
    }

    /// <summary>A finger moves the list's content by dy a frame (the engine raises onValueChanged) until done.</summary>
    static void Scroll(Transform content, float dy, Func<bool> done)
    {
        RectTransform rect = (RectTransform)content;
        // Gives up after 100 frames, and the assertion after the loop then fails.
        for (int i = 0; i < 100 && !done(); i++)
        {
            rect.anchoredPosition += new Vector2(0, dy);
            Game.Run(1f / 30f);
        }
        Assert.True(done());
    }

    [Fact]
    public void TheShopListScrollsToLaterLevelsWhichSellAsTheFirstOnes()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_BallItemsCol[] items = OpenShop(main, 16);
        Transform content = main.StorePanel.GetComponent<StackBall_StorePanel>().ballListContent;
        Game.Data.coinsCount = "1000000000";

        // Each step of 20 per frame moves the content up until some item has been reassigned to
        // level 12.
        Scroll(content, 20, () => items.Any(i => i.currentItemID == 12));
        StackBall_BallItemsCol item = items.Single(i => i.currentItemID == 12);
        // The recycled item moves to the end of the content's children.
        Assert.Equal(content.childCount - 1, item.transform.GetSiblingIndex());
        Assert.Equal(new[] { 5, 6, 7, 8, 9, 10, 11, 12 }, items.Select(i => i.currentItemID).OrderBy(id => id));
        Assert.Equal("LV.12", item.lvTxt.text);
        Assert.Equal("X" + NumberCol.Instance.NumberFormat(ulong.Parse(Game.Data.currentPriceList[11])), item.priceTxt.text);
        Assert.Equal(0, Face(item));
        ulong coins = Coins, price = ulong.Parse(Game.Data.currentPriceList[11]);

        item.buyBallByCoin.onClick.Invoke();

        Assert.Equal(12, Game.Data.packList[1]);
        Assert.Equal(coins - price, Coins);
        // The test computes the new price as price × 1.175 cast to ulong.
        Assert.Equal("" + (ulong)(price * 1.175f), Game.Data.currentPriceList[11]);
        Assert.Equal("X" + NumberCol.Instance.NumberFormat((ulong)(price * 1.175f)), item.priceTxt.text);

        // Scrolling back down to y ≤ 0 returns the list to levels 1 to 8, with level 1 as the
        // first child again.
        Scroll(content, -20, () => ((RectTransform)content).anchoredPosition.y <= 0);
        Assert.Equal(Enumerable.Range(1, 8), items.Select(i => i.currentItemID).OrderBy(id => id));
        Assert.Equal(1, content.GetChild(0).GetComponent<StackBall_BallItemsCol>().currentItemID);
    }

    [Fact]
    public void TheShopWithoutCoinsOpensTheUpgradeBuyAndWithoutSlotShowsTheTip()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_BallItemsCol[] items = OpenShop(main, 3);
        // One coin short of the 4800 price of level 3.
        Game.Data.coinsCount = "4799";

        items[2].buyBallByCoin.onClick.Invoke();
        Assert.True(main.UpBallPanel.activeSelf);
        // Nothing is bought and the price stays unchanged; the upgrade-buy panel opens instead.
        Assert.Equal(0, Game.Data.packList[1]);
        Assert.Equal("4800", Game.Data.currentPriceList[2]);

        main.UpBallPanel.SetActive(false);
        // With the board filled this way, buying even the cheapest level finds no free slot. Only
        // the tip is shown, and the upgrade panel stays closed.
        MainBoardTests.Board(main, 1, 1, 1, 1);
        items[0].buyBallByCoin.onClick.Invoke();
        Assert.Equal(new[] { "没有多余空位！" }, Game.Tips());
        Assert.False(main.UpBallPanel.activeSelf);
    }

    [Fact]
    public void TheShopSellsTheLevelsTwoAndThreeBelowTheHighestForDiamonds()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.diamondCount = 10;
        StackBall_BallItemsCol[] items = OpenShop(main, 6);
        // level 1 by ad, 3 and 4 by diamonds, 2, 5, 6 by coins, 7 and 8 not reached
        Assert.Equal(new[] { 2, 0, 1, 1, 0, 0, 3, 3 }, items.Select(Face));
        Assert.Equal("3", items[3].diaTxt.text);

        items[3].buyBallByCoin.onClick.Invoke();

        Assert.Equal(4, Game.Data.packList[1]);
        // Level 4 costs 3 diamonds, so 10 − 3 = 7. The save is checked as well as the in-memory
        // data.
        Assert.Equal(7, Game.Data.diamondCount);
        // 3 × 1.175 = 3.525 is rounded to 4 (Convert.ToInt16)
        Assert.Equal(4, Game.Data.currentDiaPrice[3]);
        Assert.Equal("4", items[3].diaTxt.text);
        Assert.Equal(7, Game.Saved().diamondCount);
        Assert.Equal(4, Game.Saved().packList[1]);
        Assert.Equal("" + (5 + 135), Game.Data.currentIncome);

        items[2].buyBallByCoin.onClick.Invoke();

        Assert.Equal(3, Game.Data.packList[2]);
        // Level 3 costs 2 diamonds, so 7 − 2 = 5.
        Assert.Equal(5, Game.Data.diamondCount);
        // 2 × 1.175 = 2.35 stays 2
        Assert.Equal(2, Game.Data.currentDiaPrice[2]);
    }

    [Fact]
    public void TheShopWithoutDiamondsOpensTheUpgradeBuy()
    {
        StackBall_MainPanel main = Game.Start();
        Game.Data.diamondCount = 2;
        StackBall_BallItemsCol[] items = OpenShop(main, 6);

        items[3].buyBallByCoin.onClick.Invoke();

        Assert.True(main.UpBallPanel.activeSelf);
        Assert.Empty(Game.Tips());
        // With 2 diamonds against a price of 3, no tip is shown and nothing changes but the
        // upgrade-buy panel opening.
        Assert.Equal(2, Game.Data.diamondCount);
        Assert.Equal(0, Game.Data.packList[1]);
        Assert.Equal(3, Game.Data.currentDiaPrice[3]);
    }

    [Fact]
    public void TheShopGivesABallForAnAd()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_BallItemsCol[] items = OpenShop(main, 6);
        ulong coins = Coins;

        items[0].buyBallByCoin.onClick.Invoke();
        // The ball is not placed on the click itself, only after the game runs for a moment.
        Assert.Equal(0, Game.Data.packList[1]);
        Game.Run(0.1f);

        Assert.Equal(new[] { 1, 1, 0, 0 }, Game.Data.packList.Take(4).ToArray());
        Assert.Equal(0, Game.Data.diamondCount);
        Assert.Equal("100", Game.Data.currentPriceList[0]);
        Assert.Equal(0, Game.Data.currentDiaPrice[0]);
        // An ad purchase leaves coins, diamonds and both prices of level 1 unchanged, and the face
        // stays on ad.
        Assert.Equal(coins, Coins);
        Assert.Equal(2, Face(items[0]));
    }
}
