// Stand-in for Unity's player loop (Unity engine): the host/test hook that runs frames deterministically.
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// One Frame(): scene operations that are due and finished async operations; Start for new
    /// scripts; fixed steps (FixedUpdate, physics, WaitForFixedUpdate); Start again;
    /// Update; coroutines; LateUpdate; due Invoke calls; tweens; deferred Destroy; WaitForEndOfFrame;
    /// deferred Destroy again.
    /// </summary>
    public static class EngineLoop
    {
        private static bool s_InFrame;

        /// <summary>
        /// Seconds of game time per frame (unscaled); default 1/60.
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>
        /// The tween libraries' update (after LateUpdate and Invoke).
        /// </summary>
        internal static event Action TweenPhase;

        /// <summary>
        /// Extra state to clear in Reset (libraries outside the engine).
        /// </summary>
        internal static event Action ResetHooks;

        public static void Frame()
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("EngineLoop.Frame cannot run inside a frame.");
            }
            s_InFrame = true;
            try
            {
                Time.BeginFrame(FrameTime);
                Input.BeginFrame();
                SceneManager.ProcessOperations();
                AsyncScheduler.Tick();
                Lifecycle.RunStarts();
                RunFixedSteps();
                Lifecycle.RunStarts();
                Lifecycle.RunPhase(Lifecycle.Phase.Update);
                CoroutineRunner.ResumeAfterUpdate();
                Lifecycle.RunPhase(Lifecycle.Phase.LateUpdate);
                InvokeScheduler.RunDue();
                RaiseSafely(TweenPhase);
                Lifecycle.ProcessDestroyQueue();
                CoroutineRunner.ResumeKind(Coroutine.WaitKind.EndOfFrame);
                Lifecycle.ProcessDestroyQueue();
                Lifecycle.Compact();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        private static void RunFixedSteps()
        {
            double fixedDelta = Time.fixedDeltaTime;
            while (Time.s_FixedTime + fixedDelta <= Time.s_Time + 1e-7)
            {
                Time.s_FixedTime += fixedDelta;
                Time.s_InFixedStep = true;
                try
                {
                    Lifecycle.RunPhase(Lifecycle.Phase.FixedUpdate);
                    Physics2DWorld.Step((float)fixedDelta);
                    CoroutineRunner.ResumeKind(Coroutine.WaitKind.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
        }

        private static void RaiseSafely(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        /// <summary>
        /// Runs frames for that much game time (at FrameTime each, at least one for a positive time).
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Drops every object (no messages), scenes, time, input, coroutines, Invoke calls, tweens,
        /// PlayerPrefs memory and resource caches. Scene registrations stay.
        /// </summary>
        public static void Reset()
        {
            Lifecycle.ResetAll();
            CoroutineRunner.Reset();
            InvokeScheduler.Reset();
            AsyncScheduler.Reset();
            SceneManager.ResetScenes();
            Time.ResetTime();
            Input.ResetInput();
            Screen.ResetScreen();
            PlayerPrefs.ResetMemory();
            SystemInfo.ResetCache();
            Resources.ResetCaches();
            Random.ResetState();
            Application.ResetState();
            Camera.ResetCameras();
            EventSystem.ResetCurrent();
            Physics2DWorld.Reset();
            RaiseSafely(ResetHooks);
            s_InFrame = false;
        }

        /// <summary>
        /// The host's window gaining or losing focus: OnApplicationFocus(bool) to live scripts.
        /// </summary>
        public static void SendApplicationFocus(bool hasFocus)
        {
            Lifecycle.Broadcast("OnApplicationFocus", hasFocus);
        }

        public static void SendApplicationPause(bool pauseStatus)
        {
            Lifecycle.Broadcast("OnApplicationPause", pauseStatus);
        }

        /// <summary>
        /// The program sent to the background for that many seconds and brought back, as on a
        /// device: focus lost and paused, Time.realtimeSinceStartup moves on while no frame runs
        /// (game time stands still), then resumed and focus back.
        /// </summary>
        public static void SpendInBackground(float seconds)
        {
            SendApplicationFocus(false);
            SendApplicationPause(true);
            Time.s_Realtime += seconds;
            SendApplicationPause(false);
            SendApplicationFocus(true);
        }

        /// <summary>
        /// Logs an exception from game code. The host calls it too for an exception from a click or
        /// edit handler, which Unity's event system logs and goes on.
        /// </summary>
        public static void ReportException(Exception e)
        {
            Debug.LogException(e);
        }
    }
}
