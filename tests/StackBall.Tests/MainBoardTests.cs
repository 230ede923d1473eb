using Xunit;

/// <summary>Jobs of the idle board (StackBall_MainPanel and its slots).</summary>
public class MainBoardTests
{
    [Fact]
    public void BuyButtonPlacesTheCurrentBallInTheFirstFreeSlot()
    {
        StackBall_MainPanel main = Game.Start();
        ulong coins = ulong.Parse(Game.Data.coinsCount);

        main.btnBuyBall.onClick.Invoke();

        Assert.Equal(1, Game.Data.packList[1]);
        Assert.Equal(coins - 100, ulong.Parse(Game.Data.coinsCount));
        Assert.Equal("117", Game.Data.currentPriceList[0]);
        Assert.Equal("10", Game.Data.currentIncome);
        Assert.Equal(1, main.Knapsack.GetChild(1).GetComponent<StackBall_PackItemCol>().BallLv);
    }
}
