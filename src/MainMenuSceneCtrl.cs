/*
 * Sets up the main menu scene in Start. The first entry in a session opens MainMenuWindow and
 * records the visit; later entries open NavigationWindow instead. It then lets LoadingMgr end the
 * load unless GamePlayCenter flags otherwise, runs any pending onSceneInit once, and starts the
 * background music.
 */
using UnityEngine;

public class MainMenuSceneCtrl : MonoBehaviour
{
    public static MainMenuSceneCtrl Instance;
    private void Awake()
    {
        // Only the first controller claims the static reference.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        if(SingletonInstance<AppCenter>.GetInstance().isEnteredMainMenu == false)
        {
            SingletonInstance<AppCenter>.GetInstance().isEnteredMainMenu = true;
            UIManager.OpenUIWindow<MainMenuWindow>();
            SingletonInstance<DataStatisticsMgr>.GetInstance().Misc_EnterHome();
        }
        else
        {
            UIManager.OpenUIWindow<NavigationWindow>();
        }
        // When HideLoadingFromMainToLittleGame is set, the loading screen is left open here.
        if (SingletonInstance<GamePlayCenter>.GetInstance().HideLoadingFromMainToLittleGame == false)
        {
            SingletonInstance<LoadingMgr>.GetInstance().ReadyToEndLoading(null);
        }
        if(SingletonInstance<MainMenuModel>.GetInstance().onSceneInit != null)
        {
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit();
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit = null;
        }
        SoundManager.GetInstance().PlayBGMusic(1);
    }

    private void OnDestroy()
    {
        // NavigationWindow is closed when the scene goes away.
        UIManager.HideUI(nameof(NavigationWindow));
    }
}
