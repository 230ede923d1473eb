/*
 * Lets any thread schedule work on Unity's main thread. init must run on the main thread first: it
 * records that thread and creates a hidden, persistent GameObject. That object's coroutine waits
 * each frame until the shared queue is non-empty, then drains it. A post from the main thread runs
 * at once, while a post from any other thread is appended under a mutex.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

namespace welvabex
{
    public class LyThread
    {
        public static void init()
        {
            LyThread.MainThreadDispatcher.init();
        }

        /// <summary>
        /// Post the specified action to be run on the main thread.
        /// </summary>
        /// <param name='action'>
        /// The action to execute.
        /// </param>
        public static void post(Action action)
        {
            LyThread.MainThreadDispatcher.sendMessage(action);
        }

        internal static class MainThreadDispatcher
        {
            public static List<Action> msgQueue = new List<Action>();

            static Mutex queueMutex = new Mutex();
            static MainThreadDispatchHelper dispatchHelper = null;

            static Thread mainThread = null;

            /// <summary>
            /// A thread counts as main only if it is not MTA, has ManagedThreadId of 1 or lower,
            /// and is not a pool thread; otherwise mainThread stays null and every later post is
            /// queued. Calling init again is harmless because mainThread is set once.
            /// </summary>
            public static void init()
            {
                if (null == mainThread)
                {
                    Thread thread = Thread.CurrentThread;
                    if (ApartmentState.MTA == thread.GetApartmentState()
                        || 1 < thread.ManagedThreadId
                        || thread.IsThreadPoolThread)
                    {
                        Debug.Log("Trying to Init a WorkerThread as the MainThread! ");
                    }
                    else
                    {
                        mainThread = thread;
                    }                    
                }                

                // Unity's bool conversion treats a destroyed helper as false, so a destroyed
                // helper is replaced on the next init.
                if (!dispatchHelper)
                {
                    createHelperGameObject();
                }
            }

            private static void createHelperGameObject()
            {
                GameObject gameObject = new GameObject("MainThreadDispatchHelper");
                dispatchHelper = gameObject.AddComponent(typeof(MainThreadDispatchHelper))
                    as MainThreadDispatchHelper;
                // Hidden from the hierarchy and inspector and kept across scene loads, so
                // dispatching survives scene changes.
                dispatchHelper.hideFlags = gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                GameObject.DontDestroyOnLoad(gameObject);
            }

            public static void dispatchMessage()
            {
                if (null != msgQueue && 0 < msgQueue.Count)
                {
                    queueMutex.WaitOne();
                    // Swaps in a fresh list under the lock and runs the old one outside it, so
                    // actions posted during dispatch go to the next batch instead of holding up
                    // posting threads.
                    List<Action> msgQueueCopy = msgQueue;
                    msgQueue = new List<Action>();
                    queueMutex.ReleaseMutex();

                    foreach (Action action in msgQueueCopy)
                    {
                        // Each action gets its own try, so one exception is logged and the rest of
                        // the batch still runs.
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }

            public static bool allowDispatch()
            {
                bool retval = false;
                queueMutex.WaitOne();
                if (0 < msgQueue.Count)
                {
                    retval = true;
                }
                queueMutex.ReleaseMutex();
                return retval;
            }

            public static void sendMessage(Action action)
            {
                // On the main thread the action runs immediately, ahead of any actions already
                // queued.
                if (Thread.CurrentThread == mainThread)
                {
                    action();
                    return;
                }

                queueMutex.WaitOne();
                msgQueue.Add(action);
                queueMutex.ReleaseMutex();
            }
        }

        internal class MainThreadDispatchHelper : MonoBehaviour
        {
            Coroutine coroutine;

            void Awake()
            {
                if (null != coroutine)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(ThreadDispatch());
            }

            IEnumerator ThreadDispatch()
            {
                while (true)
                {
                    // WaitUntil re-checks allowDispatch each frame, so queued actions run on a
                    // later frame on the main thread, never on the thread that posted them.
                    yield return new WaitUntil(MainThreadDispatcher.allowDispatch);
                    MainThreadDispatcher.dispatchMessage();
                }
            }

            void OnDestroy()
            {
                if (null!=coroutine)
                {
                    StopCoroutine(coroutine);
                }                
            }
        }
    }
}
