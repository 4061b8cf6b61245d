// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with coroutines and Invoke, run by EngineLoop.
using System;
using System.Collections;
using System.Reflection;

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

        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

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

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Lifecycle.FindMethodByName(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = (IEnumerator)method.Invoke(this, args);
            Coroutine started = StartCoroutine(routine);
            if (started != null)
            {
                started.m_MethodName = methodName;
            }
            return started;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                CoroutineRunner.StopByRoutine(this, routine);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                CoroutineRunner.Stop(routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            CoroutineRunner.StopByName(this, methodName);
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

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
            {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            }
            InvokeScheduler.Schedule(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            InvokeScheduler.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            InvokeScheduler.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return InvokeScheduler.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return InvokeScheduler.IsInvoking(this, methodName);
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
