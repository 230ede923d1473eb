// Stand-in for the Timers plug-in's Timer: the entry TimersManager holds and advances each frame.
using UnityEngine;
using UnityEngine.Events;

namespace Timers
{
    /// <summary>
    /// Calls its action once every Interval seconds of game time, LoopsCount times in all.
    /// Time advances by Time.deltaTime on each UpdateTimer call; a step longer than the interval
    /// fires once for every interval it covers.
    /// </summary>
    public class Timer
    {
        private readonly float m_Interval;
        private readonly uint m_LoopsCount;
        private readonly UnityAction m_Action;
        private uint m_CurrentLoopsCount;
        private float m_CycleElapsed;
        private bool m_Paused;

        public Timer(float interval, uint loops, UnityAction action)
        {
            m_Interval = interval;
            m_LoopsCount = loops;
            m_Action = action;
        }

        public UnityAction Delegate() { return m_Action; }

        public float Interval() { return m_Interval; }

        public uint LoopsCount() { return m_LoopsCount; }

        /// <summary>Times the action has fired.</summary>
        public uint CurrentLoopsCount() { return m_CurrentLoopsCount; }

        public uint RemainingLoopsCount() { return m_LoopsCount - m_CurrentLoopsCount; }

        /// <summary>Interval × loops: the whole run.</summary>
        public float Duration() { return m_Interval * m_LoopsCount; }

        public float ElapsedTime() { return m_Interval * m_CurrentLoopsCount + m_CycleElapsed; }

        public float RemainingTime() { return Duration() - ElapsedTime(); }

        public float CurrentCycleElapsedTime() { return m_CycleElapsed; }

        public float CurrentCycleRemainingTime() { return m_Interval - m_CycleElapsed; }

        public bool IsPaused() { return m_Paused; }

        public void SetPaused(bool bPause) { m_Paused = bPause; }

        /// <summary>True once every loop has fired: the manager then drops the timer.</summary>
        public bool ShouldClear() { return m_CurrentLoopsCount >= m_LoopsCount; }

        /// <summary>
        /// The action is given to the constructor, so it is already the one the timer fires;
        /// nothing to relink.
        /// </summary>
        public void UpdateActionFromEvent() { }

        public void UpdateTimer()
        {
            if (m_Paused || ShouldClear() || m_Interval <= 0f)
            {
                return;
            }
            m_CycleElapsed += Time.deltaTime;
            while (m_CycleElapsed >= m_Interval && !ShouldClear() && !m_Paused)
            {
                m_CycleElapsed -= m_Interval;
                m_CurrentLoopsCount++;
                if (m_Action != null)
                {
                    m_Action();
                }
            }
            if (ShouldClear())
            {
                m_CycleElapsed = 0f;
            }
        }
    }
}
