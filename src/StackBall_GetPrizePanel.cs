/*
 * Displays one prize chosen by StackBall_LotteryPanel, which sets typeID before activating this
 * panel so that OnEnable can pick the matching icon and label. Types 0 to 2 are display only,
 * because the lottery has already added their rewards; type 3 applies a 120-second income doubling
 * here. The receive button hides the parent object.
 */
using welvabex;
using PathologicalGames;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 领取奖励界面
/// </summary>
public class StackBall_GetPrizePanel : MonoBehaviour
{
    public Button receiveBtn;
    public GameObject diaImg;
    public GameObject shouyiImg;
    public Image ballImg;
    public Text ballName;
    /// <summary>
    /// Only logged in OnEnable; the branches below depend on typeID alone.
    /// </summary>
    public int ballID;
    public int typeID;
    private void OnEnable()
    {
        Debug.Log(ballID);
        switch (typeID)
        {
            case 0:
                diaImg.SetActive(true);
                shouyiImg.SetActive(false);
                ballImg.gameObject.SetActive(false);
                
                ballName.text = "10钻石";
                break;
            case 1:
                diaImg.SetActive(false);
                shouyiImg.SetActive(false);
                ballImg.gameObject.SetActive(true);
                ballName.text = "复活道具×3";
                break;
            case 2:
                diaImg.SetActive(true);
                shouyiImg.SetActive(false);
                ballImg.gameObject.SetActive(false);
                ballName.text = "20钻石";
                break;
            case 3:
                diaImg.SetActive(false);
                shouyiImg.SetActive(true);
                ballImg.gameObject.SetActive(false);

                ballName.text = "收益加倍持续120秒";
                // A multiplier of 1 means no doubling is active, so the end time starts 120
                // seconds from now; otherwise 120 seconds are added to the running end time.
                // Example: 30 seconds remaining becomes 150.
                if(GameDataCol.Instance.IncomeBeiShu_XianShi == 1f)
                {
                    GameDataCol.Instance.ShouYiEndTime = GameDataCol.Instance.GetTimeChuo() + 120f;
                }
                else
                {
                    GameDataCol.Instance.ShouYiEndTime = GameDataCol.Instance.ShouYiEndTime + 120f;
                }

                GameDataCol.Instance.IncomeBeiShu_XianShi = 2;
                // The main panel is refreshed right after the multiplier is set to 2, so its
                // display reflects the doubling.
                MonoSingleton<StackBall_MainPanel>.Instance.UptateInfo();
                break;
            default:
                break;
        }
    }
    // Use this for initialization
    void Start()
    {
        receiveBtn.onClick.AddListener(CloseCurrentPage);
    }
    private void CloseCurrentPage()
    {
        // Hides the parent rather than this object; the lottery also deactivates this object
        // before each draw so that OnEnable runs again for the next prize.
        transform.parent.gameObject.SetActive(false);
    }
}
