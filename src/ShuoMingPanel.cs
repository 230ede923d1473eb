/*
 * Panel whose close button hides it, while tixianBtn hides it and activates the TiXianUI object of
 * the StackBall_MainPanel singleton.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShuoMingPanel : MonoBehaviour
{
    public Button closeBtn;
    public Button tixianBtn;

    void Start()
    {
        closeBtn.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        tixianBtn.onClick.AddListener(() => {
            gameObject.SetActive(false);
            MonoSingleton<StackBall_MainPanel>.Instance.TiXianUI.SetActive(true);
        });
    }
}
