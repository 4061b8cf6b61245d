// Stand-in for UnityEngine.AsyncOperation and ResourceRequest (Unity engine): operations finished by the frame loop on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private float m_Progress;
        private bool m_CompletedRaised;
        private Action<AsyncOperation> m_Completed;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_Progress; }
        }

        public bool allowSceneActivation { get; set; }

        /// <summary>
        /// Raised when the operation finishes (on a later frame); a handler added after that is
        /// called at once, as in Unity.
        /// </summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedRaised)
                {
                    Invoke(value);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void InternalSetProgress(float value)
        {
            m_Progress = value;
        }

        /// <summary>
        /// Marks the operation done (progress 1) and raises completed; a throwing handler is logged.
        /// </summary>
        internal void InternalComplete()
        {
            if (m_IsDone)
            {
                return;
            }
            m_IsDone = true;
            m_Progress = 1f;
            m_CompletedRaised = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
                {
                    Invoke(handler);
                }
            }
        }

        private void Invoke(Action<AsyncOperation> handler)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(this);
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    /// <summary>
    /// Operations to finish at the start of a later frame (work runs first, then completed).
    /// Other engine parts (resources, web requests) schedule theirs here.
    /// </summary>
    internal static class AsyncScheduler
    {
        private sealed class Entry
        {
            public AsyncOperation Operation;
            public int DueFrame;
            public Action Work;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void CompleteAfterFrames(AsyncOperation operation, int frames, Action work)
        {
            Entry entry = new Entry();
            entry.Operation = operation;
            entry.DueFrame = Time.frameCount + Math.Max(1, frames);
            entry.Work = work;
            s_Entries.Add(entry);
        }

        internal static void Tick()
        {
            List<Entry> due = s_Entries.FindAll(e => e.DueFrame <= Time.frameCount);
            if (due.Count == 0)
            {
                return;
            }
            s_Entries.RemoveAll(e => e.DueFrame <= Time.frameCount);
            foreach (Entry entry in due)
            {
                if (entry.Work != null)
                {
                    try
                    {
                        entry.Work();
                    }
                    catch (Exception e)
                    {
                        EngineLoop.ReportException(e);
                    }
                }
                entry.Operation.InternalComplete();
            }
        }

        internal static void Reset()
        {
            s_Entries.Clear();
        }
    }
}
