/*
 * Creates one shake and fades it out at once, then fades it in while a Player-tagged collider is
 * inside the trigger.
 */
using EZCameraShake;
using UnityEngine;

public class ShakeOnTrigger : MonoBehaviour
{
	private CameraShakeInstance _shakeInstance;

	private void Start()
	{
		_shakeInstance = CameraShaker.Instance.StartShake(2f, 15f, 2f);
		_shakeInstance.StartFadeOut(0f);
		// The shake is kept while faded out, so the same one can fade in again later.
		_shakeInstance.DeleteOnInactive = false;
	}

	private void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("Player"))
		{
			_shakeInstance.StartFadeIn(1f);
		}
	}

	private void OnTriggerExit(Collider c)
	{
		if (c.CompareTag("Player"))
		{
			_shakeInstance.StartFadeOut(3f);
		}
	}
}
