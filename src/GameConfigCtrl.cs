/*
 * Holds inspector-set debug and config flags on a persistent object and exposes it through the
 * static Instance. On Awake it copies four of the flags into the AppCenter singleton. It then
 * opens the CheatWindow when the debug flag it just copied is set.
 */
using UnityEngine;

public class GameConfigCtrl : MonoBehaviour {
    public static GameConfigCtrl Instance;

    public bool debugMod;

    public int configId;

    public bool selfAI;

    public bool allKill;

    public bool ignoreGuide;

    public bool isAllUnlock;

    public float shakeInterval = 0.08f;

    void Awake()
    {
        MonoBehaviour.DontDestroyOnLoad (this.gameObject);

        Instance = this;
        // This must run before the debugMod check below, because that check reads the value copied
        // here.
        UpdateConfig(true);
        if (SingletonInstance<AppCenter>.GetInstance().debugMod) {
            UIManager.OpenUIWindow<CheatWindow> ();
        }
    }

    void UpdateConfig(bool foucs)
    {
        AppCenter appCenter = SingletonInstance<AppCenter>.GetInstance();
        appCenter.debugMod = debugMod;
        appCenter.configId = configId;
        appCenter.isIgnoreGuide = ignoreGuide;
        appCenter.isAllUnlock = isAllUnlock;
    }
}
