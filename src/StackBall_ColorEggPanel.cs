/*
 * Shows a panel offering a found ball: take it at BallLv, or watch a rewarded ad to take it two
 * levels higher. The caller must set BallLv and BallIndex before enabling the panel, because
 * OnEnable reads them to load both sprites and labels. Both choices hand the level and BallIndex
 * to the main panel's GetBall and then close the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackBall_ColorEggPanel : MonoSingleton<StackBall_ColorEggPanel>
{
    public Button closeBtn;
    public Button getBallBtn;
    public Button lvUpBallbtn;

    public Image ball1;
    public Image ball2;

    /// <summary>
    /// Ball level on offer. The sprite list must hold an entry at BallLv + 2 for the upgrade
    /// preview.
    /// </summary>
    public int BallLv;

    /// <summary>
    /// Passed unchanged to GetBall with either level.
    /// </summary>
    public int BallIndex;

    public Text txtCurrentLv;

    public Text txtNext2Lv;

    private void Awake()
    {
        closeBtn.onClick.AddListener(ClosePanel);
        getBallBtn.onClick.AddListener(GetBall);
        lvUpBallbtn.onClick.AddListener(LevelUpBall);
    }

    private void OnEnable()
    {
        ball1.sprite = StackBall_ResManager.Instance.LoadBallSprits()[BallLv];
        ball2.sprite = StackBall_ResManager.Instance.LoadBallSprits()[BallLv + 2];
        txtCurrentLv.text = BallLv.ToString();
        txtNext2Lv.text = (BallLv + 2).ToString();

        // The upgrade button shows only if an ad is ready when the panel opens.
        if (welvabex.LyAds.isAdReady(Const.Instance.AdList[9]))
        {
            lvUpBallbtn.gameObject.SetActive(true);
        }
        else
        {
            lvUpBallbtn.gameObject.SetActive(false);
        }
    }

    void GetBall()
    {
        AudioManager.Instance.PlaySound(21);
        StackBall_MainPanel.Instance.GetBall(BallLv, BallIndex);
        gameObject.SetActive(false);
    }

    void LevelUpBall()
    {
        AudioManager.Instance.PlaySound(21);
        welvabex.OpenAdResultCallback adResultCallback = delegate (bool isSuccess)
        {
            if (!isSuccess)
            {
                welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        welvabex.OnAdCloseCallback adCloseCallback = delegate (bool isRewarded)
        {
            // The ball is granted and the panel closes only when the ad reports a reward; a closed
            // ad with no reward leaves the panel open.
            if (isRewarded)
            {
                StackBall_MainPanel.Instance.GetBall(BallLv + 2, BallIndex);
                gameObject.SetActive(false);
            }
        };
        welvabex.LyAds.openAd(Const.Instance.AdList[9], adResultCallback, adCloseCallback);
    }

    void ClosePanel()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }


    protected override void Init()
    {

    }

    protected override void UnInit()
    {

    }


}
