/*
 * Shows a prompt asking the player to leave a comment. The comment request passes a callback that
 * adds 20 diamonds and saves. The panel closes right after the request, so the callback runs later
 * and uses the data reference cached in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class StackBall_CommentPanel : MonoBehaviour
{

    public Button commentBtn;
    public Button btnClose;

    StackBall_GameData data;

    private void Awake()
    {
        commentBtn.onClick.AddListener(OpenComment);
        btnClose.onClick.AddListener(ClosePanel);
    }

    private void OnEnable()
    {
        data = StackBall_DataManager.Instance.data;
    }

    void OpenComment()
    {
        AudioManager.Instance.PlaySound(21);
        welvabex.GaltaBex.openComment(delegate () {
            Debug.Log("评论完成.");
            // 可以加入自己的游戏奖励逻辑.比如加钻石
            data.diamondCount += 20;
            StackBall_DataManager.Instance.SaveByJson();
        });

        // The panel hides right away, without waiting for the comment callback.
        gameObject.SetActive(false);
    }

    void ClosePanel()
    {
        AudioManager.Instance.PlaySound(21);
        gameObject.SetActive(false);
    }



}
