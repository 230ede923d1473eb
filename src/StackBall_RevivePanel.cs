/*
 * Shows the revive offer after a failed run, with a ten-second real-time countdown that takes the
 * no-revive path when it reaches zero. Reviving spends a stored revive prop when one is owned and
 * otherwise plays a rewarded video; either way the game manager is asked to revive. Declining
 * either restarts the game as a failure or opens the fail panel, depending on how far the game
 * panel's level bar had filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class StackBall_RevivePanel : MonoBehaviour
{

    public Button reviveBtn;
    public Button noReviveBtn;
    public GameObject FailPanel;
    //进度条的转圈动画
    public GameObject imgQuan;
    public Text JiShiTxt;
    public Text currentLvTxt;
    public Text currentLvTxt2;
    public Text nextLvTxt;
    public Text maxScoreTxt;
    public Image imgLvSld;
    StackBall_GameData data;
    private void OnEnable()
    {

        data = Singleton<StackBall_DataManager>.Instance.data;

        currentLvTxt.text = data.currentLv.ToString();
        currentLvTxt2.text = data.currentLv.ToString();
        nextLvTxt.text = (data.currentLv +1).ToString();
        maxScoreTxt.text = "最佳分数:"+ data.maxScore.ToString();
        // The bar copies the game panel's fill at the moment the panel opens.
        imgLvSld.fillAmount = MonoSingleton<StackBall_GamePanel>.Instance.imgLvSld.fillAmount;
        // The ring spins one full turn per second at constant speed, forever, until OnDisable
        // kills the tween.
        imgQuan.transform.DORotate(new Vector3(0, 0, -360),1,RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
        // Resetting the timer before starting the coroutine gives every opening a fresh ten
        // seconds.
        time = 10;
        StartCoroutine("JiShi");

        // Child 1 of the revive button is shown when a prop is owned; child 0 is shown when a
        // video is needed.
        if (data.resurrectionPropsCount>0)
        {
            reviveBtn.transform.GetChild(0).gameObject.SetActive(false);
            reviveBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            reviveBtn.transform.GetChild(1).gameObject.SetActive(false);
            reviveBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        imgQuan.transform.DOKill();
    }

    void Start()
    {
        reviveBtn.onClick.AddListener(ReviveBtnClick);
        noReviveBtn.onClick.AddListener(NoReviveBtnClick);
    }

   

    void Update()
    {

    }
    int time=10;
    /// <summary>
    /// WaitForSecondsRealtime keeps counting even while the game's time scale is paused. Ten
    /// one-second steps take the text from 10 to 0, and at 0 the coroutine stops itself and
    /// declines the revive.
    /// </summary>
    IEnumerator JiShi()
    {
        JiShiTxt.text = time.ToString();
        while (time>=0)
        {
            yield return new WaitForSecondsRealtime( 1);
            time--;
            JiShiTxt.text = time.ToString();
            if (time==0)
            {
                StopCoroutine("JiShi");
                NoReviveBtnClick();
            }

           
        }
        

    }
    /// <summary>
    /// 复活
    /// </summary>
    void ReviveBtnClick()
    {
        // The countdown is stopped first so it cannot decline the revive while the choice is being
        // handled, including while a video plays.
        StopCoroutine("JiShi");
        AudioManager.Instance.PlaySound(21);
        //判断是否有道具
        if (data.resurrectionPropsCount > 0)
        {
            // The prop is spent and saved before the game manager revives.
            data.resurrectionPropsCount -= 1;
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            Debug.Log(data.resurrectionPropsCount);
            MonoSingleton<StackBall_GameManager>.Instance.OnRiviveGame();
        }
        else
        {
            //广告播放完成回调
            welvabex.OpenAdResultCallback openAdResultCallback = (isSuccess) =>
            {
                if (isSuccess)
                {
                    welvabex.LyAnalytics.eventNum("count_video_num");
                    // Music is muted once the video opens. It is restored to full volume on close,
                    // whether or not the video was rewarded.
                    AudioManager.Instance.ChangeMusicVolume(0);
                }
                else
                {
                    welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
                }

            };
            //广告关闭回调
            welvabex.OnAdCloseCallback onAdCloseCallback = (isRewarded) =>
            {
                Debug.Log("onAdCloseCallback 1111111");
                AudioManager.Instance.ChangeMusicVolume(1);
                if (isRewarded)
                {

                    MonoSingleton<StackBall_GameManager>.Instance.OnRiviveGame();
                }
                else
                {
                    // Without a reward only a toast is shown; the countdown stays stopped and the
                    // panel stays open.
                    welvabex.GaltaBex.showToast("需要看完视频才能复活");
                }
            };
            welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[5], openAdResultCallback, onAdCloseCallback);
          
        }
    }
    void NoReviveBtnClick()
    {
        AudioManager.Instance.PlaySound(21);
        // Below a third of the level bar, for example at 0.2, the game restarts as a failure. At
        // 0.33 or more, the fail panel is shown instead.
        if (MonoSingleton<StackBall_GamePanel>.Instance.imgLvSld.fillAmount < 0.33f)
        {
            gameObject.SetActive(false);
            MonoSingleton<StackBall_GameManager>.Instance.OnReStartGame(EndGameType.Fail);
        }
        else
        {
            FailPanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
