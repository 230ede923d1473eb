/*
 * Computes and grants offline earnings. When enabled, it measures the seconds since
 * GameDataCol.LastLiXianTime, maps the gap onto a capped duration, and multiplies that duration by
 * the current income and multipliers. It then shows the amount, stamps the exit time and saves.
 * The player can claim the amount once, or three times over after a rewarded ad; either claim
 * flies a gold icon to the main panel's money text and adds the coins when the tween ends.
 */
using welvabex;
using Timers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
using System;
using static DG.Tweening.DOTweenModuleUtils;

/// <summary>
/// 离线奖励界面类
/// </summary>
public class StackBall_LiXianPanel : MonoBehaviour
{
    public Button btnClose;                 //关闭界面
    public Button btnLingQu;                //领取按钮
    public Button btnVideoSanBei;           //视频翻倍领取按钮
    public Text txtMoney;                   //金钱文本
    public GameObject imgGold;              //金币
    private ulong moneyNum;                 //获得金钱数量
    private StackBall_GameData data;            //数据
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        imgGold.SetActive(false);
        // Removing each listener before adding it keeps a single handler per button across
        // repeated enables.
        btnClose.onClick.RemoveListener(CloseClick);
        btnClose.onClick.AddListener(CloseClick);
        btnLingQu.onClick.RemoveListener(LingQuClick);
        btnLingQu.onClick.AddListener(LingQuClick);
     
        long ss = GameDataCol.Instance.GetWorldTime() - Convert.ToInt64(GameDataCol.Instance.LastLiXianTime);
        // Gaps up to one hour count in full. Longer gaps are bucketed: over 1 h up to 3 h pays
        // 5400 s, over 3 h up to 24 h pays 21600 s, anything longer pays 43200 s, and zero or
        // negative gaps pay nothing. Example: a 2-hour gap of 7200 s pays as 5400 s.
        if (!(ss > 0 && ss <= 1 * 60 * 60))
        {
            if (ss > 1 * 60 * 60 && ss <= 3 * 60 * 60)
            {
                ss = 5400;
            }
            else if (ss > 3 * 60 * 60 && ss <= 24 * 60 * 60)
            {
                ss = 3 * 2 * 60 * 60;
            }
            else
            {
                ss = ss > 0 ? 12 * 60 * 60 : 0;
            }
        }
        
        // The amount is income times (1 + JiaSuBeiShu + IncomeBeiShu) times seconds times 0.2.
        // Example: income 10 with both multipliers at 0.5 and 5400 s gives 10 * 2 * 5400 * 0.2 =
        // 21600.
        moneyNum =Convert.ToUInt64((Convert.ToUInt64(data.currentIncome) * (1.00 + data.JiaSuBeiShu + data.IncomeBeiShu) * Convert.ToUInt64(ss)*0.2f));
        txtMoney.text = Singleton<NumberCol>.Instance.NumberFormat(moneyNum);
        // The triple-claim button is shown and wired only if the ad at AdList[13] is loaded at
        // enable time.
        if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[13]))
        {
            btnVideoSanBei.gameObject.SetActive(true);
            btnVideoSanBei.onClick.RemoveListener(BtnVideoSanBeiLingQu);
            btnVideoSanBei.onClick.AddListener(BtnVideoSanBeiLingQu);
        }
        else
        {
            btnVideoSanBei.gameObject.SetActive(false);
        }
        // The exit time is stamped and saved as soon as the amount is computed, before either
        // claim happens.
        data.LastExitTimeChou = GameDataCol.Instance.GetWorldTime().ToString();
        Singleton<StackBall_DataManager>.Instance.SaveByJson();

    }

    private void CloseClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 金币飞行
    /// </summary>
    private void GoldFly() { }
    /// <summary>
    /// 领取点击
    /// </summary>
    private void LingQuClick()
    {
        AudioManager.Instance.PlaySound(21,1f);
        imgGold.SetActive(true);
        btnLingQu.interactable = false;
        // Both claim buttons are locked so the amount cannot be granted twice while the tween
        // runs.
        btnVideoSanBei.interactable = false;
        imgGold.transform.position = btnLingQu.transform.position;
        AudioManager.Instance.PlaySound(18,1f);
        imgGold.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, .7f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The coin string is parsed, increased by moneyNum and saved, and only then does the
            // panel hide itself.
            data.coinsCount = "" + (Convert.ToUInt64(data.coinsCount) + moneyNum);
            Singleton<StackBall_DataManager>.Instance.SaveByJson();
            this.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 视频三倍领取事件
    /// </summary>
    private void BtnVideoSanBeiLingQu() {
        AudioManager.Instance.PlaySound(21,1f);
        OpenAdResultCallback openAdResult = (isSucces) =>
        {
            if (!isSucces)
            {
                //广告失败
                GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        OnAdCloseCallback onClose = (isReward) => {

            if (isReward)
            {
                imgGold.SetActive(true);
                btnLingQu.interactable = false;
                btnVideoSanBei.interactable = false;
                imgGold.transform.position = btnVideoSanBei.transform.position;
                AudioManager.Instance.PlaySound(18,1f);
                imgGold.transform.DOMove(MonoSingleton<StackBall_MainPanel>.Instance.txtMoney.transform.position, .7f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // The video claim grants three times the computed amount. Example: 21600
                    // becomes 64800.
                    data.coinsCount = "" + (Convert.ToUInt64(data.coinsCount) + moneyNum *3);
                    Singleton<StackBall_DataManager>.Instance.SaveByJson();
                    this.gameObject.SetActive(false);
                });
            }
        };
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[13], openAdResult, onClose);
    }


}
