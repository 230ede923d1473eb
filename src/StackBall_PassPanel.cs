/*
 * Runs the level-cleared panel. Each time it is enabled, it refreshes the level, best score and
 * diamond texts, opens one ad, and shows the video button only when another ad is ready. The plain
 * next button awards 2 diamonds, and the video button awards 6 after a rewarded close. Both fly a
 * diamond icon to the game panel's counter over one second, then add and save the diamonds, hide
 * the panel and restart the game as a win. The back button opens an ad, clears the current count
 * and loads the main scene.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class StackBall_PassPanel : MonoBehaviour
{
    public Text currentLvTxt;
    public Text countTxt;
    public Text maxScoreTxt;
    public Text diaCount;

    public Text txtGetDiaCount;
    public Button nextBtn;
    public Button videoNextBtn;
    public Button shareBtn;
    public Button backBtn;
    public Transform diamondImg;
    public Transform imgLightBg;
    StackBall_GameData data;
    void Awake()
    {
        nextBtn.onClick.AddListener(StartNextGame);
        videoNextBtn.onClick.AddListener(GetMoreDiaByVideo);
        backBtn.onClick.AddListener(ReturnMainScene);


    }

    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;

        // Buttons are re-enabled on every opening because both reward paths disable them until the
        // panel closes.
        nextBtn.interactable = true;
        videoNextBtn.interactable = true;
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[17]);

        diamondImg.gameObject.SetActive(false);
        currentLvTxt.text = data.currentLv.ToString();
        maxScoreTxt.text = maxScoreTxt.text = "最佳分数:"+data.maxScore.ToString();
        diaCount.text = data.diamondCount.ToString();

        countTxt.text = Singleton<StackBall_DataManager>.Instance.currentCount.ToString();
        // The video button and its pulse appear only if the rewarded ad is ready when the panel
        // opens; readiness is not checked again later.
        if (welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[4]))
        {
            videoNextBtn.gameObject.SetActive(true);

            PlayTweenToSmall();
        }
        else
        {
            videoNextBtn.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    void StartNextGame()
    {
        AudioManager.Instance.PlaySound(21);
        diamondImg.gameObject.SetActive(true);
        txtGetDiaCount.text = "x" + 2;
        diamondImg.transform.position = nextBtn.transform.position;
        // Both buttons are disabled before the tween so a second click cannot start another reward
        // while the icon is flying.
        nextBtn.interactable = false;
        videoNextBtn.interactable = false;
        AudioManager.Instance.PlaySound(18);
        diamondImg.transform.DOMove(MonoSingleton<StackBall_GamePanel>.Instance.diaCount.transform.position, 1).SetEase(Ease.InOutCirc).OnComplete(() =>
        {

            //发放奖励

            diamondImg.gameObject.SetActive(false);
            // Diamonds are added and saved only when the tween completes. The panel then hides
            // itself before the game restarts.
            data.diamondCount += 2;
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            diaCount.text = data.diamondCount.ToString();
            gameObject.SetActive(false);
            MonoSingleton<StackBall_GameManager>.Instance.OnReStartGame(EndGameType.Win);
        });

    }

    void GetMoreDiaByVideo()
    {
        AudioManager.Instance.PlaySound(21);

        //通知广告播放完成回调
        welvabex.OpenAdResultCallback openAdResultCallback = (isSucces) =>
        {

            // A failed open only shows a toast. The buttons stay enabled, so the player can try
            // again or take the plain reward.
            if (!isSucces)
            {
                welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };

        //广告关闭回调
        welvabex.OnAdCloseCallback onAdCloseCallback = (isReward) =>
        {
            // A close without reward does nothing. With a reward, the same flight as the plain
            // button runs with 6 diamonds.
            if (isReward)
            {
                diamondImg.gameObject.SetActive(true);
                txtGetDiaCount.text = "x" + 6;
                diamondImg.transform.position = nextBtn.transform.position;
                nextBtn.interactable = false;
                videoNextBtn.interactable = false;
                AudioManager.Instance.PlaySound(18);
                diamondImg.transform.DOMove(MonoSingleton<StackBall_GamePanel>.Instance.diaCount.transform.position, 1).SetEase(Ease.InOutCirc).OnComplete(() =>
                {

                    //发放奖励

                    diamondImg.gameObject.SetActive(false);
                    data.diamondCount += 6;
                    Singleton<StackBall_DataManager>.Instance.SaveByJson();
                    diaCount.text = data.diamondCount.ToString();
                    gameObject.SetActive(false);
                    MonoSingleton<StackBall_GameManager>.Instance.OnReStartGame(EndGameType.Win);
                });
            }
        };
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[4], openAdResultCallback, onAdCloseCallback);
    }



    void ReturnMainScene()
    {
        AudioManager.Instance.PlaySound(21);
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[1]);
        // The current count is cleared before leaving so the main scene starts without this run's
        // count.
        Singleton<StackBall_DataManager>.Instance.currentCount = 0;
        SceneManager.LoadScene("StackBall_MainScence");
    }
    private void OnDisable()
    {
        // Stops the endless pulse loop, which would otherwise keep creating new tweens on the
        // button after the panel hides.
        videoNextBtn.transform.DOKill();
    }
    private void Update()
    {
        // Spins the light background at 30 degrees per second, scaled by frame time.
        imgLightBg.transform.Rotate(Vector3.forward * 30 * Time.deltaTime);
    }


    /// <summary>
    /// 播放正向动画
    /// </summary>
    public void PlayTweenToBig()
    {
        // PlayTweenToBig and PlayTweenToSmall start each other on completion. This pulses the
        // button between 0.85 and full scale every 1.5 seconds until DOKill breaks the chain.
        videoNextBtn.transform.DOScale(1, 1.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            PlayTweenToSmall();
        }).Play();
    }
    /// <summary>
    /// 播放反向动画
    /// </summary>
    public void PlayTweenToSmall()
    {

        videoNextBtn.transform.DOScale(0.85f, 1.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            PlayTweenToBig();
        }).Play();

    }
}
