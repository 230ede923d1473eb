/*
 * Each time the object is enabled, a 1.5 s timer hides its first three children and then the
 * object itself.
 */
using Timers;
using UnityEngine;

public class StackBall_FlyImgCtrl : MonoBehaviour {

    private void OnEnable()
    {
        MonoSingleton<TimersManager>.Instance.SetTimer(this, 1.5f, delegate {
            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }
}
