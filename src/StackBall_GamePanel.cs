/*
 * Drives the in-game HUD. Each time the panel is enabled, it reloads the shared StackBall_GameData
 * from StackBall_DataManager and resets the score, level, diamond, revive-card and best-score
 * texts. It also zeroes the level and invincibility fills, hides the fly image and its children,
 * and shows the revive-card button only when that rewarded ad is ready. Update watches the level
 * fill and reveals the fly image once per enable. The button handlers either grant revive cards
 * through a rewarded ad or leave for the main scene, and OpenHongBao configures and opens the
 * red-packet panel when its ad is ready.
 */
using DG.Tweening;
using welvabex;
using Timers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏面板类
/// </summary>
public class StackBall_GamePanel : MonoSingleton<StackBall_GamePanel>
{
    public Text txtCurrentScore;                    //当前分数
    public Text txtCurrentLv;                       //当前等级
    public Text txtNextLv;                          //下一等级
    public Text txtMaxScore;                        //最佳分数
    public Text diaCount;                           //钻石数量
    public Text fuhuokaCount;                       //复活次数
    public GameObject imgSld;                       //进度条小球
    public GameObject imgStartTip;                  //开始提示
    public Image invincibleImg;                     //无敌图片
    public Button backBtn;                          //跳过按钮
    public Button getCardBtn;                       //领取复活卡按钮
    public Image imgLvSld;                          //等级滑动条
    public GameObject flyImg;                       //飞行图片
    public GameObject HongBaoUI;                    //红包界面

    /// <summary>
    /// Set true on every enable and cleared in Update once the fly image is shown, so the reveal
    /// happens at most once per enable even if the fill stays above 0.7.
    /// </summary>
    private bool isShowFlyImg = true;
    private bool isShow = true;
    private StackBall_GameData data;
    /// <summary>
    /// Listeners are added here rather than in OnEnable, so re-enabling the panel does not register
    /// them again.
    /// </summary>
    protected override void Init()
    {
        backBtn.onClick.AddListener(BackMainScence);
        getCardBtn.onClick.AddListener(GetCardByVideo);
    }
    private void OnEnable()
    {
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[0]);
        isShowFlyImg = true;
        isShow = true;
        // The data reference is refreshed on every enable, and every handler below reads and
        // writes this same manager-owned object.
        data = Singleton<StackBall_DataManager>.Instance.data;
        txtCurrentScore.text = "" + 0;
        txtCurrentLv.text = "" + data.currentLv;
        txtNextLv.text = "" + (data.currentLv + 1);
        diaCount.text = data.diamondCount.ToString();
        fuhuokaCount.text = "X" + data.resurrectionPropsCount;
        Debug.Log(data.resurrectionPropsCount);
        // Both fills start empty; the 0.7 threshold check in Update relies on imgLvSld being reset
        // here.
        imgLvSld.fillAmount = 0;
        invincibleImg.fillAmount = 0;
        txtMaxScore.text = "最佳成绩:" + data.maxScore;
        flyImg.SetActive(false);
        flyImg.transform.GetChild(0).gameObject.SetActive(false);
        flyImg.transform.GetChild(1).gameObject.SetActive(false);
        flyImg.transform.GetChild(2).gameObject.SetActive(false);
        // The revive-card button is shown only if the ad at AdList[15] is loaded at enable time;
        // readiness is not rechecked while the panel stays open.
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[15]))
        {
            getCardBtn.gameObject.SetActive(true);
        }
        else
        {
            getCardBtn.gameObject.SetActive(false);
        }
    }
	private void Update()
	{
        // Example: if fillAmount goes from 0.65 to 0.72 in one frame, the fly image and its first
        // child turn on, and the cleared flag blocks a repeat until the next OnEnable.
        if (imgLvSld.fillAmount >= 0.7 && !flyImg.activeInHierarchy && isShowFlyImg)
        {
            flyImg.SetActive(true);
            flyImg.transform.GetChild(0).gameObject.SetActive(true);
            isShowFlyImg = false;
        }
	}
    private void GetCardByVideo()
    {
        AudioManager.Instance.PlaySound(21, 1f);
        // A failed open only shows a toast; the reward is granted solely in onClose when isReward
        // is true.
        OpenAdResultCallback openAdResult = (isSucces) =>
        {
            if (!isSucces)
            {
                //广告失败
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        OnAdCloseCallback onClose = (isReward) =>
        {
            if (isReward)
            {
                // Each rewarded view adds two revive cards, refreshes the counter in the same
                // X-prefixed form used by OnEnable, and saves immediately.
                data.resurrectionPropsCount += 2;
                fuhuokaCount.text = "X" + data.resurrectionPropsCount;
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
            }
        };
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[15], openAdResult, onClose);
    }
    /// <summary>
    /// 返回主场景
    /// </summary>
    private void BackMainScence()
    {
        AudioManager.Instance.PlaySound(21, 1f);
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
        // The run counter is zeroed before the main scene is loaded by name; that name must match
        // a scene included in the build.
        Singleton<StackBall_DataManager>.Instance.currentCount = 0;
        UnityEngine.SceneManagement.SceneManager.LoadScene("StackBall_MainScence");
    }

    /// <summary>
    /// Does nothing unless the ad at AdList[16] is ready. Only the four listed HongBaoType values
    /// are copied onto HongBaoPanel.type, so any other value leaves the previous type in place.
    /// OpenTips(index) runs before isGameOver and panel are assigned, and the panel is activated
    /// last.
    /// </summary>
    public void OpenHongBao(HongBaoType type, int index, bool isGameOver = false, GameObject panel = null)
    {
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]))
        {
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

            HongBaoUI.GetComponent<HongBaoPanel>().OpenTips(index);
            HongBaoUI.GetComponent<HongBaoPanel>().isGameOver = isGameOver;
            if (panel != null)
            {
                Debug.Log(panel.name);
            }
            HongBaoUI.GetComponent<HongBaoPanel>().panel = panel;
            HongBaoUI.SetActive(true);
        }

    }
    //反初始化
    protected override void UnInit()
    {

    }



}
