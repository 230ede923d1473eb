// Stand-in for EZ Camera Shake's CameraShaker (EZCameraShake): sums live shakes onto its transform each frame.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Put on the camera (in the real library, on a camera that is the child of a holder object).
    /// Each Update it sets localPosition to RestPositionOffset plus the sum of its shakes' offsets
    /// times their PositionInfluence, and localEulerAngles to RestRotationOffset plus the sum times
    /// their RotationInfluence; with no live shake the transform rests at the rest offsets. A shake
    /// that is Inactive and has DeleteOnInactive set is dropped.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>The last CameraShaker that woke up.</summary>
        public static CameraShaker Instance;

        /// <summary>Position influence given to shakes started without one.</summary>
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);

        /// <summary>Rotation influence (degrees per unit of shake) given to shakes started without one.</summary>
        public Vector3 DefaultRotInfluence = new Vector3(1f, 1f, 1f);

        /// <summary>Local position of the camera when nothing shakes.</summary>
        public Vector3 RestPositionOffset = new Vector3(0f, 0f, 0f);

        /// <summary>Local Euler angles of the camera when nothing shakes.</summary>
        public Vector3 RestRotationOffset = new Vector3(0f, 0f, 0f);

        private readonly List<CameraShakeInstance> cameraShakeInstances = new List<CameraShakeInstance>();

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            Vector3 posAddShake = Vector3.zero;
            Vector3 rotAddShake = Vector3.zero;
            for (int i = 0; i < cameraShakeInstances.Count; i++)
            {
                CameraShakeInstance c = cameraShakeInstances[i];
                if (c.CurrentState == CameraShakeState.Inactive && c.DeleteOnInactive)
                {
                    cameraShakeInstances.RemoveAt(i);
                    i--;
                }
                else if (c.CurrentState != CameraShakeState.Inactive)
                {
                    Vector3 shake = c.UpdateShake(Time.deltaTime);
                    posAddShake += Vector3.Scale(shake, c.PositionInfluence);
                    rotAddShake += Vector3.Scale(shake, c.RotationInfluence);
                }
            }
            transform.localPosition = posAddShake + RestPositionOffset;
            transform.localEulerAngles = rotAddShake + RestRotationOffset;
        }

        /// <summary>
        /// A one-time shake: fades in over fadeInTime (0 = full strength at once), then fades out over
        /// fadeOutTime, and is dropped when done.
        /// </summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            var shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime);
            shake.PositionInfluence = DefaultPosInfluence;
            shake.RotationInfluence = DefaultRotInfluence;
            cameraShakeInstances.Add(shake);
            return shake;
        }

        /// <summary>A sustained shake: fades in over fadeInTime and keeps shaking until told to fade out.</summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            var shake = new CameraShakeInstance(magnitude, roughness);
            shake.PositionInfluence = DefaultPosInfluence;
            shake.RotationInfluence = DefaultRotInfluence;
            shake.StartFadeIn(fadeInTime);
            cameraShakeInstances.Add(shake);
            return shake;
        }
    }
}
