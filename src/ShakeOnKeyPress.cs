/*
 * Pressing Left Shift starts one shake with the set magnitude and roughness, which fades out over
 * FadeOutTime.
 */
using EZCameraShake;
using UnityEngine;

public class ShakeOnKeyPress : MonoBehaviour
{
	public float Magnitude = 2f;

	public float Roughness = 10f;

	public float FadeOutTime = 5f;

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.LeftShift))
		{
			CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
		}
	}
}
