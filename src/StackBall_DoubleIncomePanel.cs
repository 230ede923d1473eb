/*
 * Sells a timed income boost, either for 20 diamonds or for a rewarded ad. Both paths apply the
 * same update to GameDataCol. If the multiplier is 1, the end time becomes now + 60. Otherwise the
 * current end time is extended by 60. The multiplier is then set to 5, the data is saved, the UFO
 * button is hidden, the main panel is refreshed and the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackBall_DoubleIncomePanel : MonoBehaviour
{

    float time = 60;
    bool isExecute = true;
    public Button accelerateByDia;
    public Button accelerateByVideo;
    public Button closeBtn;

    public GameObject ufoBtn;

    StackBall_GameData data;

    /// <summary>
    /// Not used by any code in this class.
    /// </summary>
    Timers.Timer timer;

    private void Awake()
    {
        accelerateByDia.onClick.AddListener(AccelerateByDiaClick);
        accelerateByVideo.onClick.AddListener(AccelerateByVideoClick);
        closeBtn.onClick.AddListener(ClosePanel);
    }

    private void OnEnable()
    {
        data = StackBall_DataManager.Instance.data;
        isExecute = true;

        // The ad button shows only if an ad is ready when the panel opens.
        if (welvabex.LyAds.isAdReady(Const.Instance.AdList[6]))
        {
            accelerateByVideo.gameObject.SetActive(true);
        }
        else
        {
            accelerateByVideo.gameObject.SetActive(false);
        }

    }


    void AccelerateByDiaClick()
    {
        AudioManager.Instance.PlaySound(21);
        if (data.diamondCount >= 20)
        {
            data.diamondCount -= 20;

            // A multiplier of 1 means no boost is active, so the timer starts from the current
            // timestamp. Otherwise the purchase stacks. For example, a boost ending at now + 30 is
            // pushed to now + 90.
            if (GameDataCol.Instance.IncomeBeiShu_XianShi == 1)
            {
                GameDataCol.Instance.ShouYiEndTime = GameDataCol.Instance.GetTimeChuo() + 60;
            }
            else
            {
                GameDataCol.Instance.ShouYiEndTime += 60;
            }

            GameDataCol.Instance.IncomeBeiShu_XianShi = 5;

            StackBall_DataManager.Instance.SaveByJson();

            ufoBtn.SetActive(false);
            StackBall_MainPanel.Instance.UptateInfo();
            gameObject.SetActive(false);
        }
        else
        {
            // With too few diamonds, nothing is deducted, and a tip with code 1 is spawned from
            // the "Tips" pool.
            PathologicalGames.PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(1);
        }
    }

    void AccelerateByVideoClick()
    {
        AudioManager.Instance.PlaySound(21);
        welvabex.OpenAdResultCallback adResultCallback = delegate (bool isSuccess)
        {
            if (isSuccess)
            {
                // Music is muted once the ad opens.
                AudioManager.Instance.ChangeMusicVolume(0f);
            }
            else
            {
                welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        welvabex.OnAdCloseCallback adCloseCallback = delegate (bool isRewarded)
        {
            // Volume is restored when the ad closes, whether or not a reward was given.
            AudioManager.Instance.ChangeMusicVolume(1);
            if (isRewarded)
            {
                if (GameDataCol.Instance.IncomeBeiShu_XianShi == 1)
                {
                    GameDataCol.Instance.ShouYiEndTime = GameDataCol.Instance.GetTimeChuo() + 60;
                }
                else
                {
                    GameDataCol.Instance.ShouYiEndTime += 60;
                }

                GameDataCol.Instance.IncomeBeiShu_XianShi = 5;

                StackBall_DataManager.Instance.SaveByJson();

                ufoBtn.SetActive(false);
                StackBall_MainPanel.Instance.UptateInfo();
                gameObject.SetActive(false);
            }
        };
        welvabex.LyAds.openAd(Const.Instance.AdList[6], adResultCallback, adCloseCallback);

    }

    void ClosePanel()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }

}
