/*
 * Runs coroutines and timers on one MonoBehaviour singleton, so code that is not a component can
 * schedule work per frame or per second. The start methods wrap user enumerators in helper
 * coroutines that add a delay or a completion callback. The overloads with an out IEnumerator hand
 * back the running enumerator, which the caller can later pass to StopIE. The countdown coroutines
 * subtract Time.deltaTime each frame, report through callbacks, and end with a zero report before
 * onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程管理器
/// </summary>
public class IEManager : SingletonMono<IEManager>
{
    /// <summary>
    /// Per-frame callback of TimeDownFrame; it receives the seconds still remaining.
    /// </summary>
    public delegate void EachFrameEvent(float value);

    public void StartIE(IEnumerator ie)
    {
        if (ie != null)
        {
            StartCoroutine(ie);
        }
    }

    /// <summary>
    /// onComplete runs only after ie has finished, because the wrapper yields on the nested
    /// coroutine.
    /// </summary>
    public void StartIE(IEnumerator ie, Action onComplete)
    {
        StartIE(StartIEWhithAction(ie, onComplete));
    }

    public void StartIE(IEnumerator ie, float delayTime)
    {
        StartIE(DelayStartIE(ie, delayTime));
    }

    public void StopIE(IEnumerator ie)
    {
        if (ie != null)
        {
            StopCoroutine(ie);
        }
    }

    /// <summary>
    /// A total of zero or less starts nothing, so neither onUpdate nor onComplete is called.
    /// </summary>
    public void StartTimeDownSeconds(int totalTime, Action<int> onUpdate, Action onComplete = null)
    {
        if (totalTime <= 0)
            return;
        StartCoroutine(TimeDownSeconds(totalTime, onUpdate, onComplete));
    }

    public void StartTimeDownSeconds(int totalTime, Action<int> onUpdate, out IEnumerator ie, Action onComplete = null)
    {
        if (totalTime <= 0)
        {
            ie = null;
            return;
        }
        ie = TimeDownSeconds(totalTime, onUpdate, onComplete);
        StartCoroutine(ie);
    }

    public void StartTimeDownFrame(float totalTime, EachFrameEvent onUpdate, out IEnumerator ie, Action onComplete = null)
    {
        if (totalTime <= 0)
        {
            ie = null;
            return;
        }
        ie = TimeDownFrame(totalTime, onUpdate, onComplete);
        StartCoroutine(ie);
    }

    public void DelayAction(float delayTime, Action action)
    {
        StartCoroutine(DelaySecondInvokeAction(delayTime, action));
    }

    public void DelayFrameAction(int frameCount, Action action)
    {
        StartCoroutine(DelayFrameInvokeAction(frameCount, action));
    }

    /// <summary>
    /// Returned for the caller to run. It reports elapsed time divided by maxTime, starting with 0
    /// before the first frame, and ends with an exact 1. Example: maxTime 2 with 0.5 second frames
    /// reports 0, 0.25, 0.5, 0.75 and then 1.
    /// </summary>
    public IEnumerator TimeIncreaseAction(float maxTime, Action<float> onUpdate)
    {
        if (maxTime <= 0)
            yield break;
        float currTime = 0;
        float v = 0;
        while (currTime < maxTime)
        {
            v = currTime / maxTime;
            onUpdate?.Invoke(v);
            yield return 0;
            currTime += Time.deltaTime;
        }
        onUpdate?.Invoke(1);
    }

    private IEnumerator StartIEWhithAction(IEnumerator ie, Action onComplete, float delayTime = 0)
    {
        if (delayTime > 0f)
        {
            yield return new WaitForSeconds(delayTime);
        }
        if (ie != null)
        {
            // Yielding the started coroutine suspends this wrapper until ie completes.
            yield return StartCoroutine(ie);
        }
        if (onComplete != null)
        {
            onComplete.Invoke();
        }
        yield return 0;
    }

    private IEnumerator DelayStartIE(IEnumerator ie, float delayTime)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        StartCoroutine(ie);
        yield return 0;
    }

    public IEnumerator DelaySecondInvokeAction(float delayTime, Action action)
    {
        if (delayTime < 0)
        {
            delayTime = 0;
        }
        yield return new WaitForSeconds(delayTime);
        if (action != null)
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// A negative count becomes one frame. A count of 0 skips the loop, so the action runs inside
    /// the StartCoroutine call itself without waiting a frame.
    /// </summary>
    public IEnumerator DelayFrameInvokeAction(int frameCount, Action action)
    {
        if (frameCount < 0)
        {
            frameCount = 1;
        }
        while (frameCount > 0)
        {
            frameCount--;
            yield return 0;
        }
        if (action != null)
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Reports each whole second once, as the remaining time drops through it. Example: totalTime 3
    /// reports 3 on the first frame, then 2 once below 3, 1 below 2, and 0 while under 1. The check
    /// after the loop sends 0 only when that in-loop report was skipped, for example when one frame
    /// jumps from 1.2 to below zero.
    /// </summary>
    public IEnumerator TimeDownSeconds(int totalTime, Action<int> onUpdate, Action onComplete = null)
    {
        float currTime = totalTime;
        // Starts at -1, a value the truncated positive time never takes, so the first frame always
        // reports.
        int currIntTime = -1;
        while (currTime > 0)
        {
            if (currIntTime != (int)currTime)
            {
                currIntTime = (int)currTime;
                if (onUpdate != null) onUpdate.Invoke(currIntTime);
            }

            currTime -= Time.deltaTime;
            yield return 0;
        }
        if (onUpdate != null && currIntTime != 0) onUpdate.Invoke(0);
        if (onComplete != null) onComplete.Invoke();
    }

    /// <summary>
    /// Reports the unrounded remaining seconds every frame, then sets the time to exactly 0 for the
    /// final report.
    /// </summary>
    private IEnumerator TimeDownFrame(float totalTime, EachFrameEvent onUpdate, Action onComplete = null)
    {
        float currTime = totalTime;
        while (currTime > 0)
        {
            if (onUpdate != null)
            {
                onUpdate(currTime);
            }
            currTime -= Time.deltaTime;
            yield return 0;
        }
        currTime = 0;
        if (onUpdate != null) onUpdate(currTime);
        if (onComplete != null) onComplete.Invoke();
    }
}
