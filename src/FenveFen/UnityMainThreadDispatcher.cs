/*
 * Runs work on Unity's main thread. Any thread may add actions to a static locked queue, and
 * Update on the dispatcher component drains it, starting each item as a coroutine on that
 * component. Instance creates a persistent GameObject on first use when no instance has registered
 * itself through Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenveFen
{
    public class UnityMainThreadDispatcher : MonoBehaviour
    {
        private static readonly Queue<Action> _executionQueue = new Queue<Action>();

        private static UnityMainThreadDispatcher instance = null;

        public void Update()
        {
            // The lock is held while items run. Because Monitor locks are re-entrant, an item that
            // calls Enqueue on this thread does not deadlock, and its new entry is drained in the
            // same loop.
            lock (_executionQueue)
            {
                while (_executionQueue.Count > 0)
                {
                    _executionQueue.Dequeue().Invoke();
                }
            }
        }

        public void Enqueue(IEnumerator action)
        {
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(() =>
                {
                    StartCoroutine(action);
                });
            }
        }

        public void Enqueue(Action action)
        {
            Enqueue(ActionWrapper(action));
        }

        /// <summary>
        /// StartCoroutine runs a coroutine up to its first yield immediately, so the action
        /// executes inside the Update that dequeues it.
        /// </summary>
        IEnumerator ActionWrapper(Action a)
        {
            a.Invoke();
            yield return null;
        }


        public static bool Exists()
        {
            return instance != null;
        }

        public static UnityMainThreadDispatcher Instance
        {
            get
            {
                if (!Exists())
                {
                    GameObject go = new GameObject("UnityMainThreadDispatcher");
                    SetInstance(go.AddComponent<UnityMainThreadDispatcher>());
                }
                return instance;
            }
        }

        static void SetInstance( UnityMainThreadDispatcher _instance)
        {
            instance = _instance;
            DontDestroyOnLoad(instance.gameObject);
        }

        void Awake()
        {
            if (instance == null) { SetInstance(this); }
        }

        void OnDestroy()
        {
            instance = null;
        }

    }
}
