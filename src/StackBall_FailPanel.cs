/*
 * Shows the level-failed screen. On enable, it copies the game panel's progress fill and awards 0,
 * 1 or 2 diamonds by which third the fill reached. It also opens the ad at AdList[2] with no
 * callbacks. If AdList[4] is ready, a pulsing triple-reward button appears. Both claim paths
 * disable both buttons, fly a diamond icon to the game panel's counter, add the diamonds, save,
 * close the panel and restart with EndGameType.Fail. With zero diamonds, they restart straight
 * away.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StackBall_FailPanel : MonoSingleton<StackBall_FailPanel>
{

    public Text txtCurrentLv1;
    public Text txtCurrentLv2;
    public Text txtNextLv;
    public Text txtGetDiamond;
    public Text txtGetDiamond2;
    public Image imgLvSld;

    public Button btnSanBei;
    public Button btnLingQu;
    public Button helpBtn;

    public Transform imgLightBg;
    public Transform imgDiamond;

    StackBall_GameData data;
    int[] adsCount = { 0, 1, 2 };
    /// <summary>
    /// Base reward set in OnEnable; the triple button pays this times 3.
    /// </summary>
    public int getDiamondCount;

    private void OnEnable()
    {
        btnLingQu.interactable = true;
        btnSanBei.interactable = true;
        imgDiamond.gameObject.SetActive(false);

        data = StackBall_DataManager.Instance.data;
        txtCurrentLv1.text = data.currentLv.ToString();
        txtCurrentLv2.text = data.currentLv.ToString();
        txtNextLv.text = (data.currentLv + 1).ToString();
        imgLvSld.fillAmount = StackBall_GamePanel.Instance.imgLvSld.fillAmount;

        // Example: fill 0.33 gives 0, 0.5 gives 1 and 0.7 gives 2. With the triple button, 2
        // becomes 6.
        if (StackBall_GamePanel.Instance.imgLvSld.fillAmount <= 0.33f)
        {
            getDiamondCount = 0;
        }
        else if (StackBall_GamePanel.Instance.imgLvSld.fillAmount > 0.33f && StackBall_GamePanel.Instance.imgLvSld.fillAmount <= 0.66f)
        {
            getDiamondCount = 1;
        }
        else
        {
            getDiamondCount = 2;
        }

        txtGetDiamond.text = "X" + getDiamondCount;

        welvabex.LyAds.openAd(Const.Instance.AdList[2]);

        if (welvabex.LyAds.isAdReady(Const.Instance.AdList[4]))
        {
            btnSanBei.gameObject.SetActive(true);
            // Starts an endless shrink-and-grow loop that only the DOKill in OnDisable stops.
            PlayTweenToSmall();
        }
        else
        {
            btnSanBei.gameObject.SetActive(false);
        }

    }

    private void Start()
    {
        btnSanBei.onClick.AddListener(BtnSanBeiClick);
        btnLingQu.onClick.AddListener(BtnLingQu);
        helpBtn.onClick.AddListener(HelpBtnClick);
    }

    void BtnSanBeiClick()
    {
        AudioManager.Instance.PlaySound(21);
        // Both claim paths reset the data manager's currentCount before paying out.
        StackBall_DataManager.Instance.currentCount = 0;
        welvabex.OpenAdResultCallback adResultCallback = delegate (bool isSuccess)
        {
            if (!isSuccess)
            {
                welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        welvabex.OnAdCloseCallback adCloseCallback = delegate (bool isRewarded)
        {
            if (isRewarded)
            {
                imgDiamond.gameObject.SetActive(true);
                txtGetDiamond2.text = "x" + getDiamondCount * 3;
                imgDiamond.transform.position = btnSanBei.transform.position;
                btnSanBei.interactable = false;
                btnLingQu.interactable = false;
                // A zero reward skips the fly animation and restarts at once, with no diamonds
                // added.
                if (getDiamondCount == 0)
                {
                    gameObject.SetActive(false);
                    StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
                    return;
                }
                AudioManager.Instance.PlaySound(18);
                imgDiamond.transform.DOMove(StackBall_GamePanel.Instance.diaCount.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(() =>
                {
                    // Diamonds are added only when the fly tween completes, and the restart
                    // follows in the same callback.
                    data.diamondCount += getDiamondCount * 3;
                    StackBall_DataManager.Instance.SaveByJson();
                    gameObject.SetActive(false);
                    StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
                });
            }
        };
        welvabex.LyAds.openAd(Const.Instance.AdList[4], adResultCallback, adCloseCallback);
    }

    void BtnLingQu()
    {
        AudioManager.Instance.PlaySound(21);
        StackBall_DataManager.Instance.currentCount = 0;
        imgDiamond.gameObject.SetActive(true);
        txtGetDiamond2.text = "x" + getDiamondCount;
        imgDiamond.transform.position = btnLingQu.transform.position;
        btnLingQu.interactable = false;
        btnSanBei.interactable = false;
        if (getDiamondCount == 0)
        {
            gameObject.SetActive(false);
            StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
            return;
        }
        AudioManager.Instance.PlaySound(18);
        imgDiamond.transform.DOMove(StackBall_GamePanel.Instance.diaCount.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            imgDiamond.gameObject.SetActive(false);
            data.diamondCount += getDiamondCount;
            StackBall_DataManager.Instance.SaveByJson();
            gameObject.SetActive(false);
            StackBall_GameManager.Instance.OnReStartGame(EndGameType.Fail);
        });
    }

    void HelpBtnClick()
    {
        AudioManager.Instance.PlaySound(21);
    }

    private void OnDisable()
    {
        // This kills the pulse loop; otherwise the mutually scheduling tweens would keep running
        // on the hidden button.
        btnSanBei.transform.DOKill();
    }

    private void Update()
    {
        // Spins the light background at 30 degrees per second around Z, independent of frame rate.
        imgLightBg.transform.Rotate(Vector3.forward * 30 * Time.deltaTime);
    }

    public void PlayTweenToBig()
    {
        // PlayTweenToBig and PlayTweenToSmall start each other on completion, giving a 1.5-second
        // swing between scales 0.85 and 1.
        btnSanBei.transform.DOScale(1f, 1.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            PlayTweenToSmall();
        }).Play();
    }

    public void PlayTweenToSmall()
    {
        btnSanBei.transform.DOScale(0.85f, 1.5f).SetEase(Ease.InOutCirc).OnComplete(() =>
        {
            PlayTweenToBig();
        }).Play();
    }
    protected override void Init()
    {

    }

    protected override void UnInit()
    {

    }

}
