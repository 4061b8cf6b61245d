// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine): WaitForSeconds, nested IEnumerator, Coroutine, AsyncOperation...
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A yield that waits while keepWaiting is true; as in Unity it is an IEnumerator, so the
    /// scheduler runs it as a nested routine that yields null each frame.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Routine,
            Operation
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal Coroutine m_Parent;
        internal Coroutine m_Child;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal bool m_Running;
        internal WaitKind m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal Coroutine m_WaitRoutine;
        internal AsyncOperation m_WaitOperation;

        internal Coroutine()
        {
        }
    }

    /// <summary>
    /// Runs every coroutine in start order. A nested IEnumerator becomes a child routine; its parent
    /// resumes in the same frame the child ends (a Coroutine yielded likewise).
    /// </summary>
    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            s_All.Add(co);
            owner.m_CoroutineCount++;
            Step(co);
            return co;
        }

        private static Coroutine StartChild(Coroutine parent, IEnumerator routine)
        {
            Coroutine child = new Coroutine();
            child.m_Owner = parent.m_Owner;
            child.m_Routine = routine;
            child.m_Parent = parent;
            parent.m_Child = child;
            s_All.Add(child);
            parent.m_Owner.m_CoroutineCount++;
            return child;
        }

        /// <summary>
        /// Advances the routine until it yields something that has to wait.
        /// </summary>
        private static void Step(Coroutine co)
        {
            if (co.m_Done || co.m_Running)
            {
                return;
            }
            co.m_Running = true;
            try
            {
                while (!co.m_Done)
                {
                    co.m_Wait = Coroutine.WaitKind.None;
                    bool moved;
                    try
                    {
                        moved = co.m_Routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        EngineLoop.ReportException(e);
                        End(co, false);
                        return;
                    }
                    if (co.m_Done)
                    {
                        // Stopped from inside its own body.
                        return;
                    }
                    if (!moved)
                    {
                        End(co, true);
                        return;
                    }
                    if (!SetWait(co, co.m_Routine.Current))
                    {
                        return;
                    }
                }
            }
            finally
            {
                co.m_Running = false;
            }
        }

        /// <summary>
        /// Records what the routine waits for; true when it may go on at once.
        /// </summary>
        private static bool SetWait(Coroutine co, object yielded)
        {
            if (yielded == null)
            {
                co.m_Wait = Coroutine.WaitKind.NextFrame;
                co.m_WaitFrame = Time.frameCount;
                return false;
            }
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null)
            {
                co.m_Wait = Coroutine.WaitKind.Seconds;
                co.m_WaitUntil = Time.CurrentTime + seconds.m_Seconds;
                return false;
            }
            if (yielded is WaitForEndOfFrame)
            {
                co.m_Wait = Coroutine.WaitKind.EndOfFrame;
                return false;
            }
            if (yielded is WaitForFixedUpdate)
            {
                co.m_Wait = Coroutine.WaitKind.FixedUpdate;
                return false;
            }
            Coroutine other = yielded as Coroutine;
            if (other != null)
            {
                if (other.m_Done)
                {
                    return true;
                }
                co.m_Wait = Coroutine.WaitKind.Routine;
                co.m_WaitRoutine = other;
                other.m_Waiters.Add(co);
                return false;
            }
            AsyncOperation operation = yielded as AsyncOperation;
            if (operation != null)
            {
                co.m_Wait = Coroutine.WaitKind.Operation;
                co.m_WaitOperation = operation;
                co.m_WaitFrame = Time.frameCount;
                return false;
            }
            IEnumerator nested = yielded as IEnumerator;
            if (nested != null)
            {
                Coroutine child = StartChild(co, nested);
                co.m_Wait = Coroutine.WaitKind.Routine;
                co.m_WaitRoutine = child;
                child.m_Waiters.Add(co);
                Step(child);
                // The child may have ended at once and released this routine.
                return co.m_Wait == Coroutine.WaitKind.None && !co.m_Done;
            }
            // Any other value (0, a number, a string...) waits one frame, as null does.
            co.m_Wait = Coroutine.WaitKind.NextFrame;
            co.m_WaitFrame = Time.frameCount;
            return false;
        }

        /// <summary>
        /// Ends a routine. A finished one releases the routines waiting for it; a stopped or failed
        /// one does not, as in Unity.
        /// </summary>
        private static void End(Coroutine co, bool finished)
        {
            if (co.m_Done)
            {
                return;
            }
            co.m_Done = true;
            s_All.Remove(co);
            if (co.m_Owner != null)
            {
                co.m_Owner.m_CoroutineCount--;
            }
            if (co.m_Parent != null && co.m_Parent.m_Child == co)
            {
                co.m_Parent.m_Child = null;
            }
            if (co.m_Child != null)
            {
                End(co.m_Child, false);
            }
            if (!finished)
            {
                co.m_Waiters.Clear();
                return;
            }
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                if (waiter.m_Done || waiter.m_Wait != Coroutine.WaitKind.Routine || waiter.m_WaitRoutine != co)
                {
                    continue;
                }
                waiter.m_Wait = Coroutine.WaitKind.None;
                waiter.m_WaitRoutine = null;
                if (!waiter.m_Running)
                {
                    Step(waiter);
                }
            }
        }

        internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Owner == owner && ReferenceEquals(co.m_Routine, routine) && co.m_Parent == null)
                {
                    End(co, false);
                }
            }
        }

        internal static void StopAllOf(MonoBehaviour owner)
        {
            if (owner.m_CoroutineCount <= 0)
            {
                return;
            }
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Owner == owner)
                {
                    End(co, false);
                }
            }
        }

        /// <summary>
        /// After Update: routines waiting a frame, for seconds or for an operation.
        /// </summary>
        internal static void ResumeAfterUpdate()
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done || co.m_Running)
                {
                    continue;
                }
                bool ready = false;
                switch (co.m_Wait)
                {
                    case Coroutine.WaitKind.NextFrame:
                        ready = Time.frameCount > co.m_WaitFrame;
                        break;
                    case Coroutine.WaitKind.Seconds:
                        ready = Time.CurrentTime >= co.m_WaitUntil - 1e-9;
                        break;
                    case Coroutine.WaitKind.Operation:
                        ready = co.m_WaitOperation.isDone && Time.frameCount > co.m_WaitFrame;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }

        internal static void ResumeKind(Coroutine.WaitKind kind)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (!co.m_Done && !co.m_Running && co.m_Wait == kind)
                {
                    Step(co);
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in s_All)
            {
                co.m_Done = true;
            }
            s_All.Clear();
        }
    }
}
