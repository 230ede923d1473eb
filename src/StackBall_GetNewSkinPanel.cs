/*
 * Shows the skin for the player's current ball level each time the panel is enabled, looking up
 * the sprite, level, name and description by data.currentPlayerLV. Claiming hands off to
 * StackBall_MainPanel.GetNewSkin, may open the upgrade-prize panel, saves, may offer a red packet,
 * and then hides this panel.
 */
using welvabex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 领取新皮肤面板类
/// </summary>
public class StackBall_GetNewSkinPanel : MonoBehaviour
{
    public Button btnLingQu;                //领取按钮
    public Transform imgBgLight;            //背景光图片
    public Image imgBall;                   //小球图片
    public Text txtSkinLv;                  //皮肤等级文本
    public Text txtSkinName;                //皮肤名称文本
    public Text txtSkinInfo;                //皮肤信息文本
    public GameObject GetUpgradePrizePanel; //升级奖励面板

    private StackBall_GameData data;        //数据
    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        // Removing the listener before adding it keeps exactly one LingQuClick handler however
        // many times the panel is re-enabled.
        btnLingQu.onClick.RemoveListener(LingQuClick);
        btnLingQu.onClick.AddListener(LingQuClick);
        // The level is used directly as the index into the loaded sprite array and as the key for
        // the ball config lookups below.
        imgBall.overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[data.currentPlayerLV];
        txtSkinLv.text = "" + data.currentPlayerLV;
        txtSkinName.text = Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(data.currentPlayerLV).BallName;
        txtSkinInfo.text = Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(data.currentPlayerLV).BallInfo;
    }
    private void Update()
    {
        
    }
    /// <summary>
    /// 领取点击
    /// </summary>
    private void LingQuClick()
    {
        MonoSingleton<StackBall_MainPanel>.Instance.GetNewSkin();
        // isPlayerLvUp is read after GetNewSkin has run; the upgrade panel opens only when the
        // experience reward for PlayerLV has coins or diamonds above zero.
        if (MonoSingleton<StackBall_MainPanel>.Instance.isPlayerLvUp)
        {
            if (Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).CoinReward > 0 ||
                Singleton<StackBall_BinDataReader>.Instance.GetExperienceConfigData(data.PlayerLV).DiaReward > 0)
            {
                GetUpgradePrizePanel.SetActive(true);
            }
        }
        Singleton<StackBall_DataManager>.Instance.SaveByJson();

        // The red packet is offered only while currentMoney is below 19.5 and the HongBao
        // preference equals 1.
        if(data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1)
        {
            MonoSingleton<StackBall_MainPanel>.Instance.OpenHongBao(HongBaoType.HeChengLv, 1);
        }
        this.gameObject.SetActive(false);
    }
}
