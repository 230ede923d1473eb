/*
 * Drives a bonus UFO that flies across the screen on a 90-second looping timer while its child 0
 * spins; tapping its child-1 button opens a panel. Each flight goes to x = 460 and then back to
 * -460, taking 11 seconds each way, waits 3 seconds, and slides to -900. Disabling clears the
 * timer and restores the starting position.
 */
using DG.Tweening;
using Timers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StackBall_UFOCol : MonoBehaviour
{
    public GameObject chanChuPanel;
    float ufoTime = 90f;
    Timer timer;
    Vector3 startPos;
    void Awake()
    {
        startPos = transform.localPosition;
        transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OpenJiaBeiPanel);
    }
    void OnEnable()
    {
        timer = MonoSingleton<TimersManager>.Instance.SetLoopableTimer(this, ufoTime, delegate 
        {
            Debug.Log(Time.time);
            transform.DOLocalMove(new Vector2(460f, startPos.y), 11f).OnComplete(delegate 
            {
                transform.DOLocalMove(new Vector2(-460f, startPos.y), 11f).OnComplete(delegate 
                {
                    Invoke("MoveStart", 3f);
                });
            });
        });
    }

    void MoveStart() {
        transform.DOLocalMove(new Vector2(-900f, startPos.y), 0.5f);
    }
    // Update is called once per frame
    void Update()
    {
        transform.GetChild(0).Rotate(Vector3.back  * 20f * Time.deltaTime);
    }

    void OpenJiaBeiPanel() {
        AudioManager.Instance.PlaySound(21);
        chanChuPanel.SetActive(true);
    }

    void OnDisable()
    {
        transform.localPosition = startPos;
        MonoSingleton<TimersManager>.Instance.ClearTimer(timer.Delegate());
    }
}
