/*
 * Drives the loading screen as a shared singleton. A Begin call records the loading mode, the
 * minimum time and the completion callback, then opens LoadingWindow. For ToScene it also switches
 * to the "Loading" scene, whose LoadingSceneCtrl loads the target scene. Progress comes in through
 * SetLoadingProgress and goes out to listeners through onSetLoadingProgress. Callers signal the
 * end with ReadyToEndLoading, and EndLoading then runs the queued end handlers, then the
 * completion callback, then hides the window; IsInLoading makes EndLoading act once per load.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingMgr : SingletonInstance<LoadingMgr>
{
    /// <summary>
    /// Holds the values 1 and 2. Any other value cast to this type reaches the default branch of
    /// the Begin methods, which clears IsInLoading and opens nothing.
    /// </summary>
    public enum LoadingType
    {
        ToScene = 1,
        KeepScene = 2
    }

    public LoadingType CurrLoadingType { get; private set; }
    public bool IsInLoading { get; private set; } = false;
    public string TarSceneName { get; private set; }
    public float MinLoadingTime { get; private set; }
    public bool IsReadyToEndLoading { get; private set; }

    float currProgress;
    public Action<float> onSetLoadingProgress;

    Action onLoadingComplete;
    public override void OnInstance()
    {
        base.OnInstance();
    }

    /// <summary>
    /// Used for the first load. It always shows the fixed background and uses the caller's minimum,
    /// 3 seconds by default. It stores the preload coroutine in ieWaitEvent so LoadingSceneCtrl
    /// runs it before the timed progress.
    /// </summary>
    public void BeginFirstLoading(LoadingType loadingType, Action onComplete, string tarScene = "", float minTime = 3)
    {
        IsReadyToEndLoading = false;
        IsInLoading = true;
        CurrLoadingType = loadingType;
        MinLoadingTime = minTime;
        ieWaitEvent = SingletonInstance<PeripheralCenter>.GetInstance().AnsyPreLoadResource();
        loadingBg = "D_Loading_0";
        switch (loadingType)
        {
            case LoadingType.ToScene:
                BeginLoading_ToScene(tarScene, onComplete);
                break;
            case LoadingType.KeepScene:
                BeginLoading_KeepScene(onComplete);
                break;
            default:
                IsInLoading = false;
                break;
        }
    }

    /// <summary>
    /// Later loads take the minimum from the app config and ignore minTime. They clear ieWaitEvent,
    /// so no preload runs. A random background is picked only when no load is already in progress,
    /// so a chained load keeps the current image.
    /// </summary>
    public void BeginLoading(LoadingType loadingType, Action onComplete, string tarScene = "", float minTime = 0.5f)
    {
        ieWaitEvent = null;
        IsReadyToEndLoading = false;
        CurrLoadingType = loadingType;
        MinLoadingTime = SingletonInstance<AppCenter>.GetInstance().config.Min_time_loading;
        if (IsInLoading == false)
        {
            // The integer Random.Range excludes its upper bound, so the index always falls in
            // 0..Count-1.
            int index = UnityEngine.Random.Range(0, SingletonInstance<GamePlayCenter>.GetInstance().LoadingImgs.Count);
            loadingBg = "D_Loading_" + SingletonInstance<GamePlayCenter>.GetInstance().LoadingImgs[index];
        }
        IsInLoading = true;
        switch (loadingType)
        {
            case LoadingType.ToScene:
                BeginLoading_ToScene(tarScene, onComplete);
                break;
            case LoadingType.KeepScene:
                BeginLoading_KeepScene(onComplete);
                break;
            default:
                IsInLoading = false;
                break;
        }
    }

    void BeginLoading_ToScene(string tarScene, Action onComplete)
    {
        TarSceneName = tarScene;
        onLoadingComplete = onComplete;
        UIData_Loading data = new UIData_Loading()
        {
            bg = loadingBg
        };
        UIManager.OpenUIWindow<LoadingWindow>(data);
        // LoadScene without a mode replaces the open scenes. The controller in the Loading scene
        // then loads TarSceneName additively.
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Nothing changes scene here. The window stays up until ReadyToEndLoading, which ends the load
    /// at once when no LoadingSceneCtrl instance exists.
    /// </summary>
    void BeginLoading_KeepScene(Action onComplete)
    {
        onLoadingComplete = onComplete;
        UIData_Loading data = new UIData_Loading()
        {
            bg = loadingBg
        };
        UIManager.OpenUIWindow<LoadingWindow>(data);
    }
    
    /// <summary>
    /// Progress never goes backwards. A lower value becomes the current value plus 0.05, and the
    /// result is then clamped to 0..1. Example: with current 0.4, a value of 0.3 gives 0.45, and a
    /// value of 1.2 gives 1.
    /// </summary>
    public void SetLoadingProgress(float value)
    {
        if(value < currProgress)
        {
            value = currProgress + 0.05f;
        }
        if(value > 1f)
        {
            value = 1f;
        }
        if(value < 0f)
        {
            value = 0f;
        }
        currProgress = value;
        if(onSetLoadingProgress != null)
        {
            onSetLoadingProgress(currProgress);
        }
    }

    event Action onLoadingEndEvent;
    /// <summary>
    /// Handlers pile up until EndLoading runs, so several callers can register before the load
    /// ends.
    /// </summary>
    public void ReadyToEndLoading(Action onLoadingEnd)
    {
        IsReadyToEndLoading = true;
        if(onLoadingEnd != null)
        {
            onLoadingEndEvent += onLoadingEnd;
        }
        if(LoadingSceneCtrl.instance == null)
        {
            EndLoading();
        }
    }

    public System.Collections.IEnumerator ieWaitEvent;
    string loadingBg;
    public void EndLoading()
    {
        if(IsInLoading == false)
        {
            return;
        }
        // Resetting progress to 0 lets the next load's first, smaller values get through instead
        // of being raised.
        currProgress = 0f;
        IsInLoading = false;
        ieWaitEvent = null;
        if (onLoadingEndEvent != null)
        {
            onLoadingEndEvent();
        }
        onLoadingEndEvent = null;
        if(onLoadingComplete != null)
        {
            onLoadingComplete();
            onLoadingComplete = null;
        }
        UIManager.HideUI(nameof(LoadingWindow));
    }
}
