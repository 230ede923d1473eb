/*
 * Shop panel with two tabs, balls and other items, each shown through an
 * InfinityGridLayoutGroupRank that reuses item views and fills them through a callback. Awake
 * wires the tab and close buttons once, and OnEnable reloads the game data and ball config list
 * and opens the ball tab. Switching tabs moves the currentChoose highlight under the chosen
 * button, swaps its two child images and toggles the lists. The other-items tab rereads store data
 * every time it opens, and ShowTipsUI briefly shows a text that a timer hides.
 */
using PathologicalGames;
using System.Collections.Generic;
using Timers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StackBall_StorePanel : MonoBehaviour
{
    private StackBall_StoreData storeData;
    private StackBall_GameData gameData;

    private List<DataBase.BallConfigDefine> ballInfo; //小球数据
    private InfinityGridLayoutGroupRank ballGroup;    //小球视图
    private InfinityGridLayoutGroupRank otherGroup;   //卡牌视图


    private void Awake()
    {
        ballBtn.onClick.AddListener(OpenBallView); //小球商店
        othersBtn.onClick.AddListener(OpenOthersView);//卡牌商店
        closeBtn.onClick.AddListener(CloseCurrentPage);
    }
    void OnEnable()
    {
        gameData = Singleton<StackBall_DataManager>.Instance.data;
        ballInfo = Singleton<StackBall_BinDataReader>.Instance.GetBallConfigList();
        // The ball config must be loaded before OpenBallView, because InitBallList sizes the grid
        // from ballInfo.
        OpenBallView();
    }
    public Button ballBtn;
    public Button othersBtn;
    public Button closeBtn;
    public Transform currentChoose;
    public Transform ballList;
    public Transform othersList;
    public Transform ballListContent;
    public Transform otherListContent;
    public GameObject mainPanel;
    public int i;
    /// <summary>其它道具界面</summary>
    private void OpenOthersView()
    {
        AudioManager.Instance.PlaySound(21);
        // Reparenting and zeroing the local position puts the highlight right on the chosen tab
        // button.
        currentChoose.SetParent(othersBtn.transform);
        currentChoose.localPosition = Vector3.zero;
        currentChoose.GetChild(1).gameObject.SetActive(true);
        currentChoose.GetChild(0).gameObject.SetActive(false);

        ballList.gameObject.SetActive(false);
        othersList.gameObject.SetActive(true);

        InitCardList();
    }

    /// <summary>
    /// 初始化其它道具商店列表
    /// </summary>
    public void InitCardList()
    {
        storeData = Singleton<StackBall_DataManager>.Instance.ReadStoreData();
        otherGroup = otherListContent.GetComponent<InfinityGridLayoutGroupRank>();
        // Grid size follows the store's card list; the callback is then set so each visible item
        // can be filled by its index.
        otherGroup.SetAmount(storeData.cardInfo.Count);
        otherGroup.updateChildrenCallback = UpdateOtherChildrenCallback;
    }

    /// <summary>
    /// Item更新器
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    private void UpdateOtherChildrenCallback(int index, Transform item)
    {
        // Skips indexes beyond the card list. The mask covers items whose isCanBuy is false, and
        // each item controller gets its card ID before InitItem builds its view.
        if (storeData.cardInfo != null && index < storeData.cardInfo.Count)
        {
            if (storeData.cardInfo[index].isCanBuy)
            {
                item.Find("mask").gameObject.SetActive(false);
            }
            else
            {
                item.Find("mask").gameObject.SetActive(true);
            }
            item.GetComponent<StackBall_OtherItemsCol>().currentItemID = storeData.cardInfo[index].ID;
            item.GetComponent<StackBall_OtherItemsCol>().InitItem();
        }

    }


    /// <summary>
    /// 小球商店
    /// </summary>
    private void OpenBallView()
    {
        AudioManager.Instance.PlaySound(21);
        currentChoose.SetParent(ballBtn.transform);
        currentChoose.localPosition = Vector3.zero;
        currentChoose.GetChild(0).gameObject.SetActive(true);
        currentChoose.GetChild(1).gameObject.SetActive(false);

        ballList.gameObject.SetActive(true);
        othersList.gameObject.SetActive(false);
        InitBallList();
    }

    /// <summary>
    /// 初始化小球商店列表
    /// </summary>
    public void InitBallList()
    {
        ballGroup = ballListContent.GetComponent<InfinityGridLayoutGroupRank>();
        // The last two ball config entries are left out of the shop: a list of 12 configs shows 10
        // items, and the callback below uses the same bound.
        ballGroup.SetAmount(ballInfo.Count - 2);
        ballGroup.updateChildrenCallback = UpdateBallChildrenCallback;
    }

    /// <summary>
    /// Item更新器
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    private void UpdateBallChildrenCallback(int index, Transform item)
    {
        if (ballInfo != null && index < ballInfo.Count - 2)
        {
            item.GetComponent<StackBall_BallItemsCol>().currentItemID = ballInfo[index].ID;
            item.GetComponent<StackBall_BallItemsCol>().InitItem();
        }
    }
    public Text tipTxt;
    /// <summary>
    /// 显示提示
    /// </summary>
    public void ShowTipsUI(string tip)
    {
        tipTxt.gameObject.SetActive(true);
        tipTxt.text = tip;
        // The tip is hidden 0.3 seconds later by a timer bound to this panel.
        MonoSingleton<TimersManager>.Instance.SetTimer(this, 0.3f, delegate
            {
                tipTxt.gameObject.SetActive(false);
            });
    }

    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void CloseCurrentPage()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }
}
