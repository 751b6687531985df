/*
 * Runs a one-shot delayed callback on its own new GameObject: GetInstance creates and configures
 * it, StartTimer waits timeout seconds in a coroutine, and the callback fires only if the caller's
 * GameObject still exists. ResetTimer stops and restarts the wait so it counts from zero again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Ixdalor.Core.Base.Util
{
    public class UnityTimer : MonoBehaviour
    {
        public const float DEFAULTTIMEOUT = 3f;

        protected GameObject callerGameObj;
        protected Action callback;
        protected float timeout;

        public static UnityTimer GetInstance(GameObject callerGameObj, Action callback, float timeout = DEFAULTTIMEOUT)
        {
            var timer = new GameObject().AddComponent<UnityTimer>();
            // Appends the hash code so several timers get distinct object names.
            timer.name = timer.GetType().Name + timer.GetHashCode();
            timer.callerGameObj = callerGameObj;
            timer.callback = callback;
            timer.timeout = timeout;
            
            return timer;
        }

        public void StartTimer()
        {
            // Started by name so StopTimer can stop it with the same string.
            StartCoroutine("WaitAndDoCallback");
        }

        public void ResetTimer()
        {
            StopTimer();
            StartTimer();
        }

        public void StopTimer()
        {
            StopCoroutine("WaitAndDoCallback");
        }

        IEnumerator WaitAndDoCallback()
        {            
            yield return new WaitForSeconds(timeout);
            
            // Unity's overloaded null check also treats a destroyed GameObject as null, so the
            // callback is skipped once the caller is gone.
            if (callerGameObj != null)
            {
                callback();
            }
        }

    }
}
