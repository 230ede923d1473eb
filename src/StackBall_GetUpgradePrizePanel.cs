/*
 * Shows the coin and diamond reward for the player's current level, both read from the experience
 * config by data.PlayerLV, and lets the player claim it directly or after a rewarded ad. Claiming
 * flies a gold icon and a diamond icon to the main panel's money and diamond texts. The coin total
 * is updated when the first tween ends, while the diamonds, the save and the panel close all
 * happen when the second tween ends. OnDisable re-enables the claim buttons for the next opening.
 */
using DG.Tweening;
using welvabex;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 领取升级奖励面板类
/// </summary>
public class StackBall_GetUpgradePrizePanel : MonoBehaviour
{
    public Text playerLv;               //玩家等级
    public Text coinCount;              //金币数量
    public Text diaCount;               //钻石数量
    public Button closeBtn;             //关闭按钮
    public Button lingquBtn;            //领取按钮
    public Button byVideoBtn;           //观看视频
    public GameObject imgDiamond;       //钻石图片
    public GameObject imgGold;          //金币图片
    public Transform pos1;              //位置1
    public Transform pos2;              //位置2
    private StackBall_GameData data;        //数据
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        playerLv.text = "" + data.PlayerLV;
        // The reward values are looked up again at claim time with the same PlayerLV, so the shown
        // and granted amounts match as long as PlayerLV does not change while the panel is open.
        coinCount.text = Singleton<NumberCol>.Instance.NumberFormat(Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).CoinReward);
        diaCount.text = "" + Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).DiaReward;
        // The video button is shown only if the ad at AdList[4] is loaded at enable time.
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[4]))
        {
            byVideoBtn.gameObject.SetActive(true);
        }
        else
        {
            byVideoBtn.gameObject.SetActive(false);
        }
    }
    private void Start()
    {
        closeBtn.onClick.AddListener(ClosePanelClick);
        lingquBtn.onClick.AddListener(LingquClick);
        byVideoBtn.onClick.AddListener(ByAdsClick);
    }
    /// <summary>
    /// 领取点击
    /// </summary>
    private void LingquClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        // Both buttons are locked at once so that a second tap cannot start another pair of tweens
        // and grant the reward twice.
        lingquBtn.interactable = false;
        byVideoBtn.interactable = false;
        imgGold.SetActive(true);
        AudioManager.Instance.PlaySound(18,1f);
        imgGold.transform.position = pos1.position;
        imgGold.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, .5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // coinsCount is stored as a decimal string: it is parsed to ulong, the reward is
            // added, and the sum is written back. Example: "1500" with a reward of 300 becomes
            // "1800".
            data.coinsCount = "" +(Convert.ToUInt64(data.coinsCount)+Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).CoinReward);
            imgGold.SetActive(false);
        });

        imgDiamond.SetActive(true);
        imgDiamond.transform.position = pos2.position;
        // This 0.7 s tween outlasts the 0.5 s coin tween, so its callback, which saves and closes
        // the panel, runs after the coins have already been added.
        imgDiamond.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtDiamond.transform.position, .7f).SetEase(Ease.Linear).OnComplete(() =>
        {
            data.diamondCount = data.diamondCount + Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).DiaReward;
            imgDiamond.SetActive(false);
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            gameObject.SetActive(false);
        });
    }
    /// <summary>
    ///观看视频领取按钮
    /// </summary>
    private void ByAdsClick() {
        AudioManager.Instance.PlaySound(21,1f);
        OpenAdResultCallback openAdResult = (isSucces) =>
        {
            if (!isSucces)
            {
                //广告失败
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
            else
            {
                
                // Music is muted only when the ad opens successfully, and onClose restores it
                // whether or not a reward was earned.
                AudioManager.Instance.ChangeMusicVolume(0);
            }
        };
        OnAdCloseCallback onClose = (isReward) => {
            AudioManager.Instance.ChangeMusicVolume(1);
            if (isReward)
            {
                // The rewarded path grants exactly the same amounts through the same two tweens as
                // LingquClick; no multiplier is applied.
                lingquBtn.interactable = false;
                byVideoBtn.interactable = false;
                imgGold.SetActive(true);
                AudioManager.Instance.PlaySound(18,1f);
                
                imgGold.transform.position = pos1.position;
                imgGold.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, .5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    data.coinsCount = "" + (Convert.ToUInt64(data.coinsCount) + Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).CoinReward);
                    imgGold.SetActive(false);
                });

                imgDiamond.SetActive(true);
                imgDiamond.transform.position = pos2.position;
                imgDiamond.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtDiamond.transform.position, .7f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    data.diamondCount = data.diamondCount + Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).DiaReward;
                    imgDiamond.SetActive(false);
                    Singleton<StackBall_DataManager>.Instance.SaveByJson();
                    gameObject.SetActive(false);
                });
            }
        };
        LyAds.openAd(Singleton<Const>.Instance.AdList[4], openAdResult, onClose);
    }
    /// <summary>
    /// 关闭面板点击
    /// </summary>
    private void ClosePanelClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        this.gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        // Clears the lock set by a claim, since every claim ends by deactivating the panel.
        lingquBtn.interactable = true;
        byVideoBtn.interactable = true;      
    }
}
