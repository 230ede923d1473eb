/*
 * Panel that upgrades a ball to two levels above the level the shop currently sells, paid with 5
 * diamonds or a rewarded ad. OnEnable shows the current and upgraded sprites, and shows the video
 * button only when the ad slot is ready. Both paths need a free slot on the main panel. The
 * upgraded level is written to that slot's view and to packList at the slot's index; then the data
 * is saved, the main panel refreshed and this panel closed.
 */
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Timers;
using DG.Tweening;
using PathologicalGames;

public class StackBall_UpBallPanel : MonoBehaviour
{
    public Button closeBtn;      //按钮-关闭界面
    public Button btnDiamondUp;  //按钮-钻石升级Ball
    public Button btnVideoUp;    //按钮-视频升级Ball

    public Image imgCurrentBall;     //图片-当前小球
    public Image imgUpEndBall;       //图片-即将升级后的小球
    StackBall_GameData data;
    void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        // Sprites are indexed by ball level: with currentCanBuyBallLv 3 the panel shows sprites 3
        // and 5, and the upgrade places a level-5 ball.
        imgCurrentBall.overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[data.currentCanBuyBallLv];
        imgUpEndBall.overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[data.currentCanBuyBallLv + 2];
        //判断广告是否准备好 
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[10]))
        {
            btnVideoUp.gameObject.SetActive(true);
        }
        else
        {
            btnVideoUp.gameObject.SetActive(false);
        }

    }
    void Start()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
        btnDiamondUp.onClick.AddListener(BtnDiamondUpClick);
        btnVideoUp.onClick.AddListener(BtnVideoUpClick);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 钻石升级小球
    /// </summary>
    void BtnDiamondUpClick()
    {
        AudioManager.Instance.PlaySound(21);
        //钻石足够 是否有空位置
        if (MonoSingleton<StackBall_MainPanel>.Instance.isHavePlace())
        {
            if (data.diamondCount >= 5)
            {
                print("升级成功");
                data.diamondCount -= 5;

                MonoSingleton<StackBall_MainPanel>.Instance.ballPlace.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(data.currentCanBuyBallLv + 2);
                int posIndex = MonoSingleton<StackBall_MainPanel>.Instance.ballPlace.GetComponent<StackBall_PackItemCol>().BallIndex;
                // Keeps the saved pack list in step with the slot view that was just updated,
                // using the slot's own index.
                data.packList[posIndex] = data.currentCanBuyBallLv + 2;
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
                MonoSingleton<StackBall_MainPanel>.Instance.UptateInfo();
                gameObject.SetActive(false);
            }
            else
            {
                print("钻石不足");
                PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(1);
            }
        }
        else
        {
            print("背包没位置");
            PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(2);
        }
    }

    void BtnVideoUpClick()
    {
        AudioManager.Instance.PlaySound(21);
        OpenAdResultCallback onOpen = delegate (bool isSucces)
        {
            if (!isSucces)
            {
                //无法拉取视频 toast提示播放视频失败 
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        OnAdCloseCallback onClose = delegate (bool isReward)
        {
            // The ad path costs no diamonds; if no slot is free when the ad closes, nothing is
            // granted and tip 2 is shown instead.
            if (isReward)
            {
                //完整看完视频
                if (MonoSingleton<StackBall_MainPanel>.Instance.isHavePlace())
                {
                    MonoSingleton<StackBall_MainPanel>.Instance.ballPlace.GetComponent<StackBall_PackItemCol>().UpdateBallInfo(data.currentCanBuyBallLv + 2);
                    int posIndex = MonoSingleton<StackBall_MainPanel>.Instance.ballPlace.GetComponent<StackBall_PackItemCol>().BallIndex;
                    data.packList[posIndex] = data.currentCanBuyBallLv + 2;
                    Singleton<StackBall_DataManager>.Instance.SaveByJson();
                    MonoSingleton<StackBall_MainPanel>.Instance.UptateInfo();
                    gameObject.SetActive(false);
                }
                else
                {
                    print("背包没位置");
                    PoolManager.Pools["Tips"].Spawn("Tip").GetComponent<UITipCol>().TxtInfo(2);
                }
            }


        };
        LyAds.openAd(Singleton<Const>.Instance.AdList[10], onOpen, onClose);
    }

    /// <summary>
    /// 升级小球
    /// </summary>
    public void UpBall()
    {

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
