/*
 * Seven-day sign-in panel that grants diamonds for each day, at the base amount by a plain tap or
 * tripled through a rewarded ad. GameSign tracks the sign-in state per mode id. OnEnable enables
 * the buttons only if today still needs a sign-in. CheckItemStatus reads the streak, resets it
 * after a full week or a missed day, and marks the matching day items. A successful sign flies a
 * diamond image to the main panel's money text. Only when that tween finishes are the diamonds
 * added, the data saved and the streak display refreshed.
 */
using DG.Tweening;
using welvabex;
using UnityEngine;
using UnityEngine.UI;

public class StackBall_SignPanel : MonoBehaviour
{
    /// <summary>
    /// Diamond reward per streak position, indexed by the streak count before today's sign-in: with
    /// 2 days already signed, the next sign gives diaCount[2] = 40, or 120 through the ad.
    /// </summary>
    private int[] diaCount = new int[] { 20, 30, 40, 50, 60, 70, 80 };
    public Transform[] items;
    public Button closeBtn;         //关闭按钮
    public Button signBtn;          //直接签到按钮
    public Button signByAdsBtn;     //广告签到按钮
    public GameObject imgDiamond; //签到获得钻石的图片
    StackBall_GameData data;

    /// <summary>
    /// Streak length as reported by GameSign; a reading of -1 means it could not be fetched, and
    /// sign-in is blocked.
    /// </summary>
    public int continuousSignTimes;

    private void OnEnable()
    {
        // Removing before adding keeps exactly one listener per button, even though OnEnable runs
        // every time the panel opens.
        signBtn.onClick.RemoveListener(SignClick);
        signBtn.onClick.AddListener(SignClick);
        signByAdsBtn.onClick.RemoveListener(SignByAdsClick);
        signByAdsBtn.onClick.AddListener(SignByAdsClick);
        closeBtn.onClick.RemoveListener(ClosePanelClick);
        closeBtn.onClick.AddListener(ClosePanelClick);

        data = Singleton<StackBall_DataManager>.Instance.data;
        imgDiamond.SetActive(false);

        //判断广告是否准备好 
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[3]))
        {
            signByAdsBtn.gameObject.SetActive(true);
        }
        else
        {
            signByAdsBtn.gameObject.SetActive(false);
        }

        //判断今天是否签到过了
        if (GameSign.isNeedSign(Singleton<Const>.Instance.modeId))
        {
            //没签到过
            signBtn.interactable = true;
            signByAdsBtn.interactable = true;
        }
        else
        {
            //签到过了
            Debug.Log("111");
            signBtn.interactable = false;
            signByAdsBtn.interactable = false;
        }

        // Runs after the need-sign check, so a failed streak read can still turn both buttons off.
        CheckItemStatus();
    }
    /// <summary>
    ///  根据连续签到天数更新界面
    /// </summary>
    private void CheckItemStatus()
    {
        continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
        Debug.Log(continuousSignTimes);
        if (continuousSignTimes == -1)
        {
            signBtn.interactable = false;
            signByAdsBtn.interactable = false;
            Debug.Log("Can't acquire continuous signTimes! SignIn forbidden.");
            return;
        }

        // A completed week that still needs today's sign-in starts over: the streak is reset and
        // read again, with the same -1 check as above.
        if (continuousSignTimes >= 7 && GameSign.isNeedSign(Singleton<Const>.Instance.modeId))
        {  //连续签到七天后，下次签到时签到次数需要归零重新计算
            GameSign.resetSignNum(Singleton<Const>.Instance.modeId);
            continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
            if (continuousSignTimes == -1)
            {
                signBtn.interactable = false;
                signByAdsBtn.interactable = false;
                Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
                return;
            }
        }

        // More than one day between the last and current sign-in breaks the streak, so it is reset
        // and reread the same way.
        if (GameSign.getLastAndCurrentIntervalSignDay(Singleton<Const>.Instance.modeId) > 1)
        {  //距离上次签到超过一天，签到次数需要进行重置
            GameSign.resetSignNum(Singleton<Const>.Instance.modeId);
            continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
            if (continuousSignTimes == -1)
            {
                signBtn.interactable = false;
                signByAdsBtn.interactable = false;
                Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
                return;
            }
        }

        // Marks the first continuousSignTimes items as signed (child 0 plus the check mark at
        // child 5) and clears the rest: a streak of 3 marks items 0, 1 and 2.
        for (int i = 0; i < items.Length; i++)
        {
            //反映连续签到天数对应的item
            if (i < continuousSignTimes)
            {
                items[i].GetChild(0).gameObject.SetActive(true); //显示已签到标记
                items[i].GetChild(5).gameObject.SetActive(true); //显示√
            }
            else
            {
                items[i].GetChild(0).gameObject.SetActive(false);
                items[i].GetChild(5).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 签到按钮点击
    /// </summary>
    void SignClick()
    {
        AudioManager.Instance.PlaySound(21);
        // retCode 0 is success, -1 a network error and 1 a refused sign-in; any other code does
        // nothing.
        GameSign.SignCallback signListener = delegate (int retCode)
        {
            if (retCode == 0)
            {
                imgDiamond.SetActive(true);
                imgDiamond.transform.position = signBtn.transform.position;
                // Both buttons are locked at once, so the reward cannot be claimed again while the
                // tween runs.
                signBtn.interactable = false;
                signByAdsBtn.interactable = false;
                AudioManager.Instance.PlaySound(18);
                imgDiamond.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, 0.7f).SetEase(Ease.InOutCirc).OnComplete(()=> {
                    // continuousSignTimes still holds the count from before this sign-in, because
                    // it is only reread in the CheckItemStatus call that follows.
                    data.diamondCount += diaCount[continuousSignTimes];
                    Singleton<StackBall_DataManager>.Instance.SaveByJson();
                    imgDiamond.SetActive(false);
                    CheckItemStatus();
                }); ;
            }
            else if (retCode == -1)
            {
                Debug.Log("Network Error. Sign in FAILED!");
                GaltaBex.showToast("网络异常，签到失败");
            }
            else if (retCode == 1)
            {
                Debug.Log("Sign in FAILED!");
                GaltaBex.showToast("签到失败");
            }
        };
        GameSign.sign(Singleton<Const>.Instance.modeId, signListener);
    }

    /// <summary>
    /// 广告签到
    /// </summary>
    void SignByAdsClick()
    {
        AudioManager.Instance.PlaySound(21);
        OpenAdResultCallback onOpen = delegate (bool isSucces)
        {
            if (!isSucces)
            {
                //无法拉取视频 toast提示播放视频失败 
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
            else
            {
                // Music is muted while the ad plays and set back to 1 when it closes, whether or
                // not the reward was earned.
                AudioManager.Instance.ChangeMusicVolume(0);
            }
        };
        OnAdCloseCallback onClose = delegate (bool isReward)
        {
            AudioManager.Instance.ChangeMusicVolume(1);
            if (isReward)
            {
                //完整看完视频
                GameSign.sign(Singleton<Const>.Instance.modeId, delegate (int retCode)
                {
                    if (retCode == 0)
                    {
                        imgDiamond.SetActive(true);
                        imgDiamond.transform.position = signBtn.transform.position;
                        signBtn.interactable = false;
                        signByAdsBtn.interactable = false;
                        AudioManager.Instance.PlaySound(18);
                        imgDiamond.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, 0.7f).SetEase(Ease.InOutCirc).OnComplete(() => {
                            data.diamondCount += diaCount[continuousSignTimes]*3;
                            Singleton<StackBall_DataManager>.Instance.SaveByJson();
                            imgDiamond.SetActive(false);
                            CheckItemStatus();
                        });
                    }
                    else if (retCode == -1)
                    {
                        Debug.Log("Network Error. Sign in FAILED!");
                        GaltaBex.showToast("网络异常，签到失败");
                    }
                    else if (retCode == 1)
                    {
                        Debug.Log("Sign in FAILED!");
                        GaltaBex.showToast("签到失败");
                    }
                });                   
                
            }


        };
        LyAds.openAd(Singleton<Const>.Instance.AdList[3], onOpen, onClose);
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    void ClosePanelClick()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }
}
