// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with coroutines and Invoke, run by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal bool m_Registered;
        /// <summary>
        /// Number of running coroutines owned by this behaviour (lets deactivation skip the scan).
        /// </summary>
        internal int m_CoroutineCount;

        // ---- coroutines ----

        /// <summary>
        /// Runs the routine to its first yield at once; fails (null, logged) on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!IsAlive || !m_GameObject.IsLiveActive)
            {
                string objectName = m_GameObject == null ? "null" : m_GameObject.name;
                Debug.LogError("Coroutine couldn't be started because the the game object '" + objectName + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                CoroutineRunner.StopByRoutine(this, routine);
            }
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAllOf(this);
        }

        // ---- Invoke ----

        /// <summary>
        /// Calls the named method (public or private, no parameters) after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            InvokeScheduler.Schedule(this, methodName, time, -1f);
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
