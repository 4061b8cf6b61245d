// Stand-in for the LightGame SDK's hand-over of its callbacks to Unity's main thread (ByteDance LightGame SDK): callbacks run on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// The SDK answers its calls later, never inside the call: each answer is queued here and runs
    /// on the next frame, in the order it was queued. EngineLoop.Reset drops what is still queued.
    /// </summary>
    internal static class LGMainThreadQueue
    {
        private static readonly List<Action> s_pending = new List<Action>();
        private static LGMainThreadRunner s_runner;

        static LGMainThreadQueue()
        {
            EngineLoop.ResetHooks += () => s_pending.Clear();
        }

        public static void Post(Action task)
        {
            if (task == null)
            {
                return;
            }
            s_pending.Add(task);
            if (s_runner == null)
            {
                GameObject go = new GameObject("LightGameSDKCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<LGMainThreadRunner>();
            }
        }

        public static void RunPending()
        {
            if (s_pending.Count == 0)
            {
                return;
            }
            Action[] tasks = s_pending.ToArray();
            s_pending.Clear();
            foreach (Action task in tasks)
            {
                try
                {
                    task();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal class LGMainThreadRunner : MonoBehaviour
    {
        private void Update()
        {
            LGMainThreadQueue.RunPending();
        }
    }
}
