/*
 * Drives one card row in the store. InitItem fills the row from the store config for
 * currentItemID. The buy button spends diamonds, applies the card's effect to the main panel and
 * updates the saved card list. That list lives in the data manager's storeData and is edited in
 * place, saved, and then the owning store panel rebuilds its rows from it. currentItemID must be
 * set before InitItem runs, and each purchase reads it again.
 */
using UnityEngine.UI;
using UnityEngine;

public class StackBall_OtherItemsCol : MonoBehaviour
{
    public int currentItemID;
    public Image cardImg;
    public Text cardName;
    public Text priceTxt;
    public Text escriptionTxt;
    public Button buyBtn;

    StackBall_StorePanel storePanel;
    private StackBall_StoreData storeData;
    private StackBall_GameData data;


    private void Awake()
    {
        // The store panel is found by climbing exactly six parents, so the row must sit at that
        // depth under the object carrying StackBall_StorePanel.
        storePanel =transform.parent.parent.parent.parent.parent.parent.GetComponent<StackBall_StorePanel>();
        buyBtn.onClick.AddListener(BuyBallClick);
        data = Singleton<StackBall_DataManager>.Instance.data;
    }

    public void InitItem()
    {
        // Card sprites are indexed from zero while item IDs start at one, so ID 3 shows sprite
        // index 2.
        cardImg.sprite = Singleton<StackBall_ResManager>.Instance.LoadCardsSprits()[currentItemID - 1];
        cardName.text = Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).CardName;
        escriptionTxt.text = Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).Effect;
        priceTxt.text = Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).Price.ToString();
    }

    /// <summary>
    /// 购买球球接口
    /// </summary>
    void BuyBallClick()
    {
        AudioManager.Instance.PlaySound(21);
        // storeData is fetched at click time rather than in Awake, so each purchase edits the list
        // the data manager holds at that moment.
        storeData = Singleton<StackBall_DataManager>.Instance.storeData;
        print(data.diamondCount);
        // An equal balance is enough: 10 diamonds buy a card priced 10 and leave 0. With too few
        // diamonds, control falls through to the tip block below.
        if (data.diamondCount >= Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).Price)
        {
            float cardsValue = (float)Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).Income;
            data.diamondCount -= Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).Price;

          

            // The config's CardType string must match a CardsType name exactly, since Enum.Parse
            // throws on any other text.
            switch ((CardsType)System.Enum.Parse(typeof(CardsType), Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).CardType))
            {
                case CardsType.Accelerate:
                    // Income is a bonus fraction added to one, so an Income of 0.5 passes a
                    // multiplier of 1.5.
                    MonoSingleton<StackBall_MainPanel>.Instance.JiaSuZengBei(1 + cardsValue);
                    break;
                case CardsType.AddMoney:
                    MonoSingleton<StackBall_MainPanel>.Instance.IncomeZengBei(1 + cardsValue);
                    break;
                case CardsType.AddPosition:
                    // For position cards Income is a count, and the cast truncates, so 2.9 unlocks
                    // 2.
                    MonoSingleton<StackBall_MainPanel>.Instance.UnlockPos((int)cardsValue);
                    break;
                default:
                    break;
            }

          
            #region 将购买后的状态存储到本地
            // A NextLvID of 0 marks the last level of a card line, and that card is simply
            // removed. Otherwise the next level takes over the bought card's slot.
            if (Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).NextLvID != 0)
            {
                for (int i = 0; i < storeData.cardInfo.Count; i++)
                {
                    if (storeData.cardInfo[i].ID == currentItemID)
                    {
                        //原来的置换为已购买状态
                        storeData.cardInfo[i].isCanBuy = false;

                        //将下一级的置换到之前购买的卡槽
                        for (int j = i; j < storeData.cardInfo.Count; j++)
                        {
                            if (storeData.cardInfo[j].ID == Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigData(currentItemID).NextLvID)
                            {
                                storeData.cardInfo[j].isCanBuy = true;

                                //调换位置
                                DataBase.StoreConfigDefine temp = storeData.cardInfo[i];
                                // After the swap, slot i holds the next-level entry and slot j
                                // holds the bought one, so RemoveAt(j) drops the bought card. The
                                // search starts at i, so the next level must appear at or after
                                // the bought card in the list.
                                storeData.cardInfo[i] = storeData.cardInfo[j];
                                storeData.cardInfo[j] = temp;
                                storeData.cardInfo.RemoveAt(j);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < storeData.cardInfo.Count; i++)
                {
                    if (storeData.cardInfo[i].ID == currentItemID)
                    {
                        storeData.cardInfo[i].isCanBuy = false;
                        storeData.cardInfo.RemoveAt(i);
                        break;
                    }
                }
            }
            #endregion
            // Saving happens before InitCardList so the rebuilt rows reflect the updated list and
            // diamond count.
            Singleton<StackBall_DataManager>.Instance.storeData = storeData;
            Singleton<StackBall_DataManager>.Instance.SaveStorerData();
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            storePanel.InitCardList();
            return;
        }
        {
           // Reached only when the balance is short, because the purchase path returns above. It
           // spawns a tip from the "Tips" pool with message 1.
           Transform instantiateTip= PathologicalGames.PoolManager.Pools["Tips"].Spawn("Tip");
            instantiateTip.GetComponent<UITipCol>().TxtInfo(1);
        }
    }



}
