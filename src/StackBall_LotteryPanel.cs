/*
 * Runs a capsule-machine lottery with one free draw per calendar day, paid draws at 10 diamonds,
 * and draws unlocked by a rewarded ad. UpdateInfo compares the saved Year, Month and Day
 * preferences with today to set the LotteryFrequency flag and choose which child of the diamond
 * button is visible. Every draw goes through LotteryEvent, which animates the machine and shows a
 * randomly coloured capsule after 2.5 s. After another 0.7 s it picks a prize with randRate, adds
 * it to the data, and passes its type to StackBall_GetPrizePanel by activating getPanel. Both draw
 * buttons stay locked for 5 s after a draw starts.
 */
using DG.Tweening;
using welvabex;
using PathologicalGames;
using System;
using System.Collections.Generic;
using Timers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 抽奖面板类（在此将可以抽取各种道具）
/// </summary>
public class StackBall_LotteryPanel : MonoBehaviour
{
    public Button closeBtn;         //关闭按钮
    public Button lotteryByDiaBtn;  //钻石抽取按钮
    public Button lotteryByAdsBtn;  //视频抽取按钮
    public GameObject getPrize;     //领取奖励精灵
    public GameObject getPanel;     //获取获得的物体
    public GameObject twist;        //扭蛋机器
    public GameObject balls;        //扭蛋中的球

    public Image capsuleUpImg;      //扭蛋上面部分图片
    public Image capsuleBelowImg;   //扭蛋下面部分图片
    private StackBall_GameData data;        //数据管理器
    /// <summary>
    /// Each colour name becomes a sprite path under store/, with suffix 1 for the top half and 2
    /// for the bottom half; LotteryEvent picks one of the five by index.
    /// </summary>
    private List<string> capsuleColor = new List<string>()//扭蛋的颜色
    {
        "Purple", "Blue", "Red", "Green", "Orange"
    };

    private void Awake()
    {
        // Listeners are added in Awake, so re-enabling the panel does not register them again.
        closeBtn.onClick.AddListener(ClosePanelClick);
        lotteryByDiaBtn.onClick.AddListener(LotteryByDiaClick);
        lotteryByAdsBtn.onClick.AddListener(LotteryByAdsClick);
    }
    // Use this for initialization
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        // Hiding getPanel here lets its OnEnable run again when a later draw activates it.
        getPanel.SetActive(false);
        UpdateInfo();
    }
    /// <summary>
    /// 更新信息
    /// </summary>
    private void UpdateInfo()
    {
        // LotteryFrequency ends as 0 only when the saved Year, Month and Day all equal today,
        // meaning today's free draw is used. Any mismatch, or a missing Year key, sets it to 1,
        // meaning the free draw is available. Child 0 of the diamond button shows for a used free
        // draw and child 1 for an available one.
        if (PlayerPrefs.HasKey("Year"))
        {
            if (PlayerPrefs.GetInt("Year") == DateTime.Now.Year)
            {
                if(PlayerPrefs.GetInt("Month") == DateTime.Now.Month)
                {
                    if(PlayerPrefs.GetInt("Day") == DateTime.Now.Day)
                    {
                        lotteryByDiaBtn.transform.GetChild(0).gameObject.SetActive(true);
                        lotteryByDiaBtn.transform.GetChild(1).gameObject.SetActive(false);
                        PlayerPrefs.SetInt("LotteryFrequency", 0);
                    }
                    else
                    {
                        lotteryByDiaBtn.transform.GetChild(0).gameObject.SetActive(false);
                        lotteryByDiaBtn.transform.GetChild(1).gameObject.SetActive(true);
                        PlayerPrefs.SetInt("LotteryFrequency", 1);
                    }
                }
                else
                {
                    lotteryByDiaBtn.transform.GetChild(0).gameObject.SetActive(false);
                    lotteryByDiaBtn.transform.GetChild(1).gameObject.SetActive(true);
                    PlayerPrefs.SetInt("LotteryFrequency", 1);
                }
            }
            else
            {
                lotteryByDiaBtn.transform.GetChild(0).gameObject.SetActive(false);
                lotteryByDiaBtn.transform.GetChild(1).gameObject.SetActive(true);
                PlayerPrefs.SetInt("LotteryFrequency", 1);
            }
        }
        else
        {
            lotteryByDiaBtn.transform.GetChild(0).gameObject.SetActive(false);
            lotteryByDiaBtn.transform.GetChild(1).gameObject.SetActive(true);
            PlayerPrefs.SetInt("LotteryFrequency", 1);
        }
        // The ad button is shown only if the ad at AdList[8] is loaded when this runs.
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[8]))
        {
            lotteryByAdsBtn.gameObject.SetActive(true);
        }
        else
        {
            lotteryByAdsBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 钻石抽取按钮
    /// </summary>
    public void LotteryByDiaClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        // A free draw records today's date, so the UpdateInfo call at the end sees a match and
        // switches to the paid state. Example: the first tap of the day is free, and a second tap
        // on the same day costs 10 diamonds.
        if (PlayerPrefs.GetInt("LotteryFrequency") == 1)
        {
            ZanShiYinCangBtn();
            PlayerPrefs.SetInt("LotteryFrequency", 0);
            PlayerPrefs.SetInt("Year", DateTime.Now.Year);
            PlayerPrefs.SetInt("Month", DateTime.Now.Month);
            PlayerPrefs.SetInt("Day", DateTime.Now.Day);
            LotteryEvent();
        }
        else
        {
            if(data.diamondCount >= 10)
            {
                ZanShiYinCangBtn();
                data.diamondCount = data.diamondCount - 10;
                LotteryEvent();
            }
            else
            {
                // Without at least 10 diamonds, nothing is deducted and no draw starts; a pooled
                // tip object is spawned instead.
                PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(1);
            }
        }
      Singleton<StackBall_DataManager>.Instance.SaveByJson();
        UpdateInfo();
    }
    /// <summary>
    /// 暂时按钮隐藏
    /// </summary>
    private void ZanShiYinCangBtn()
    {
        lotteryByDiaBtn.interactable = false;
        lotteryByAdsBtn.interactable = false;
        // The 5 s delay covers the 2.5 s and 0.7 s draw timers, so the buttons unlock only after
        // the prize panel appears. Invoke finds the method by its name string, so renaming
        // XianShiBtn requires changing this string too.
        Invoke("XianShiBtn", 5);
    }
    /// <summary>
    /// 显示按钮
    /// </summary>
    private void XianShiBtn()
    {
        lotteryByDiaBtn.interactable = true;
        lotteryByAdsBtn.interactable = true;
    }
    /// <summary>
    /// 视频抽取按钮
    /// </summary>
    public void LotteryByAdsClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        // Buttons are locked before the ad opens and unlock after 5 s whatever the ad's outcome.
        ZanShiYinCangBtn();
        OpenAdResultCallback openAdResult = (isSucces) =>
        {
            if (!isSucces)
            {
                //广告失败
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
            else
            {
               
                AudioManager.Instance.ChangeMusicVolume(0);
            }
        };
        OnAdCloseCallback onClose = (isReward) => {
            // Music is restored on every close; the draw runs only when the ad reports a reward.
            AudioManager.Instance.ChangeMusicVolume(1);
            if (isReward)
            {
                LotteryEvent();
                UpdateInfo();
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
            }
        };
        LyAds.openAd(Singleton<Const>.Instance.AdList[8], openAdResult, onClose);
    }
    /// <summary>
    /// 抽取事件
    /// </summary>
    public void LotteryEvent()
    {
        // The machine is turned to -90 degrees and the ball animation is started; both are reset
        // inside the second timer.
        twist.transform.localRotation = Quaternion.Euler(0,0,-90);
        balls.GetComponent<Animator>().SetBool("isStart", true);
        MonoSingleton<TimersManager>.Instance.SetTimer(this, 2.5f, () =>
        {
            getPanel.SetActive(false);
            getPrize.SetActive(true);
            // The int overload of Random.Range excludes its upper bound, so the index is 0 to 4,
            // covering all five colours.
            string str = capsuleColor[UnityEngine.Random.Range(0, 5)];
            capsuleUpImg.sprite = Singleton<StackBall_ResManager>.Instance.LoadSprits("store/" + str + "1");
            capsuleBelowImg.sprite = Singleton<StackBall_ResManager>.Instance.LoadSprits("store/" + str + "2");

            MonoSingleton<TimersManager>.Instance.SetTimer(this, 0.7f, () =>
            {
                balls.GetComponent<Animator>().SetBool("isStart", false);
                twist.transform.localRotation = Quaternion.Euler(0, 0, 0);
                // Result 0 adds 10 diamonds, 1 adds 3 revive cards, and 2 adds 20 diamonds. Result
                // 3 changes no data here, because StackBall_GetPrizePanel applies the income
                // doubling in its own OnEnable. typeID must be set before getPanel is activated
                // below.
                int result = randRate(new int[] { 30, 20, 20,30 }, 100);
                print(result + "扭蛋 得结果");
                switch (result)
                {
                    case 0:
                        data.diamondCount += 10;
                        getPanel.GetComponent<StackBall_GetPrizePanel>().typeID = 0;
                        break;
                    case 1:
                        data.resurrectionPropsCount += 3;
                        getPanel.GetComponent<StackBall_GetPrizePanel>().typeID = 1;
                        Debug.Log(getPanel.GetComponent<StackBall_GetPrizePanel>().typeID);
                        break;
                    case 2:
                        data.diamondCount += 20;
                        getPanel.GetComponent<StackBall_GetPrizePanel>().typeID = 2;
                        Debug.Log(getPanel.GetComponent<StackBall_GetPrizePanel>().typeID);
                        break;
                    case 3:
                        getPanel.GetComponent<StackBall_GetPrizePanel>().typeID = 3;
                        Debug.Log(getPanel.GetComponent<StackBall_GetPrizePanel>().typeID);
                        break;                   
                    default:
                        print("默认");
                        break;
                }
                getPanel.SetActive(true);
            });

        });
    }
    /// <summary>
    /// 抽取几率
    /// </summary>
    /// <param name="rate"></param>
    /// <param name="total"></param>
    /// <returns></returns>
    public static int randRate(int[] rate, int total)
    {
        // The int overload excludes its upper bound, so num ranges from 0 to total inclusive.
        // Weights are subtracted in order, and the first index that brings num to zero or below is
        // returned. With {30, 20, 20, 30} and total 100: num 0 to 30 gives 0, 31 to 50 gives 1, 51
        // to 70 gives 2, and 71 to 100 gives 3. The final return 0 is reached only when num
        // exceeds the sum of the weights.
        int num = UnityEngine.Random.Range(0, total + 1); //随机产生一个随机数
        for (int i = 0; i < rate.Length; ++i)
        {
            num = num - rate[i];
            if (num <= 0)
            {
                return i;
            }
        }
        //如果没有数值，默认返回0
        return 0;
    }

    private void ClosePanelClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        this.gameObject.SetActive(false);
    }
}
