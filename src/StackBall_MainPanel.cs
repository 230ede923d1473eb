/*
 * Drives the main menu of a merge game: it keeps a slotted inventory of ball levels in
 * data.packList, mirrored by the children of Knapsack, and handles buying, selling, merging,
 * swapping and unlocking slots. Each of these edits the shared save data and then calls UptateInfo
 * to redraw the counters and slots. OnEnable fetches the save data before Start runs; Start wires
 * the button listeners and starts timers that refresh the UI every second and drop eggs into free
 * slots. Merges also feed experience through a tweened pickup, which levels the player up when it
 * lands. Side features cover rewarded-video diamonds, sign-in and lottery red dots, promotion
 * buttons whose icons are downloaded at runtime, and a red-packet feature gated by a saved flag
 * and a money threshold.
 */
using DG.Tweening;
using welvabex;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StackBall_MainPanel : MonoSingleton<StackBall_MainPanel>
{
    #region skds 组件
    //PromoteApp
    public Button promoBtn1;
    public Button promoBtn2;
    /// <summary>
    /// Promotion data for the two promo buttons, refetched by CheckSDKButtonStatus; a null result
    /// hides the matching button.
    /// </summary>
    private IPromoteAppData iPromoteAppData_1;
    private IPromoteAppData iPromoteAppData_2;    
    #endregion

    /// <summary>
    /// Set to true in the experience tween callback of RongHeBalls when the player level rises, and
    /// to false when a merge gives no level-up or the level is already at the cap.
    /// </summary>
    public bool isPlayerLvUp;

    //UI
    public Button playBtn;
    public Button setBtn;
    public Button btnRecycle;
    public Button btnVideoAddDia;
    public Text currentLvTxt;
    public GameObject SetPanel;
    public GameObject StorePanel;
    public GameObject ShouYiPanel;
    public GameObject UpBallPanel;
    public GameObject ChangeSkinPanel;
    public GameObject ufoBtn;
    public GameObject ColorEggPanel;
    public GameObject liXianPanl;
    public GameObject GetNewSkinPanel;
    public GameObject SignPanel;
    public GameObject LotteryPanel;
    public GameObject GetUpgradePrizePanel;

    public Text txtLv;
    public Text txtMoney;
    public Text txtShouYi;
    public Text txtDiamond;
    public Text txtShouYiBaifenBi;
    public Text txtJiaSu;
    public Text txtCurrentPrice;

    public Button btnChangeSkin;
    public Button btnTask;
    public Button btnZhuanPan;
    public Button btn2bei;
    public Button btnBuyBall;
    public Button btnStore;
    public Image imgExp;
    public Image imgCurrentBuyBall;

    /// <summary>
    /// Child i of this transform is the slot for data.packList[i]. A negative entry hides the slot
    /// (locked), 0 shows an empty slot without a model, and a positive entry is the level of the
    /// ball or egg in it.
    /// </summary>
    public Transform Knapsack;
    public Transform BallSkinPos;
    public GameObject maskImg;
    public GameObject imgSignRed;
    public GameObject imgZuanPanRed;

    #region 提现

    public GameObject TiXianUI;
    public Button tixianBtn;

    public GameObject ShuoMingUI;
    public Button shuomingBtn;

    #endregion

    #region 红包

    public GameObject HongBaoUI;
    public GameObject imgHongBao;

    #endregion

    public Slider expSld;

    //data
    private StackBall_GameData data;

    private object[] objs;

    public GameObject jingbixialuo;
    public GameObject jiasuxiaoguo;
    //展示碰头传出去的小球等级
    public GameObject zhanShiTx;
    /// <summary>
    /// Written as a side effect of isHavePlace and read right after it by BtnBuyBall, so it only
    /// holds a valid slot after that call returns true.
    /// </summary>
    [HideInInspector]
    public Transform ballPlace;
    /// <summary>
    /// Set when a merge unlocks a new ball level, so the delayed experience callback of the same
    /// merge skips the upgrade prize panel and does not stack it on the new skin panel.
    /// </summary>
    private bool isOpenGetNewSkinPanel;
    private int num;
    /// <summary>
    /// OnEnable runs before Start, so data is assigned here first and Start can rely on it.
    /// </summary>
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        Debug.Log("场景加载完成");

        #region 判断红包弹出
        // Shows the newcomer red packet only while the saved HongBao flag is 1, the player is
        // flagged as new and the money is below the 19.5 threshold.
        if (data.currentMoney < 19.5 && data.isXinRen && PlayerPrefs.GetInt("HongBao") == 1)
        {
            OpenHongBao(HongBaoType.XinRen, 0);
        }

        // A flag of 0 hides the withdraw, help and red packet entry points for good. Any other
        // value lets CloseHongBao check the threshold, and that check may turn the flag to 0.
        if (PlayerPrefs.GetInt("HongBao") == 0)
        {
            tixianBtn.gameObject.SetActive(false);
            shuomingBtn.gameObject.SetActive(false);
            imgHongBao.SetActive(false);
        }
        else
        {
            CloseHongBao();
        }

        // Runs the same checks again one second later; that later pass can also show the entry
        // buttons while the money is still under the threshold.
        Invoke("OpenHongBaoTip", 1f);
        #endregion
    }
    private void Start()
    {
        AudioManager.Instance.PlayMusic(1, true);
        LyAds.closeAllBannerAd();

        // Within this class the video diamond button is refreshed only here and after a rewarded
        // view, not by the one-second timer.
        IsActiveAddDiaBtn();
        currentLvTxt.text = "第" + data.currentLv + "关";

        //数据
        UptateInfo();

        #region 提现相关

        tixianBtn.onClick.AddListener(() => { TiXianUI.SetActive(true); });
        shuomingBtn.onClick.AddListener(() => { ShuoMingUI.SetActive(true); });

        #endregion

        //定时更新显示信息
        TimersManager.Instance.SetLoopableTimer(this, 1, () =>
        {
            UptateInfo();
            if (GameDataCol.Instance.IncomeBeiShu_XianShi == 1)
            {
                ufoBtn.SetActive(true);
            }

            #region 定时关闭红包
            CloseHongBao();

            #endregion
        });
        btnChangeSkin.onClick.AddListener(BtnChangeSkinClick);
        playBtn.onClick.AddListener(PlayBtnClick);
        setBtn.onClick.AddListener(SetBtnClick);
        btnStore.onClick.AddListener(BtnStoreClick);
        btn2bei.onClick.AddListener(Btn2BeiClick);
        btnVideoAddDia.onClick.AddListener(BtnVideoAddDiaClick);
        btnTask.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySound(21);
            SignPanel.SetActive(true);
        });

        btnZhuanPan.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySound(21);
            LotteryPanel.SetActive(true);
        });
        // The plain buy button always buys the lowest currently sold level, five below the highest
        // unlocked level with a minimum of 1. For example, a highest level of 8 buys level 3.
        btnBuyBall.onClick.AddListener(() => { BtnBuyBall(Mathf.Max(data.currentPlayerLV - 5, 1)); });

        CheckSDKButtonStatus();

        promoBtn1.onClick.AddListener(() => {
            AudioManager.Instance.PlaySound(21);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The open result only fills a local dictionary. Afterwards both promo buttons are
            // refetched so that a new promotion and its icon can take the place of the one just
            // opened.
            if (iPromoteAppData_1.open())
            {

                dictionary.Add("success", "1");
            }
            else
            {
                dictionary.Add("success", "0");
            }
            CheckSDKButtonStatus();
        });

        promoBtn2.onClick.AddListener(() => {
            AudioManager.Instance.PlaySound(21);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (iPromoteAppData_2.open())
            {

                dictionary.Add("success", "1");
            }
            else
            {
                dictionary.Add("success", "0");
            }
            CheckSDKButtonStatus();
        });

        LoadSkin();

        // Every 30 seconds, once the highest unlocked level is above 3, an egg of level 31 is
        // placed into the first free slot; nothing happens if the bag is full.
        TimersManager.Instance.SetLoopableTimer(this, 30, () =>
        {
            if (data.currentPlayerLV > 3)
            {
                Debug.Log("掉蛋");
                DropEggs(31);
            }
        });
        // A single timer after 122 seconds drops one egg of level 32 under the same level
        // condition.
        TimersManager.Instance.SetTimer(this, 122, () =>
        {
            if (data.currentPlayerLV > 3)
            {
                Debug.Log("掉蛋");
                DropEggs(32);
            }
        });

        OpenLiXianPanel();
    }

    #region 转盘小红点

    /// <summary>
    /// Shows the lottery red dot unless the saved Year, Month and Day keys all match today's date.
    /// A missing Year key also shows it.
    /// </summary>
    private void UpdataZuanPanRed()
    {
        if (PlayerPrefs.HasKey("Year"))
        {
            if (PlayerPrefs.GetInt("Year") == DateTime.Now.Year)
            {
                if (PlayerPrefs.GetInt("Month") == DateTime.Now.Month)
                {
                    if (PlayerPrefs.GetInt("Day") == DateTime.Now.Day)
                        imgZuanPanRed.SetActive(false);
                    else
                        imgZuanPanRed.SetActive(true);
                }
                else
                {
                    imgZuanPanRed.SetActive(true);
                }
            }
            else
            {
                imgZuanPanRed.SetActive(true);
            }
        }
        else
            imgZuanPanRed.SetActive(true);
    }
    #endregion

    public void OpenLiXianPanel()
    {
        // Opens the offline panel only on the first load; clearing isFirstLoad keeps it from
        // reopening when this panel is enabled again.
        if (GameDataCol.Instance.LastLiXianTime != null && GameDataCol.Instance.isFirstLoad)
        {
            liXianPanl.SetActive(true);
            GameDataCol.Instance.isFirstLoad = false;
        }
    }

    #region 视频添加钻石接口

    private void BtnVideoAddDiaClick()
    {
        AudioManager.Instance.PlaySound(21);
        // The open callback only reports a failure with a toast. The reward is granted in the
        // close callback, and only when the view counted as rewarded.
        OpenAdResultCallback onAdOpen = delegate (bool isSucces)
        {
            if (!isSucces)
            {
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        OnAdCloseCallback onAdClose = (bool isReward) =>
        {
            if (isReward)
            {
                // A rewarded view adds 5 diamonds and saves at once, so the reward survives a quit
                // before the next save.
                data.diamondCount += 5;
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
                IsActiveAddDiaBtn();
            }
        };
        LyAds.openAd(Const.Instance.AdList[14], onAdOpen, onAdClose);
    }

    private void IsActiveAddDiaBtn()
    {
        // Child 2 of the button is an indicator that follows ad availability together with the
        // button's interactable state.
        if (LyAds.isAdReady(Const.Instance.AdList[14]))
        {
            btnVideoAddDia.interactable = true;
            btnVideoAddDia.transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            btnVideoAddDia.interactable = false;
            btnVideoAddDia.transform.GetChild(2).gameObject.SetActive(false);
        }
    }
    #endregion

    #region 创建蛋蛋
    /// <summary>
    /// Places an egg in the first active slot whose ball level is 0 or less, which is the same
    /// free-slot rule used by isHavePlace and BuyBallByDiamond. The egg level is written to
    /// packList and the slot view is updated directly, without a call to UptateInfo. If no slot is
    /// free, the egg is dropped without notice.
    /// </summary>
    public void DropEggs(int ballLv)
    {
        bool isExist = false;
        Transform temp = null;
        foreach (Transform item in Knapsack)
        {
            if (item.gameObject.activeInHierarchy && item.GetComponent<StackBall_PackItemCol>().BallLv <= 0)
            {
                isExist = true;
                temp = item;
                break;
            }
        }

        if (isExist)
        {
            int temp_2 = temp.GetComponent<StackBall_PackItemCol>().BallIndex;
            data.packList[temp_2] = ballLv;
            temp.GetComponent<StackBall_PackItemCol>().UpdateEggInfo(ballLv);
        }
    }
    #endregion

    #region 加载皮肤

    //刷新皮肤
    public void LoadSkin()
    {
        // Clears the previous skin model before loading the one for data.skinID, so only the new
        // model is kept under BallSkinPos.
        foreach (Transform item in BallSkinPos)
        {
            Destroy(item.gameObject);
        }
        GameObject skin = Instantiate(Singleton<StackBall_ResManager>.Instance.LoadeGameObjectPrefabs(Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(data.skinID).BallSkin), BallSkinPos);
        // The skin is placed on layer 9; the layer is set on the root object only.
        skin.layer = 9;
    }
    #endregion

    private void Update()
    {
        // Turns the skin preview around the vertical axis at 40 degrees per second, independent of
        // frame rate.
        BallSkinPos.transform.Rotate(Vector3.up * 40 * Time.deltaTime);
    }

    #region UI显示信息
    //更新UI UI显示信息
    public void UptateInfo()
    {
        UpdataZuanPanRed();
        // The sign-in red dot follows GameSign.isNeedSign for the current mode, and is checked
        // again on every refresh.
        if (GameSign.isNeedSign(Const.Instance.modeId))
        {
            imgSignRed.SetActive(true);
        }
        else
        {
            imgSignRed.SetActive(false);
        }

        // Both effects stay visible while their end time, compared against Time.time, is still in
        // the future.
        if (GameDataCol.Instance.JiaSuEndTime > Time.time)
        {
            jiasuxiaoguo.SetActive(true);
        }
        else
        {
            jiasuxiaoguo.SetActive(false);
        }
        if (GameDataCol.Instance.ShouYiEndTime > Time.time)
        {
            jingbixialuo.SetActive(true);
        }
        else
        {
            jingbixialuo.SetActive(false);
        }

        //更新背包
        for (int i = 0; i < Knapsack.childCount; i++)
        {
            if (data.packList[i] >= 0)
            {
                Knapsack.GetChild(i).gameObject.SetActive(true);

                Knapsack.GetChild(i).GetComponent<StackBall_PackItemCol>().UpdateBallInfo(data.packList[i]);
                if (data.packList[i] == 0)//如果是初始地，那么不创建模型
                {
                    Knapsack.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    Knapsack.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                Knapsack.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Progress is the experience held divided by the experience needed for the next player
        // level. For example, 30 of 120 fills the bar to 0.25.
        expSld.value = data.expValue / (float)Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV + 1).NeedExperience;

        // The ball sprite list is indexed directly by the buyable level, while the price list
        // below is indexed by that level minus one.
        imgCurrentBuyBall.overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[data.currentCanBuyBallLv];
        txtLv.text = "" + data.PlayerLV;
        txtMoney.text = Singleton<NumberCol>.Instance.NumberFormat(Convert.ToUInt64(data.coinsCount));
        // Income shown is the base income times both saved and both timed multipliers, rounded
        // to a whole number. For example, 100 with IncomeBeiShu 2 and the others at 1 shows
        // "200/S".
        txtShouYi.text = (Singleton<NumberCol>.Instance.NumberFormat(Convert.ToUInt64(Convert.ToUInt64(data.currentIncome) * (data.IncomeBeiShu * data.JiaSuBeiShu * GameDataCol.Instance.IncomeBeiShu_XianShi * GameDataCol.Instance.JiaSuBeiShu_XianShi)))) + "/S";
        txtDiamond.text = "" + data.diamondCount;
        // The multiplier product is rounded to two decimals and shown as a percentage. For
        // example, 1.5 times 1.2 shows "收益180%".
        txtShouYiBaifenBi.text = "收益" + (int)(Math.Round((data.IncomeBeiShu * GameDataCol.Instance.IncomeBeiShu_XianShi), 2, MidpointRounding.AwayFromZero) * 100) + "%";
        txtJiaSu.text = "加速" + (int)(Math.Round((data.JiaSuBeiShu * GameDataCol.Instance.JiaSuBeiShu_XianShi), 2, MidpointRounding.AwayFromZero) * 100) + "%";

        txtCurrentPrice.text = Singleton<NumberCol>.Instance.NumberFormat(Convert.ToUInt64(data.currentPriceList[data.currentCanBuyBallLv - 1]));
    }
    #endregion

    #region 控制面板
    private void SaveData()
    {
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
    }

    private void BtnChangeSkinClick()
    {
        AudioManager.Instance.PlaySound(21);
        ChangeSkinPanel.SetActive(true);
    }
    private void Btn2BeiClick()
    {
        AudioManager.Instance.PlaySound(21);
        ShouYiPanel.SetActive(true);
    }
    #endregion

    #region 购买小球

    /// <summary>
    /// Buys one ball of the given level with coins. It needs a free slot, which is found by
    /// isHavePlace and stored in ballPlace, and enough coins for the price at index ballLv minus
    /// one. Without coins the upgrade panel opens; with a full bag tip 2 is spawned.
    /// </summary>
    public void BtnBuyBall(int ballLv)
    {
        AudioManager.Instance.PlaySound(21);
        // 判断背包是否有位置
        if (isHavePlace() == true)
        {
            //监测能否购买（钱数
            if (Convert.ToUInt64(data.coinsCount) >= Convert.ToUInt64(data.currentPriceList[ballLv - 1]))
            {
                print("购买成功");
                ballPlace.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(ballLv);
                int temp = ballPlace.GetComponent<StackBall_PackItemCol>().BallIndex;
                data.packList[temp] = ballLv;
                BuyBall(ballLv, temp);
            }
            else
            {
                print("没钱买");
                UpBallPanel.SetActive(true);
            }
        }
        else
        {
            print("背包没位置");
            PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(2);
        }
    }

    /// <summary>
    /// Returns true for the first active slot whose level is 0 or less and stores it in ballPlace.
    /// Locked slots are inactive, so they are never picked.
    /// </summary>
    public bool isHavePlace()
    {
        bool isExist = false;
        foreach (Transform item in Knapsack)
        {
            if (item.gameObject.activeInHierarchy && item.GetComponent<StackBall_PackItemCol>().BallLv <= 0)
            {
                isExist = true;
                ballPlace = item;
                break;
            }
        }
        return isExist;
    }
    #endregion

    #region 出售小球

    /// <summary>
    /// Adds the ball's BasicCoins to the coins, empties the slot and removes the ball's Coins value
    /// from the income per second, then redraws. Nothing is saved here.
    /// </summary>
    public void SellBall(int ballLv, int index)
    {
        data.coinsCount = "" + (Convert.ToUInt64(data.coinsCount) + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(ballLv).BasicCoins);
        data.packList[index] = 0;
        data.currentIncome = "" + (Convert.ToUInt64(data.currentIncome) - Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(ballLv).Coins);
        UptateInfo();
    }
    #endregion

    #region 获取小球
    /// <summary>
    /// Charges the current price, raises the price for that level, adds the ball's income to
    /// currentIncome and fills the slot. The new price is cut to a whole number. For example, 1000
    /// becomes 1175 and 100 becomes 117.
    /// </summary>
    public void BuyBall(int ballLv, int index)
    {
        data.coinsCount = "" + (Convert.ToUInt64(data.coinsCount) - Convert.ToUInt64(data.currentPriceList[ballLv - 1]));
        data.currentPriceList[ballLv - 1] = "" + (ulong)(Convert.ToUInt64(data.currentPriceList[ballLv - 1]) * 1.175f);
        data.currentIncome = "" + (Convert.ToUInt64(data.currentIncome) + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(ballLv).Coins);
        data.packList[index] = ballLv;
        UptateInfo();
    }
    #endregion

    #region 获得新皮肤 展示特效
    public void DisableZhanShiTX()
    {
    }

    public void GetNewSkin()
    {
        data.skinID = data.currentPlayerLV;
        LoadSkin();
        Invoke("DisableZhanShiTX", 3f);
    }
    #endregion

    #region 碰头方法
    /// <summary>
    /// Merges two balls of startBallLv into one of the next level. The income loses two balls'
    /// Coins and gains one Coins of the next level; for example, with 10 and 25 an income of 100
    /// becomes 105. The first slot is emptied, the merged ball goes to lastIndex, and the data is
    /// saved and redrawn.
    /// </summary>
    public void RongHeBalls(int startBallLv, int firstIndex, int lastIndex)
    {
        data.currentIncome = "" + (Convert.ToUInt64(data.currentIncome) - Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(startBallLv).Coins * 2);
        data.currentIncome = "" + (Convert.ToUInt64(data.currentIncome) + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(startBallLv + 1).Coins);

        // The experience pickup flies from the merged slot to the bar in 0.3 seconds. The
        // experience itself is added only when the pickup lands, after the rest of this method has
        // already run.
        Transform temp_3 = PoolManager.Pools["ExpPool"].Spawn("Exp");
        temp_3.position = Knapsack.GetChild(lastIndex).transform.position;
        temp_3.transform.DOMove(expSld.transform.position, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // A merge into level n gives n times 5 experience. For example, merging two level 3
            // balls gives 20.
            data.expValue += (startBallLv + 1) * 5;
            if (data.expValue >= Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV + 1).NeedExperience)
            {
                // The player level stops at 30. Leftover experience carries over by subtracting
                // the requirement of the level just reached, which is the same requirement tested
                // above before the increment.
                if (data.PlayerLV < 30)
                {
                    data.PlayerLV++;
                    isPlayerLvUp = true;
                    data.expValue -= Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).NeedExperience;
                    // The prize panel opens only if the new level has a coin or diamond reward and
                    // this merge did not also unlock a new ball.
                    if (Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).CoinReward > 0 ||
                        Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).DiaReward > 0)
                    {
                        print("新等级 有奖励");
                        if (!isOpenGetNewSkinPanel)
                        {
                            GetUpgradePrizePanel.SetActive(true);
                        }
                    }
                }
                else
                {
                    isPlayerLvUp = false;
                }
            }
            else
            {
                isPlayerLvUp = false;
            }
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            UptateInfo();
            PoolManager.Pools["ExpPool"].Despawn(temp_3);
        });
        //检测有没有解锁新小球
        if (startBallLv + 1 > data.currentPlayerLV)
        {
            print("升级");

            AudioManager.Instance.PlaySound(16);

            #region 设置剩下小球
            data.currentPlayerLV = startBallLv + 1;
            data.currentCanBuyBallLv = Mathf.Max(data.currentPlayerLV - 5, 1);
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            #endregion
            GetNewSkinPanel.SetActive(true);
            isOpenGetNewSkinPanel = true;
            //解锁小球位置
            switch (data.currentPlayerLV)
            {
                case 2:
                    if (data.packList[data.currentPlayerLV + 2] < 0)
                    {
                        UnlockPos(data.currentPlayerLV + 2);
                    }
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
                    break;
                case 3:
                    if (data.packList[data.currentPlayerLV + 2] < 0)
                    {
                        UnlockPos(data.currentPlayerLV + 2);
                    }
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
                    print("解锁6号位");
                    break;
                case 4:
                    if (data.packList[data.currentPlayerLV + 2] < 0)
                    {
                        UnlockPos(data.currentPlayerLV + 2);
                    }
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
                    print("解锁7号位");
                    break;
                case 5:
                    if (data.packList[data.currentPlayerLV + 2] < 0)
                    {
                        UnlockPos(data.currentPlayerLV + 2);
                    }
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
                    print("解锁8号位");
                    break;
                case 6:
                    if (data.packList[data.currentPlayerLV + 2] < 0)
                    {
                        UnlockPos(data.currentPlayerLV + 2);
                    }
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
                    print("解锁9号位");
                    break;
            }
        }
        else
        {
            print("合成   没升级");
            // The number is drawn from 1 to 100 inclusive, because the int overload of
            // Random.Range excludes its upper bound.
            num = UnityEngine.Random.Range(1, 101);
            AudioManager.Instance.PlaySound(17);
            isOpenGetNewSkinPanel = false;
        }
        // 清空两个小球数据
        data.packList[firstIndex] = 0;
        data.packList[lastIndex] = startBallLv + 1;
        // 显示合成特效 	在第2个小球位置
        Transform temp_2 = PoolManager.Pools["UITX"].Spawn("hecheng-gx");
        temp_2.transform.position = Knapsack.GetChild(lastIndex).transform.position;
        // Pooled effect objects are reused, so the component is added only the first time an
        // instance is spawned.
        if (temp_2.gameObject.GetComponent<UIHeChengTXCol>() == null)
        {
            temp_2.gameObject.AddComponent<UIHeChengTXCol>();
        }
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
        UptateInfo();
    }

    /// <summary>
    /// Turns a locked slot (negative value) into an empty one and shows tip 3. Slots that are
    /// already unlocked keep their value, but the view is still redrawn.
    /// </summary>
    public void UnlockPos(int index)
    {
        if (data.packList[index] < 0)
        {
            data.packList[index] = 0;
            PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(3);
            print("解锁新位置");
        }
        UptateInfo();
    }
    #endregion

    #region 交换两个位置

    /// <summary>
    /// Swaps the two stored levels using the values passed in by the caller, not the values read
    /// from packList.
    /// </summary>
    public void ChangePos(int firstBallLv, int lastBallLv, int firstIndex, int lastIndex)
    {
        data.packList[firstIndex] = lastBallLv;
        data.packList[lastIndex] = firstBallLv;
        UptateInfo();
    }
    #endregion

    #region 收益加倍
    /// <summary>
    /// Only a permanent multiplier is written to the save data; with isXianShi set, the call just
    /// redraws the counters.
    /// </summary>
    public void IncomeZengBei(float value, bool isXianShi = false)
    {
        if (isXianShi == false)
        {
            data.IncomeBeiShu = value;
        }
        UptateInfo();
    }
    #endregion

    #region 加速
    /// <summary>
    /// Uses the same rule as IncomeZengBei: the permanent multiplier is stored only when isXianShi
    /// is false.
    /// </summary>
    public void JiaSuZengBei(float value, bool isXianShi = false)
    {
        if (isXianShi == false)
        {
            data.JiaSuBeiShu = value;
        }
        UptateInfo();
    }

    #endregion

    #region 按钮点击方法
    private void SetBtnClick()
    {
        AudioManager.Instance.PlaySound(21);
        SetPanel.SetActive(true);
    }

    private void PlayBtnClick()
    {
        AudioManager.Instance.PlaySound(21);
        // Leaves the menu by loading the game scene by name, which replaces this scene and this
        // panel.
        SceneManager.LoadScene("StackBall_GameScence");
    }

    public void PointEnterBtnRecycle()
    {
        // Enlarges the recycle button by 20 percent while the pointer is over it;
        // PointExitBtnRecycle restores the normal size.
        btnRecycle.transform.localScale = 1.2f * Vector3.one;
    }

    public void PointExitBtnRecycle()
    {
        btnRecycle.transform.localScale = Vector3.one;
    }

    public void BtnStoreClick()
    {
        AudioManager.Instance.PlaySound(21);
        StorePanel.SetActive(true);
    }
    #endregion

    #region 获得小球
    /// <summary>
    /// Adds a ball at no cost: only the income and the slot change, and nothing is saved here.
    /// </summary>
    public void GetBall(int ballLv, int index)
    {
        data.currentIncome = "" + (Convert.ToUInt64(data.currentIncome) + Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(ballLv).Coins);
        data.packList[index] = ballLv;
        UptateInfo();
    }
    #endregion

    #region 钻石购买小球
    /// <summary>
    /// 是否广告赠送 是否抽奖获得
    /// </summary>
    /// <param name="ballLv"></param>
    /// <param name="diacount"></param>
    /// <param name="isAds"></param>
    /// <param name="isLottery"></param>
    public void BuyBallByDiamond(int ballLv, int diacount, bool isAds = false, bool isLottery = false)
    {
        AudioManager.Instance.PlaySound(21);
        bool isExist = false;
        Transform temp = null;
        foreach (Transform item in Knapsack)
        {
            if (item.gameObject.activeInHierarchy && item.GetComponent<StackBall_PackItemCol>().BallLv <= 0)
            {
                isExist = true;
                temp = item;
                break;
            }
        }

        if (isExist)
        {
            if(isAds == true)
            {
                temp.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(ballLv);
                int temp_2 = temp.GetComponent<StackBall_PackItemCol>().BallIndex;
                data.packList[temp_2] = ballLv;
                GetBall(ballLv, temp_2);
            }
            else if (isLottery == true)
            {
                temp.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(ballLv);
                int temp_2 = temp.GetComponent<StackBall_PackItemCol>().BallIndex;
                data.packList[temp_2] = ballLv;
                GetBall(ballLv, temp_2);
            }
            else if (data.diamondCount >= data.currentDiaPrice[ballLv - 1])
            {
                temp.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(ballLv);
                int temp_2 = temp.GetComponent<StackBall_PackItemCol>().BallIndex;
                data.packList[temp_2] = ballLv;
                data.diamondCount -= data.currentDiaPrice[ballLv - 1];
                // 价格上涨1.175倍
                Debug.Log(data.currentDiaPrice[ballLv - 1] * 1.175f);
                // The diamond price rises by 17.5% after a paid purchase and is rounded. For
                // example, 3 becomes 4.
                data.currentDiaPrice[ballLv - 1] = Convert.ToInt16(data.currentDiaPrice[ballLv - 1] * 1.175f);
                GetBall(ballLv, temp_2);
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
            }
            else
            {
                UpBallPanel.SetActive(true);
            }
        }
        else
        {
            PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(2);
        }
    }

    #endregion

    #region 推荐应用

    #region 检测图标状态
    /// <summary>
    /// Refetches both promotion slots. Each slot that has data is shown and starts loading its
    /// icon; a slot without data is hidden.
    /// </summary>
    private void CheckSDKButtonStatus()
    {
        iPromoteAppData_1 = GaltaBex.fetchPromoteAppData("1");
        iPromoteAppData_2 = GaltaBex.fetchPromoteAppData("2");
        if (iPromoteAppData_1 != null)
        {
            promoBtn1.gameObject.SetActive(true);
            string promoIconPath = iPromoteAppData_1.getIconPath();
            StartCoroutine(CheckSDKButtonCoroutine(promoBtn1, promoIconPath));
        }
        else
        {
            promoBtn1.gameObject.SetActive(false);
        }

        if (iPromoteAppData_2 != null)
        {
            promoBtn2.gameObject.SetActive(true);
            string promoIconPath = iPromoteAppData_2.getIconPath();
            StartCoroutine(CheckSDKButtonCoroutine(promoBtn2, promoIconPath));
        }
        else
        {
            promoBtn2.gameObject.SetActive(false);
        }
    }

    // 获取贴图
    IEnumerator CheckSDKButtonCoroutine(Button button, string url)
    {
        // Loads the icon from the path given by the promotion data and waits until the request is
        // done before it reads the texture.
        WWW targetFile = new WWW(url);
        yield return new WaitUntil(() => targetFile.isDone);

        Texture2D image = targetFile.texture;
        // The sprite covers the whole texture with a centre pivot, and SetNativeSize sizes the
        // button to the image.
        Sprite sprite = Sprite.Create(targetFile.texture, new UnityEngine.Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
        targetFile.Dispose();
        Image iconImage = button.GetComponent<Image>();
        iconImage.sprite = sprite;
        iconImage.SetNativeSize();

        if (button.gameObject.activeInHierarchy == false)
        {
            button.gameObject.SetActive(true);
            Debug.Log(button.name + " enabled.");
        }
    }
    #endregion

    #endregion

    #region 签到状态
    /// <summary>
    /// Opens the sign-in panel when sign-in is due for the current mode and closes it otherwise.
    /// </summary>
    private void CheckSignStatues()
    {
        if (GameSign.isNeedSign(Const.Instance.modeId))
        {
            SignPanel.SetActive(true);
        }
        else
        {
            SignPanel.SetActive(false);
        }
    }
    #endregion

    #region 红包图标
    /// <summary>
    /// 关闭红包
    /// </summary>
    void CloseHongBao()
    {
        // Reaching 19.5 money hides the withdraw, help and red packet entries and sets the HongBao
        // flag to 0. From then on OnEnable and OpenHongBaoTip keep them hidden.
        if (data.currentMoney >= 19.5 && PlayerPrefs.GetInt("HongBao") == 1)
        {
            tixianBtn.gameObject.SetActive(false);
            shuomingBtn.gameObject.SetActive(false);
            imgHongBao.SetActive(false);

            PlayerPrefs.SetInt("HongBao", 0);
        }
    }

    public void OpenHongBaoTip()
    {
        if (data.currentMoney < 19.5 && data.isXinRen && PlayerPrefs.GetInt("HongBao") == 1)
        {
            OpenHongBao(HongBaoType.XinRen, 0);
        }

        if (PlayerPrefs.GetInt("HongBao") == 0)
        {
            tixianBtn.gameObject.SetActive(false);
            shuomingBtn.gameObject.SetActive(false);
            imgHongBao.SetActive(false);
        }
        else
        {
            // With the flag still on, the entries are visible only while money is below 19.5.
            if (data.currentMoney < 19.5)
            {
                tixianBtn.gameObject.SetActive(true);
                shuomingBtn.gameObject.SetActive(true);
                imgHongBao.SetActive(true);
            }
            else
            {
                tixianBtn.gameObject.SetActive(false);
                shuomingBtn.gameObject.SetActive(false);
                imgHongBao.SetActive(false);
            }
        }
    }

    public void OpenHongBao(HongBaoType type, int index, bool isGameOver = false, GameObject panel = null)
    {
        // The red packet panel opens only when ad 16 is ready; otherwise the call does nothing.
        if (LyAds.isAdReady(Const.Instance.AdList[16]))
        {
            // Only the four listed types are copied to the panel; any other value leaves the type
            // the panel had before.
            if (type == HongBaoType.HeChengLv)
            {
                HongBaoUI.GetComponent<HongBaoPanel>().type = HongBaoType.HeChengLv;
            }
            else if (type == HongBaoType.HeCheng)
            {
                HongBaoUI.GetComponent<HongBaoPanel>().type = HongBaoType.HeCheng;
            }
            else if (type == HongBaoType.Game)
            {
                HongBaoUI.GetComponent<HongBaoPanel>().type = HongBaoType.Game;
            }
            else if (type == HongBaoType.XinRen)
            {
                HongBaoUI.GetComponent<HongBaoPanel>().type = HongBaoType.XinRen;
            }
            // All panel fields are set before the object is activated.
            HongBaoUI.GetComponent<HongBaoPanel>().OpenTips(index);
            HongBaoUI.GetComponent<HongBaoPanel>().isGameOver = isGameOver;
            HongBaoUI.GetComponent<HongBaoPanel>().panel = panel;
            HongBaoUI.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// Overrides of the base class hooks; this class does no work in them.
    /// </summary>
    protected override void Init()
    {
    }

    protected override void UnInit()
    {
    }
}
