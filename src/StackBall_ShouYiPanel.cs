/*
 * Panel for buying a timed speed boost, either by spending 20 diamonds or by watching a rewarded
 * ad. Both paths set the boost multiplier on GameDataCol to 2 and push its end time 60 seconds
 * out. They then save and ask the main panel to refresh. OnEnable shows the video button only when
 * the ad slot is ready and resets the countdown text, and Update rewrites the text each frame
 * while the end time is still ahead of Time.time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using welvabex;
using PathologicalGames;

public class StackBall_ShouYiPanel : MonoBehaviour
{
    public Button closeBtn;                 //按钮-关闭界面
    public Button btnDiamondJiaBei;         //按钮-钻石加倍
    public Button btnVideoJiaBei;           //按钮-视频加倍
    public Slider timeSld;                  //时间Slider
    public Text timeTxt;                    //时间Txt
    StackBall_GameData data;
    void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;

        //判断广告是否准备好 

        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[7]))
        {
            btnVideoJiaBei.gameObject.SetActive(true);
        }
        else
        {
            btnVideoJiaBei.gameObject.SetActive(false);
        }
        timeTxt.text = FormatTwoTime(0);
    }
    void Start()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
        btnDiamondJiaBei.onClick.AddListener(BtnDiamondJiaBeiClick);
        btnVideoJiaBei.onClick.AddListener(BtnVideoJiaBeiClick);
    }
    /// <summary>
    /// 格式化计时器
    /// </summary>
    /// <param name="totalSeconds"></param>
    /// <returns></returns>
    public string FormatTwoTime(int totalSeconds)
    {
        // Splits whole seconds into minutes and leftover seconds, each padded to two digits: 125
        // gives 2 and 5, formatted as "02:05", and 600 gives "10:00". Minutes are not capped, so
        // 6000 gives "100:00".
        int totalMinute = totalSeconds / 60;
        string showMinute;
        if (totalMinute < 10f)
        {
            showMinute = "0" + totalMinute;
        }
        else
        {
            showMinute = totalMinute.ToString();
        }

        int resultSeconds = totalSeconds - (totalMinute * 60);
        string showSeconds;
        if (resultSeconds < 10)
        {
            showSeconds = "0" + resultSeconds;
        }
        else
        {
            showSeconds = resultSeconds.ToString();
        }

        return string.Format("{0}:{1}", showMinute, showSeconds);
    }
    // Update is called once per frame
    void Update()
    {
        // Once the end time passes, the text stops updating and keeps its last value until the
        // next OnEnable resets it to 00:00.
        if (GameDataCol.Instance.JiaSuEndTime > Time.time)
        {
            timeTxt.text = FormatTwoTime((int)(GameDataCol.Instance.JiaSuEndTime - Time.time));
        }
    }

    /// <summary>
    /// 钻石加倍
    /// </summary>
    void BtnDiamondJiaBeiClick()
    {
        AudioManager.Instance.PlaySound(21);
        //检测钻石数量是否足够
        if (data.diamondCount >= 20)
        {
            data.diamondCount -= 20;
            print(GameDataCol.Instance.GetTimeChuo());
            //已经用过X2加倍  那就直接增加时间
            if (GameDataCol.Instance.JiaSuBeiShu_XianShi == 1)
            {
                GameDataCol.Instance.JiaSuEndTime = GameDataCol.Instance.GetTimeChuo() + 60;
            }
            else
            {
                GameDataCol.Instance.JiaSuEndTime += 60;
            }

            GameDataCol.Instance.JiaSuBeiShu_XianShi = 2;
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
        }
        else
        {
            // With fewer than 20 diamonds nothing is spent, and a pooled tip shows entry 1 of the
            // tip list.
            PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(1);
        }
        // Runs on both outcomes, so the main panel shows the current diamonds and boost state
        // either way.
        MonoSingleton<StackBall_MainPanel>.Instance.UptateInfo();

    }

    /// <summary>
    /// 视频加倍
    /// </summary>
    void BtnVideoJiaBeiClick()
    {
        AudioManager.Instance.PlaySound(21);
        // A failed open only shows a toast; the reward logic lives in the close callback and runs
        // only when the ad reports a full view.
        OpenAdResultCallback onOpen = delegate (bool isSuccess)
        {
            if (!isSuccess)
            {
                //无法拉取视频 toast提示播放视频失败 
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        OnAdCloseCallback onClose = delegate (bool isRewarded)
        {
            if (isRewarded)
            {
                //完整看完视频 刷新时间
                if (GameDataCol.Instance.JiaSuBeiShu_XianShi == 1)
                {
                    GameDataCol.Instance.JiaSuEndTime = GameDataCol.Instance.GetTimeChuo() + 60;
                }
                else
                {
                    GameDataCol.Instance.JiaSuEndTime += 60;
                }

                GameDataCol.Instance.JiaSuBeiShu_XianShi = 2;
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
                MonoSingleton<StackBall_MainPanel>.Instance.UptateInfo();
                // Checks the ad slot again after the reward and hides the button if no further ad
                // is ready.
                if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[7]))
                {
                    btnVideoJiaBei.gameObject.SetActive(true);
                }
                else
                {
                    btnVideoJiaBei.gameObject.SetActive(false);
                }
            }

        };
        LyAds.openAd(Singleton<Const>.Instance.AdList[7], onOpen, onClose);
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    void CloseBtnClick()
    {
        AudioManager.Instance.PlaySound(21);

        gameObject.SetActive(false);
    }
}
