/*
 * Runs the Loading scene's side of a load. On Awake it frees memory and, for ToScene loads, starts
 * loading LoadingMgr.TarSceneName additively. A per-frame coroutine then reports progress to
 * LoadingMgr. When LoadingMgr.ieWaitEvent holds a preload, it runs first through DoWaitEvent while
 * progress follows elapsed time. The load ends by unloading the Loading scene and calling
 * EndLoading, either once the minimum time has passed and IsReadyToEndLoading is set, or after 10
 * seconds whatever the state; the static instance tells ReadyToEndLoading that this controller
 * will finish.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

public class LoadingSceneCtrl : MonoBehaviour
{
    public static LoadingSceneCtrl instance;
    float beginLoadingTimeMark;
    float currLoadingTime;

    AsyncOperation asynInfo;
    bool isDoingWaitEvent;
    private void Awake()
    {
        GC.Collect();
        Resources.UnloadUnusedAssets();
        instance = this;
        if (SingletonInstance<LoadingMgr>.GetInstance().CurrLoadingType == LoadingMgr.LoadingType.ToScene)
        {
            LoadTarScene();
        }
    }
    void LoadTarScene()
    {
        isDoingWaitEvent = false;
        // Real time keeps the elapsed loading time independent of Time.timeScale.
        beginLoadingTimeMark = Time.realtimeSinceStartup;
        asynInfo = SceneManager.LoadSceneAsync(SingletonInstance<LoadingMgr>.GetInstance().TarSceneName, LoadSceneMode.Additive);
        StartCoroutine(Loading());
    }

    /// <summary>
    /// Used by Loading() to run the wait coroutine, keeping isDoingWaitEvent true until it finishes.
    /// </summary>
    IEnumerator DoWaitEvent(IEnumerator ie)
    {
        isDoingWaitEvent = true;
        if(ie != null)
        {
            yield return StartCoroutine(ie);
        }
        yield return 0;
        isDoingWaitEvent = false;
    }
    IEnumerator Loading()
    {
        bool isDoIE = false;
        while (true)
        {
            if (isDoIE == false && SingletonInstance<LoadingMgr>.GetInstance().ieWaitEvent != null)
            {
                isDoIE = true;
                // Started through DoWaitEvent, so the loop below waits for the preload while
                // showing timed progress.
                StartCoroutine(DoWaitEvent(SingletonInstance<LoadingMgr>.GetInstance().ieWaitEvent));
                while (isDoingWaitEvent)
                {
                    yield return 0;
                    currLoadingTime = Time.realtimeSinceStartup - beginLoadingTimeMark;
                    // With a zero minimum, progress during the preload is scaled against 10
                    // seconds, the same limit as the forced end. For example, 4 s elapsed reports
                    // 0.4.
                    if (SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime == 0)
                    {
                        SingletonInstance<LoadingMgr>.GetInstance().SetLoadingProgress(currLoadingTime / 10);
                    }
                    else
                    {
                        SingletonInstance<LoadingMgr>.GetInstance().SetLoadingProgress(currLoadingTime / SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime);
                    }
                }
            }
            currLoadingTime = Time.realtimeSinceStartup - beginLoadingTimeMark;

            // With a zero minimum, progress follows the async scene load and an end is attempted
            // on every frame.
            if (SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime == 0)
            {
                SingletonInstance<LoadingMgr>.GetInstance().SetLoadingProgress(asynInfo.progress);
                ToEndLoading();
            }
            else if (currLoadingTime < SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime)
            {
                if (currLoadingTime > SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime)
                {
                    currLoadingTime = SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime;
                }
                // Example: with a 0.5 s minimum and 0.2 s elapsed, this reports 0.4.
                SingletonInstance<LoadingMgr>.GetInstance().SetLoadingProgress(currLoadingTime / SingletonInstance<LoadingMgr>.GetInstance().MinLoadingTime);
            }
            else
            {
                // After the minimum has passed, the load ends as soon as ReadyToEndLoading has
                // been called; until then the loop keeps polling each frame.
                ToEndLoading();
            }

            // The 10-second limit is measured from the start mark, so it includes the preload. It
            // ends loading even if ReadyToEndLoading is never called.
            if (currLoadingTime >= 10)
            {
                ToEndLoading(true);
            }
            yield return 0;
        }
    }

    void ToEndLoading(bool forceEnd = false)
    {
        if(forceEnd || SingletonInstance<LoadingMgr>.GetInstance().IsReadyToEndLoading)
        {
            SceneManager.UnloadSceneAsync("Loading");
            SingletonInstance<LoadingMgr>.GetInstance().EndLoading();
        }
    }

    void OnDestroy()
    {
        // Clearing the instance lets ReadyToEndLoading end later loads directly.
        instance = null;
    }
}
