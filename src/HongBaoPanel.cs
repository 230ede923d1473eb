/*
 * Runs a reward envelope popup. Enabling it plays a sound and hides the close button until OpenBtn
 * shows it again. The open button plays a rewarded video; when the video closes with a reward,
 * onAdClose adds an amount to data.currentMoney, chosen by envelope type and current balance,
 * writes the amount to countTxt, saves and shows openPanel. The close button resumes a paused
 * game, hides both panels and, after a game over, shows the follow-up panel.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HongBaoPanel : MonoBehaviour
{
    public GameObject openPanel;
    /// <summary>
    /// OpenTips shows only the tip at the given index; an index outside the array hides all of
    /// them.
    /// </summary>
    public GameObject[] tips;
    public Button openBtn;
    public Button closeBtn;
    public Text countTxt;
    public HongBaoType type;
    public bool isGameOver;
    public GameObject panel;

    private StackBall_GameData data;

    /// <summary>
    /// Amounts paid in order to HeChengLv envelopes while the balance is under 12, read through
    /// data.indexByHeCheng; gameList serves Game envelopes through data.indexByGame in the same
    /// way. Both lists are filled in the constructor.
    /// </summary>
    List<float> heChengList;

    List<float> gameList;
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        AudioManager.Instance.PlaySound(22);
        closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    ///弹出红包演出时间
    /// </summary>
    void OpenBtn()
    {
        // Shows again the close button that OnEnable hides, so the envelope cannot be dismissed
        // before this runs.
        closeBtn.gameObject.SetActive(true);
    }

    void Start()
    {
        openBtn.onClick.AddListener(GetMoneyByAds);
        closeBtn.onClick.AddListener(() =>
        {
            // Only a fully paused game is resumed; any other time scale is left as it is.
            if (Time.timeScale == 0)
            {
                Time.timeScale = 1;
            }
            openPanel.SetActive(false);
            gameObject.SetActive(false);
            if (isGameOver)
            {
                panel.SetActive(true);
            }
        });
    }
    /// <summary>
    /// 打开传出的提示按钮
    /// </summary>
    /// <param name="index"></param>
    public void OpenTips(int index = 0)
    {
        for (int i = 0; i < tips.Length; i++)
        {
            if (i == index)
            {
                tips[i].SetActive(true);
            }
            else
            {
                tips[i].SetActive(false);
            }
        }
    }

    private void GetMoneyByAds()
    {
        // Called with the result of loading the ad; a failure only shows a toast and pays nothing.
        welvabex.OpenAdResultCallback adResult = (bool isSucces) =>
        {
            if (!isSucces)
            {
                welvabex.GaltaBex.showToast("暂无视频广告，请稍后再试");
            }
        };
        welvabex.OnAdCloseCallback onAdClose = (bool isReward) =>
        {
            // Nothing is paid, saved or shown unless the video finished with a reward.
            if (isReward)
            {
                AudioManager.Instance.PlaySound(23);
                // XinRen pays a fixed 3.08 and clears the new-player flag; the balance tiers below
                // then test the new balance.
                if (type == HongBaoType.XinRen)
                {
                    data.currentMoney += 3.08;
                    countTxt.text = "3.08";
                    data.isXinRen = false;
                }
                // Payouts shrink as the balance grows. Under 12 the lists are used. Fixed steps
                // apply from 12 to 14, 14 to 16 and 16 to 18, with HeChengLv paying more than
                // Game. Example: a HeChengLv envelope at a balance of 13.00 adds 0.05, giving
                // 13.05.
                if (data.currentMoney < 12f)
                {
                    if (type == HongBaoType.HeChengLv)
                    {
                        // Read, pay, then advance: with indexByHeCheng at 0 the first claim pays
                        // 1.26 and the index becomes 1; after all 21 entries each claim pays 0.12.
                        if (data.indexByHeCheng < heChengList.Count)
                        {
                            data.currentMoney += heChengList[data.indexByHeCheng];
                            countTxt.text = heChengList[data.indexByHeCheng] + "";
                            data.indexByHeCheng++;
                        }
                        else
                        {
                            data.currentMoney += 0.12;
                            countTxt.text = "0.12";
                        }
                    }
                    else if (type == HongBaoType.Game)
                    {
                        // Game envelopes walk gameList the same way and pay 0.05 once the list is
                        // used up.
                        if (data.indexByGame < gameList.Count)
                        {
                            data.currentMoney += gameList[data.indexByGame];
                            countTxt.text = gameList[data.indexByGame] + "";
                            data.indexByGame++;
                        }
                        else
                        {
                            data.currentMoney += 0.05;
                            countTxt.text = "0.05";
                        }
                    }
                }
                else if (data.currentMoney >= 12f && data.currentMoney < 14f)
                {
                    if (type == HongBaoType.HeChengLv)
                    {
                        data.currentMoney += 0.05;
                        countTxt.text = "0.05";
                    }
                    else if (type == HongBaoType.Game)
                    {
                        data.currentMoney += 0.02;
                        countTxt.text = "0.02";
                    }
                }
                else if (data.currentMoney >= 14f && data.currentMoney < 16f)
                {
                    if (type == HongBaoType.HeChengLv)
                    {
                        data.currentMoney += 0.03;
                        countTxt.text = "0.03";
                    }
                    else if (type == HongBaoType.Game)
                    {
                        data.currentMoney += 0.02;
                        countTxt.text = "0.02";
                    }
                }
                else if (data.currentMoney >= 16f && data.currentMoney < 18f)
                {
                    if (type == HongBaoType.HeChengLv)
                    {
                        data.currentMoney += 0.02;
                        countTxt.text = "0.02";
                    }
                    else if (type == HongBaoType.Game)
                    {
                        data.currentMoney += 0.01;
                        countTxt.text = "0.01";
                    }
                }
                else if (data.currentMoney >= 18f && data.currentMoney < 19.5f)
                {
                    // In this last tier every type except HeCheng gets 0.01; from 19.5 up, none of
                    // the tiers adds anything.
                    if (type != HongBaoType.HeCheng)
                    {
                        data.currentMoney += 0.01;
                        countTxt.text = "0.01";
                    }
                }
                // HeCheng ignores the tiers: it pays 0.05 at any balance below 19.5 and nothing
                // from there up.
                if (type == HongBaoType.HeCheng)
                {
                    if (data.currentMoney < 19.5)
                    {
                        data.currentMoney += 0.05;
                        countTxt.text = "0.05";
                    }
                }
                // Saved only after a rewarded close, together with any advance of the list
                // indexes.
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
                openPanel.SetActive(true);
            }
        };
        // The rewarded video slot is entry 16 of the Const ad list.
        welvabex.LyAds.openAd(Singleton<Const>.Instance.AdList[16], adResult, onAdClose);
    }

    /// <summary>
    /// Filled in the constructor, so both lists exist before Start wires the buttons and before any
    /// claim.
    /// </summary>
    public HongBaoPanel()
    {
        heChengList = new List<float>()
        {
            1.26f,0.88f,0.66f,0.32f,0.26f,0.21f,0.12f,0.12f,0.12f,0.14f,0.13f,0.11f,0.12f,0.11f,0.12f,0.13f
            ,0.12f,0.12f,0.12f,0.12f,0.12f
        };
        gameList = new List<float>()
        {
            0.16f,1,0.65f,0.43f,0.55f,0.31f,0.08f,0.36f,0.23f,0.46f,0.48f,0.18f,0.2f,0.27f,0.15f,0.17f,0.18f,0.09f
            ,0.1f,0.11f,0.08f,0.32f,0.06f,0.08f,0.11f,0.05f,0.09f,0.31f,0.08f,0.36f,0.23f,0.46f,0.48f,0.18f,0.2f
            ,0.27f,0.15f,0.17f,0.18f,0.09f,0.1f,0.11f,0.08f,0.32f,0.06f,0.08f,0.11f,0.05f,0.09f,0.03f,0.07f,0.05f,0.08f,0.05f,0.04f,0.09f,0.13f,0.05f
            ,0.05f,0.01f,0.05f,0.01f,0.01f,0.08f,0.05f,0.04f,0.09f,0.13f,0.05f,0.05f,0.01f,0.05f,0.01f,
        };
    }

}
