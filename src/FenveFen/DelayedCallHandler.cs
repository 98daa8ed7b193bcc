/*
 * Runs callbacks after a delay from one persistent MonoBehaviour. Instance creates the hosting
 * GameObject on first use, and that object is kept across scene loads. DelayedCall waits in real
 * time and ignores Time.timeScale, while DelayedCallScaled waits in game time. Both return the
 * Coroutine handle that StopDelayedCall accepts to cancel the call before it fires.
 */
using UnityEngine;
using System;
using System.Collections;

namespace FenveFen
{
    public class DelayedCallHandler : MonoBehaviour
    {


        static DelayedCallHandler instance = null; //singleton
        public static DelayedCallHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("DelayedCallHandler");

                    SetInstance(go.AddComponent<DelayedCallHandler>());
                }
                return instance;
            }
        }

        static void SetInstance(DelayedCallHandler _instance)
        {
            instance = _instance;
            // Keeping the object across scene loads stops a scene change from cutting off pending
            // delayed calls.
            DontDestroyOnLoad(instance.gameObject);
        }


        /// <summary>
        /// An extra component added to a scene only logs an error; it is neither destroyed nor made
        /// the instance, so calls made through Instance never reach it.
        /// </summary>
        void Awake()
        {
            if (instance == null)
                SetInstance(this);
            else
                Debug.LogError("DelayedCallHandler: not allowed multiple instances");
        }

        static bool debug_mode = false;
        /// <summary>
        /// Errors are always written, but other messages appear only when debug_mode is true, and
        /// it starts false.
        /// </summary>
        public static void LogMessage(string message, bool error = false)
        {
            if (error)
            { //always log error
                Debug.LogError(("@ DelayedCallHandler @ " + message));
            }
            else if (debug_mode)
            {
                Debug.Log(("@ DelayedCallHandler @ " + message));
            }
        }




        public Coroutine DelayedCall(Action callback, float t)
        {
            LogMessage("Starting delayed call in " + t + " seconds");
            return StartCoroutine(WaitAndExecute(callback, t));
        }

        IEnumerator WaitAndExecute(Action callback, float t)
        {

            // Turns the delay into a deadline on the unscaled clock. For example, t = 2 at
            // unscaledTime 10 waits until 12 even if the game is paused; the loop checks once per
            // frame, so the callback runs on the first frame at or after the deadline.
            t += Time.unscaledTime;
            while (Time.unscaledTime < t)
                yield return null;

            LogMessage("Delayed call started");
            callback();
        }

        public Coroutine DelayedCallScaled(Action callback, float t)
        {
            LogMessage("Starting delayed call in " + t + " seconds");
            return StartCoroutine(WaitAndExecuteScaled(callback, t));
        }

        IEnumerator WaitAndExecuteScaled(Action callback, float t)
        {

            // WaitForSeconds counts scaled time, so while Time.timeScale is 0 this callback does
            // not fire.
            yield return new WaitForSeconds(t);

            LogMessage("Delayed call started");
            callback();
        }



        /// <summary>
        /// A null handle is accepted and ignored; stopping before the deadline means the callback
        /// never runs.
        /// </summary>
        public void StopDelayedCall(Coroutine call)
        {
            if (call != null)
                StopCoroutine(call);
        }
    }
}
