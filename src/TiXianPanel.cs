/*
 * Panel that shows data.currentMoney and offers four fixed amounts, 20, 30, 50 and 80, each on its
 * own button. Choosing one stores the amount in money and highlights that button; tixianBtn then
 * compares the balance with it and shows a toast when the balance is lower. Every enable rereads
 * the data, refreshes the texts and resets the choice to 20. jiluBtn and closeBtn show and hide
 * jiluTip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TiXianPanel : MonoBehaviour
{
    public Button backBtn;
    public Button jiluBtn;
    public Button tixianBtn;
    public Button closeBtn;

    public Button[] moneyBtns;
    public Text nowCount;
    public Text nowCountTip;
    public Text[] moneyTxts;

    public GameObject jiluTip;

    /// <summary>
    /// The selected amount, always set together with a ChooseMoney call using the matching index.
    /// </summary>
    private int money;

    private StackBall_GameData data;

    /// <summary>
    /// Button labels in the same order as moneyTxts; built in the constructor so OnEnable can use
    /// them, which needs moneyTxts to have at most four entries.
    /// </summary>
    List<string> moneys;

    Color txtColor;


   

    private void OnEnable()
    {
        money = 20;
        data = Singleton<StackBall_DataManager>.Instance.data;
        // "{0:F}" prints fixed-point with the culture's default number of decimals, two in the
        // invariant culture, so 12.3 shows as 12.30元.
        nowCount.text = string.Format("{0:F}", data.currentMoney) + "元";
        nowCountTip.text = string.Format("{0:F}", data.currentMoney) + "元";
        for (int i = 0; i < moneyTxts.Length; i++)
        {
            moneyTxts[i].text = moneys[i];
        }
        ChooseMoney(0);
    }

    void Start()
    {
        backBtn.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        jiluBtn.onClick.AddListener(() => {
            jiluTip.SetActive(true);
        });
        closeBtn.onClick.AddListener(() => {
            jiluTip.SetActive(false);
        });
        tixianBtn.onClick.AddListener(TiXianTip);
        // The buttons are indexed 0 to 3 directly, so moneyBtns needs at least four entries.
        moneyBtns[0].onClick.AddListener(() =>
        {
            money = 20;
            ChooseMoney(0);
        });
        moneyBtns[1].onClick.AddListener(() =>
        {
            money = 30;
            ChooseMoney(1);
        });
        moneyBtns[2].onClick.AddListener(() =>
        {
            money = 50;
            ChooseMoney(2);
        });
        moneyBtns[3].onClick.AddListener(() =>
        {
            money = 80;
            ChooseMoney(3);
        });
    }

    /// <summary>
    /// The selected button gets white text and its first child shown; the others get blue-grey text
    /// and their first child hidden. moneyTxts must be at least as long as moneyBtns.
    /// </summary>
    private void ChooseMoney(int index)
    {
        for (int i = 0; i < moneyBtns.Length; i++)
        {
            if (index == i)
            {
                moneyTxts[i].color = Color.white;
                moneyBtns[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                moneyTxts[i].color = new Color(0.34f, 0.42f, 0.67f);
                moneyBtns[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 提现提示
    /// </summary>
    private void TiXianTip()
    {
        // The double balance is compared with the whole amount: a balance of 19.99 against 20
        // shows the toast.
        if (data.currentMoney < money)
        {
            welvabex.GaltaBex.showToast("当前可提现金额不足");
            return;
        }
    }

    public TiXianPanel()
    {
        moneys = new List<string>()
        {
            "20元","30元","50元","80元"
        };
    }
}
