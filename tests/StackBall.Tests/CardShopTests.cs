/*
 * Drives the card shop through its buttons, the same way a player would: open the store, switch to
 * the card list, tap a row's buyBtn. It checks the effects on Game.Data, the saved game and the
 * saved card list. Ids reads the shown rows, and SavedIds reads the store data written by
 * StackBall_DataManager. A fresh game shows cards 1 to 7, and each purchase takes the bought card
 * out of the list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The card shop (StorePanel othersBtn → card list → StackBall_OtherItemsCol).</summary>
public class CardShopTests
{
    static StackBall_StorePanel OpenCards(StackBall_MainPanel main)
    {
        main.btnStore.onClick.Invoke();
        StackBall_StorePanel store = main.StorePanel.GetComponent<StackBall_StorePanel>();
        store.othersBtn.onClick.Invoke();
        // One tenth of a second lets the list fill before its rows are read.
        Game.Run(0.1f);
        return store;
    }

    static StackBall_OtherItemsCol Item(StackBall_StorePanel store, int i)
    {
        return store.otherListContent.GetChild(i).GetComponent<StackBall_OtherItemsCol>();
    }

    static int[] Ids(StackBall_StorePanel store)
    {
        // Only the first eight rows, and only active ones, so a card that is gone no longer
        // appears.
        return Enumerable.Range(0, 8).Select(i => Item(store, i)).Where(c => c.gameObject.activeSelf).Select(c => c.currentItemID).ToArray();
    }

    static int[] SavedIds()
    {
        return Singleton<StackBall_DataManager>.Instance.ReadStoreData().cardInfo.Select(c => c.ID).ToArray();
    }

    [Fact]
    public void CardsSetTheMultipliersUnlockASlotAndMoveEachChainOn()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_StorePanel store = OpenCards(main);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Ids(store));
        Assert.False(Item(store, 0).transform.Find("mask").gameObject.activeSelf);
        Assert.True(Item(store, 1).transform.Find("mask").gameObject.activeSelf);
        Game.Data.diamondCount = 100;

        // Rows are refilled in list order after each purchase, so an index names whichever card is
        // now there: row 0 is card 1 here and card 2 later.
        Item(store, 0).buyBtn.onClick.Invoke(); // Speed I (10)
        Game.Run(0.1f);
        Assert.Equal(1.5f, Game.Data.JiaSuBeiShu);
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, Ids(store));
        Assert.False(Item(store, 0).transform.Find("mask").gameObject.activeSelf);

        Item(store, 1).buyBtn.onClick.Invoke(); // Income I (10)
        Game.Run(0.1f);
        Assert.Equal(1.5f, Game.Data.IncomeBeiShu);
        Assert.Equal(new[] { 2, 4, 5, 6, 7 }, Ids(store));

        Item(store, 2).buyBtn.onClick.Invoke(); // Slot 10 (30)
        Game.Run(0.1f);
        // Slot 10 is index 9; it turns from -1 to 0, and its knapsack child is shown.
        Assert.Equal(0, Game.Data.packList[9]);
        Assert.True(main.Knapsack.GetChild(9).gameObject.activeSelf);
        Assert.Contains("解锁新位置", Game.Tips()[0]);
        Assert.Equal(new[] { 2, 4, 6, 7 }, Ids(store));

        Item(store, 0).buyBtn.onClick.Invoke(); // Speed II (20), the last of its chain
        Game.Run(0.1f);
        Assert.Equal(2f, Game.Data.JiaSuBeiShu);
        Assert.Equal(new[] { 4, 6, 7 }, Ids(store));

        // 100 − 10 − 10 − 30 − 20 = 30 diamonds left, live and saved.
        Assert.Equal(30, Game.Data.diamondCount);
        Assert.Equal(new[] { 4, 6, 7 }, SavedIds());
        StackBall_GameData saved = Game.Saved();
        Assert.Equal(30, saved.diamondCount);
        Assert.Equal(2f, saved.JiaSuBeiShu);
        Assert.Equal(1.5f, saved.IncomeBeiShu);
        Assert.Equal(0, saved.packList[9]);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NotEnoughDiamondsOnlyTips()
    {
        StackBall_MainPanel main = Game.Start();
        StackBall_StorePanel store = OpenCards(main);
        // One diamond short of the 10 the first card costs: nothing changes but the tip.
        Game.Data.diamondCount = 9;

        Item(store, 0).buyBtn.onClick.Invoke();
        Game.Run(0.1f);

        Assert.Equal(9, Game.Data.diamondCount);
        Assert.Equal(1f, Game.Data.JiaSuBeiShu);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, SavedIds());
        Assert.Contains("钻石不足", Game.Tips()[0]);
        Assert.Empty(Game.Errors);
    }
}
