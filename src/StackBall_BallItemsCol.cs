/*
 * Draws one shop row for a single ball level and handles its buy button. InitItem reads the player
 * level, the ball config and the price lists from the shared game data. It then makes exactly one
 * of the button's four children visible: child 0 is the coin price, child 1 the diamond price,
 * child 2 the ad offer and child 3 the locked state. BuyBallByCoinClick recomputes the same level
 * rules to send the purchase to the main panel, so the rules in both methods must stay identical.
 * Awake caches the data, so InitItem must not run before it.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class StackBall_BallItemsCol : MonoBehaviour
{

    public Image ballImg;
    public Text ballName;
    public Text lvTxt;
    public Text priceTxt;
    public Text gainTxt;
    public Text diaTxt;
    public Button buyBallByCoin;

    /// <summary>
    /// Ball level this row shows. It indexes the sprite list directly, while the price arrays are
    /// read at currentItemID - 1, so level 1 uses price slot 0.
    /// </summary>
    public int currentItemID = 1;

    /// <summary>
    /// Last price shown, either coins or diamonds depending on the branch InitItem took.
    /// </summary>
    ulong price;
    StackBall_GameData data;

    /// <summary>
    /// Set by InitItem when the row is offering an ad, and read on click to choose between the ad
    /// and a coin purchase.
    /// </summary>
    bool isAds;
    private void Awake()
    {
        buyBallByCoin.onClick.AddListener(BuyBallByCoinClick);
        data = StackBall_DataManager.Instance.data;
    }

    public void InitItem()
    {
        // Levels above the player's level fall to the else branch and are drawn as an unknown
        // ball.
        if (currentItemID <= data.currentPlayerLV)
        {
            buyBallByCoin.interactable = true;

            ballImg.sprite = StackBall_ResManager.Instance.LoadBallSprits()[currentItemID];
            ballImg.color = new Color(1, 1, 1);
            ballImg.transform.GetChild(0).gameObject.SetActive(false);

            ballName.text = StackBall_BinDataReader.Instance.GetBallConfigData(currentItemID).BallName;
            lvTxt.text = "LV." + currentItemID;
            gainTxt.text = NumberCol.Instance.NumberFormat(StackBall_BinDataReader.Instance.GetBallConfigData(currentItemID).Coins);

            // A ball can be reached by level but still be below its store unlock threshold; then
            // its name and image show, but the button is locked.
            if (data.currentPlayerLV >= StackBall_BinDataReader.Instance.GetBallConfigData(currentItemID).StoreUnlockID)
            {
                // The three special branches cannot overlap for a positive level. At player level
                // 10, item 8 (10-2) and item 7 (10-3) cost diamonds, item (int)(10-2-3)=5 offers
                // an ad, and every other item costs coins. At level 4, only item 2 costs diamonds,
                // because the other two rules need a level above 4.
                if (currentItemID == data.currentPlayerLV - 2 && data.currentPlayerLV > 3)
                {
                    isAds = false;
                    buyBallByCoin.transform.GetChild(1).gameObject.SetActive(true);
                    buyBallByCoin.transform.GetChild(0).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(3).gameObject.SetActive(false);
                    //进行钻石购买
                    price = (ulong)data.currentDiaPrice[currentItemID - 1];
                    diaTxt.text = price.ToString();
                }
                else if (currentItemID == data.currentPlayerLV - 3 && data.currentPlayerLV > 4)
                {
                    isAds = false;
                    buyBallByCoin.transform.GetChild(1).gameObject.SetActive(true);
                    buyBallByCoin.transform.GetChild(0).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(3).gameObject.SetActive(false);
                    //进行钻石购买
                    price = (ulong)data.currentDiaPrice[currentItemID - 1];
                    diaTxt.text = price.ToString();
                }
                else if (currentItemID == (int)(data.currentPlayerLV - data.currentPlayerLV * 0.2f - 3f) && data.currentPlayerLV > 4)
                {
                    // Ad readiness is only checked here, at draw time. If no ad is loaded, the row
                    // falls back to the normal coin price.
                    if (welvabex.LyAds.isAdReady(Const.Instance.AdList[12]))
                    {
                        isAds = true;
                        buyBallByCoin.transform.GetChild(2).gameObject.SetActive(true);
                        buyBallByCoin.transform.GetChild(0).gameObject.SetActive(false);
                        buyBallByCoin.transform.GetChild(1).gameObject.SetActive(false);
                        buyBallByCoin.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        isAds = false;
                        buyBallByCoin.transform.GetChild(0).gameObject.SetActive(true);
                        buyBallByCoin.transform.GetChild(1).gameObject.SetActive(false);
                        buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
                        buyBallByCoin.transform.GetChild(3).gameObject.SetActive(false);
                        // ulong.Parse throws if the stored price string is not a plain
                        // non-negative integer.
                        price = ulong.Parse(data.currentPriceList[currentItemID - 1]);
                        priceTxt.text = "X" + NumberCol.Instance.NumberFormat(price);
                    }
                }
                else
                {
                    isAds = false;
                    buyBallByCoin.transform.GetChild(0).gameObject.SetActive(true);
                    buyBallByCoin.transform.GetChild(1).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
                    buyBallByCoin.transform.GetChild(3).gameObject.SetActive(false);
                    price = ulong.Parse(data.currentPriceList[currentItemID - 1]);
                    priceTxt.text = "X" + NumberCol.Instance.NumberFormat(price);
                }
            }
            else
            {
                // Below the store unlock threshold, the locked child shows and the button stops
                // taking clicks.
                buyBallByCoin.transform.GetChild(3).gameObject.SetActive(true);
                buyBallByCoin.transform.GetChild(1).gameObject.SetActive(false);
                buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
                buyBallByCoin.transform.GetChild(0).gameObject.SetActive(false);
                buyBallByCoin.interactable = false;
            }

        }
        else//表示未查看情况
        {
            buyBallByCoin.transform.GetChild(3).gameObject.SetActive(true);
            buyBallByCoin.transform.GetChild(1).gameObject.SetActive(false);
            buyBallByCoin.transform.GetChild(2).gameObject.SetActive(false);
            buyBallByCoin.transform.GetChild(0).gameObject.SetActive(false);
            buyBallByCoin.interactable = false;

            ballImg.sprite = StackBall_ResManager.Instance.LoadBallSprits()[currentItemID];
            // A black tint turns the sprite into a silhouette, and image child 0 is an overlay
            // shown only for unknown balls.
            ballImg.color = new Color(0, 0, 0);
            ballImg.transform.GetChild(0).gameObject.SetActive(true);
            ballName.text = "？？？";
            lvTxt.text = "LV." + currentItemID;
            gainTxt.text = "???";

        }

    }

    void BuyBallByCoinClick()
    {
        //进行购买操作,更细数据
        AudioManager.Instance.PlaySound(21);
        // These conditions repeat InitItem's rules against the player level at click time; only
        // the ad choice comes from the stored isAds.
        if (currentItemID == data.currentPlayerLV - 2 && data.currentPlayerLV > 3)
        {
            // The second argument is 20 for item L-2 and 10 for item L-3.
            StackBall_MainPanel.Instance.BuyBallByDiamond(currentItemID, 20);
            //进行钻石购买
            price = (ulong)data.currentDiaPrice[currentItemID - 1];
            diaTxt.text = price.ToString();
        }
        else if (currentItemID == data.currentPlayerLV - 3 && data.currentPlayerLV > 4)
        {
            StackBall_MainPanel.Instance.BuyBallByDiamond(currentItemID, 10);
            //进行钻石购买
            price = (ulong)data.currentDiaPrice[currentItemID - 1];
            diaTxt.text = price.ToString();
        }
        else if (currentItemID == (int)(data.currentPlayerLV - data.currentPlayerLV * 0.2f - 3f) && data.currentPlayerLV > 4)
        {
            // isAds is true only when InitItem found an ad ready for this row.
            if (isAds)
            {
                //看广告
                welvabex.OpenAdResultCallback adResultCallback = delegate (bool isSuccess)
                {
                    if (!isSuccess)
                    {
                        welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
                    }
                };
                welvabex.OnAdCloseCallback adCloseCallback = delegate (bool isRewarded)
                {
                    // The reward goes through the same diamond-purchase call, with a third
                    // argument of true, and InitItem then redraws the row.
                    if (isRewarded)
                    {
                        StackBall_MainPanel.Instance.BuyBallByDiamond(currentItemID, 20, true);
                        InitItem();
                    }
                };
                welvabex.LyAds.openAd(Const.Instance.AdList[12], adResultCallback, adCloseCallback);
            }
            else
            {
                // The price is read again after the purchase call, so the label shows whatever the
                // list holds at that point.
                StackBall_MainPanel.Instance.BtnBuyBall(currentItemID);
                price = ulong.Parse(data.currentPriceList[currentItemID - 1]);
                priceTxt.text = "X" + NumberCol.Instance.NumberFormat(price);
            }
        }
        else
        {
            StackBall_MainPanel.Instance.BtnBuyBall(currentItemID);
            price = ulong.Parse(data.currentPriceList[currentItemID - 1]);
            priceTxt.text = "X" + NumberCol.Instance.NumberFormat(price);
        }

    }


}
