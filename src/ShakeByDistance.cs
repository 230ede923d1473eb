/*
 * Keeps one shake running and makes it stronger as Player comes closer.
 */
using EZCameraShake;
using UnityEngine;

public class ShakeByDistance : MonoBehaviour
{
	public float Distance = 10f;

	public GameObject Player;

	private CameraShakeInstance _shakeInstance;

	private void Start()
	{
		_shakeInstance = CameraShaker.Instance.StartShake(2f, 14f, 0f);
	}

	private void Update()
	{
		float currentDistance = Vector3.Distance(Player.transform.position, transform.position);
		// The strength drops linearly to zero at Distance; with Distance 10, a gap of 4 gives 0.6.
		_shakeInstance.ScaleMagnitude = 1f - Mathf.Clamp01(currentDistance / Distance);
	}
}
