/*
 * Keeps a per-frame registry of timers, each keyed by a weak reference to its owner and found by
 * its callback delegate. The SetTimer variants check their arguments, remove any existing timer
 * with the same callback, and then register the new one. Update advances each timer whose owner is
 * alive and drops timers whose owner is gone or that report they should clear. The query and pause
 * methods all go through GetTimerByName, so they act on the first timer found for a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Timers
{
    [DisallowMultipleComponent]
    public class TimersManager : MonoSingleton<TimersManager>
    {
        /// <summary>
        /// Every registration creates a new WeakReference, and WeakReference compares by reference,
        /// so keys never collide. One owner can therefore hold several timers, and the map does not
        /// keep an owner from being collected.
        /// </summary>
        private IDictionary<WeakReference, Timer> _Timers;
        private bool m_bPaused = false;

        protected override void Init()
        {
            _Timers = new Dictionary<WeakReference, Timer>();
            m_bPaused = false;
        }

        /// <summary>
        /// Removes only the first timer whose callback equals the given one. Returning straight
        /// after Remove stops the foreach from continuing over a dictionary that has just changed.
        /// </summary>
        private void FindAndRemove(UnityAction UnityAction)
        {
            foreach (KeyValuePair<WeakReference, Timer> keyValue in _Timers)
            {
                if (keyValue.Value.Delegate() == UnityAction)
                {
                    _Timers.Remove(keyValue.Key);
                    return;
                }
            }
        }

        private void Update()
        {
            // While the application is paused, no timer is updated or removed.
            if (m_bPaused)
            {
                return;
            }
            // Iterates over a copy of the keys so that entries can be removed inside the loop.
            foreach (WeakReference key in new List<WeakReference>(_Timers.Keys))
            {
                Timer Timer = null;
                if (_Timers.TryGetValue(key, out Timer))
                {
                    // The Equals(null) test also catches a destroyed Unity object whose managed
                    // wrapper is still referenced.
                    if (key.Target != null && !key.Target.Equals(null))
                    {
                        Timer.UpdateTimer();
                    }
                    // This check runs after the update, so a timer that reports ShouldClear
                    // because of this frame's update is dropped in the same frame.
                    if (key.Target == null || key.Target.Equals(null) || Timer == null || Timer.ShouldClear())
                    {
                        _Timers.Remove(key);
                    }
                }
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            m_bPaused = pauseStatus;
        }

        public void SetTimer(object Owner, Timer timer)
        {
            // This overload takes an already built timer and adds it only if it has a callback, a
            // positive interval and at least one loop.
            if (timer.Delegate() != null && timer.Interval() > 0f && Owner != null && timer.LoopsCount() > 0)
            {
                ClearTimer(timer.Delegate());
                _Timers.Add(new WeakReference(Owner), timer);
            }
        }

        public Timer SetTimer(object Owner, float interval, uint LoopsCount, UnityAction unityAction)
        {
            Timer timer = null;
            // Raises a requested count of 0 to 1, so the timer runs at least once. For example,
            // LoopsCount 0 becomes 1, and 5 stays 5.
            LoopsCount = Math.Max(LoopsCount, (uint)1);
            if (unityAction != null && interval > 0f && Owner != null && LoopsCount > 0)
            {
                ClearTimer(unityAction);
                timer = new Timer(interval, LoopsCount, unityAction);
                _Timers.Add(new WeakReference(Owner), timer);
            }
            return timer;
        }

        public Timer SetTimer(object Owner, float interval, UnityAction unityAction)
        {
            Timer timer = null;
            if (unityAction != null && interval > 0f && Owner != null)
            {
                ClearTimer(unityAction);
                timer = new Timer(interval, 1, unityAction);
                _Timers.Add(new WeakReference(Owner), timer);
            }
            return timer;
        }

        public Timer SetLoopableTimer(object Owner, float interval, UnityAction unityAction)
        {
            Timer timer = null;
            if (unityAction != null && interval > 0f && Owner != null)
            {
                ClearTimer(unityAction);
                // Passing uint.MaxValue as the loop count makes the timer repeat for as long as it
                // stays registered.
                timer = new Timer(interval, uint.MaxValue, unityAction);
                _Timers.Add(new WeakReference(Owner), timer);
            }
            return timer;
        }

        public void AddTimers(object Owner, List<Timer> Timers)
        {
            if (Owner == null)
            {
                return;
            }
            // Unlike SetTimer, this method does not clear existing timers with the same callback,
            // so two timers with one callback can both be registered. GetTimerByName then returns
            // whichever it finds first.
            foreach (var item in Timers)
            {
                if (item.Interval() > 0f && Owner != null && item.LoopsCount() > 0)
                {
                    // make sure UnityAction & event are linked 
                    item.UpdateActionFromEvent();
                    _Timers.Add(new WeakReference(Owner), item);
                }
            }
        }

        public void ClearTimer(UnityAction UnityAction)
        {
            if (UnityAction != null)
            {
                FindAndRemove(UnityAction);
            }
        }

        public Timer GetTimerByName(UnityAction UnityAction)
        {
            foreach (KeyValuePair<WeakReference, Timer> keyValue in _Timers)
            {
                if (keyValue.Value.Delegate() == UnityAction)
                {
                    return keyValue.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// When no timer matches, the queries return sentinels: 0 for interval, loop counts and
        /// duration, and -1 for time values. A caller can use -1 to tell a missing timer from one
        /// at time 0.
        /// </summary>
        public float Interval(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.Interval() : 0f;
        }

        public uint LoopsCount(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.LoopsCount() : 0;
        }

        public uint CurrentLoopsCount(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.CurrentLoopsCount() : 0;
        }

        public uint RemainingLoopsCount(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.RemainingLoopsCount() : 0;
        }

        public float RemainingTime(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.RemainingTime() : -1f;
        }

        public float ElapsedTime(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.ElapsedTime() : -1f;
        }

        public float CurrentCycleElapsedTime(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.CurrentCycleElapsedTime() : -1f;
        }

        public float CurrentCycleRemainingTime(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.CurrentCycleRemainingTime() : -1f;
        }

        public bool IsTimerActive(UnityAction unityAction)
        {
            return GetTimerByName(unityAction) != null;
        }

        public bool IsTimerPaused(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null && timer.IsPaused());
        }

        public void SetPaused(UnityAction unityAction, bool bPause)
        {
            Timer timer = GetTimerByName(unityAction);
            if (timer != null)
            {
                timer.SetPaused(bPause);
            }
        }

        public float Duration(UnityAction unityAction)
        {
            Timer timer = GetTimerByName(unityAction);
            return (timer != null) ? timer.Duration() : 0f;
        }

        /// <summary>
        /// This leaves _Timers null, so Init must run again before any other member is called.
        /// </summary>
        protected override void UnInit()
        {
            _Timers.Clear();
            _Timers = null;
            m_bPaused = false;
        }
    }
}
