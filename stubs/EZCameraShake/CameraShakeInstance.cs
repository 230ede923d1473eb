// Stand-in for EZ Camera Shake's CameraShakeInstance (EZCameraShake): one shake with its fade in/out.
using System;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// One shake. Its strength (the fade, 0..1) times Magnitude times ScaleMagnitude scales a smooth
    /// noise offset in [-0.5, 0.5] per axis, whose speed is Roughness. A one-time shake fades in, then
    /// out; a sustained shake (sustain) stays at full strength until StartFadeOut. State: FadingIn,
    /// FadingOut, Sustained, or Inactive once faded out.
    /// </summary>
    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        /// <summary>Whether the CameraShaker drops this shake once it is Inactive.</summary>
        public bool DeleteOnInactive = true;

        private float roughMod = 1f;
        private float magnMod = 1f;
        private float fadeOutDuration;
        private float fadeInDuration;
        private bool sustain;
        private float currentFadeTime;
        private float tick;

        /// <summary>A one-time shake.</summary>
        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            fadeInDuration = fadeInTime;
            fadeOutDuration = fadeOutTime;
            sustain = fadeInTime > 0f;
            currentFadeTime = fadeInTime > 0f ? 0f : 1f;
            tick = UnityEngine.Random.Range(-100f, 100f);
        }

        /// <summary>A sustained shake; it starts at zero strength until StartFadeIn (CameraShaker.StartShake calls it).</summary>
        public CameraShakeInstance(float magnitude, float roughness)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            sustain = true;
            currentFadeTime = 0f;
            tick = UnityEngine.Random.Range(-100f, 100f);
        }

        /// <summary>Multiplies the magnitude (1 = as started).</summary>
        public float ScaleMagnitude
        {
            get { return magnMod; }
            set { magnMod = value; }
        }

        public CameraShakeState CurrentState
        {
            get
            {
                if (sustain && fadeInDuration > 0f && currentFadeTime < 1f) return CameraShakeState.FadingIn;
                if (!sustain && currentFadeTime > 0f) return CameraShakeState.FadingOut;
                if (sustain || currentFadeTime > 0f) return CameraShakeState.Sustained;
                return CameraShakeState.Inactive;
            }
        }

        /// <summary>Starts fading out over fadeOutTime seconds (0 = stops at once).</summary>
        public void StartFadeOut(float fadeOutTime)
        {
            if (fadeOutTime == 0f) currentFadeTime = 0f;
            fadeOutDuration = fadeOutTime;
            fadeInDuration = 0f;
            sustain = false;
        }

        /// <summary>Starts fading in over fadeInTime seconds (0 = full strength at once) and then sustains.</summary>
        public void StartFadeIn(float fadeInTime)
        {
            if (fadeInTime == 0f) currentFadeTime = 1f;
            fadeInDuration = fadeInTime;
            fadeOutDuration = 0f;
            sustain = true;
        }

        // Advances the fade and the noise by dt and returns this frame's offset.
        internal Vector3 UpdateShake(float dt)
        {
            Vector3 amt = new Vector3(Noise(tick, 0f) - 0.5f, Noise(0f, tick) - 0.5f, Noise(tick, tick) - 0.5f);

            if (fadeInDuration > 0f && sustain)
            {
                if (currentFadeTime < 1f) currentFadeTime = Math.Min(1f, currentFadeTime + dt / fadeInDuration);
                else if (fadeOutDuration > 0f) sustain = false;
            }
            if (!sustain)
            {
                currentFadeTime = fadeOutDuration > 0f ? Math.Max(0f, currentFadeTime - dt / fadeOutDuration) : 0f;
            }

            tick += dt * Roughness * roughMod * (sustain ? 1f : currentFadeTime);

            float strength = Magnitude * magnMod * currentFadeTime;
            return new Vector3(amt.x * strength, amt.y * strength, amt.z * strength);
        }

        // Smooth deterministic 2D value noise in [0, 1] (stands in for Perlin noise).
        private static float Noise(float x, float y)
        {
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            float sx = fx * fx * (3f - 2f * fx);
            float sy = fy * fy * (3f - 2f * fy);
            float a = Hash(x0, y0) + (Hash(x0 + 1, y0) - Hash(x0, y0)) * sx;
            float b = Hash(x0, y0 + 1) + (Hash(x0 + 1, y0 + 1) - Hash(x0, y0 + 1)) * sx;
            return a + (b - a) * sy;
        }

        private static float Hash(int x, int y)
        {
            double s = Math.Sin(x * 127.1 + y * 311.7) * 43758.5453;
            return (float)(s - Math.Floor(s));
        }
    }
}
