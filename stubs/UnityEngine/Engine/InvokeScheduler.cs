// Stand-in for Unity's MonoBehaviour.Invoke scheduling (Unity engine): delayed calls by method name, in game time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class InvokeScheduler
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Name;
            public MethodInfo Method;
            public double Due;
            public float Repeat;
            public long Order;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();
        private static long s_Order;

        internal static void Schedule(MonoBehaviour owner, string methodName, float time, float repeat)
        {
            MethodInfo method = methodName == null ? null : Lifecycle.FindMethodByName(owner.GetType(), methodName);
            if (method == null || method.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Entry entry = new Entry();
            entry.Owner = owner;
            entry.Name = methodName;
            entry.Method = method;
            entry.Due = Time.CurrentTime + System.Math.Max(0f, time);
            entry.Repeat = repeat;
            entry.Order = ++s_Order;
            s_Entries.Add(entry);
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            foreach (Entry entry in s_Entries)
            {
                if (entry.Owner == owner && (methodName == null || entry.Name == methodName))
                {
                    entry.Cancelled = true;
                }
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        /// <summary>
        /// Runs the calls that are due, earliest first; a repeating one is scheduled again.
        /// </summary>
        internal static void RunDue()
        {
            double now = Time.CurrentTime;
            List<Entry> due = s_Entries.FindAll(e => !e.Cancelled && e.Due <= now + 1e-9);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (Entry entry in due)
            {
                if (entry.Cancelled)
                {
                    continue;
                }
                if (entry.Repeat > 0f)
                {
                    entry.Due += entry.Repeat;
                }
                else
                {
                    entry.Cancelled = true;
                }
                if (!entry.Owner.IsAlive)
                {
                    entry.Cancelled = true;
                    continue;
                }
                Lifecycle.Call(entry.Owner, entry.Method, null);
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Reset()
        {
            s_Entries.Clear();
        }
    }
}
