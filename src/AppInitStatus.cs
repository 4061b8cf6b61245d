/*
 * Application state for startup. The first creation calls OnFirstApp once. Each later entry
 * requests the AppInit scene if another scene is active, then calls InitApp.
 */
using UnityEngine.SceneManagement;

public class AppInitStatus : IApplicationStatus
{
    public override void OnCreate()
    {
        base.OnCreate();
        AppInitCtrl.GetInstance().OnFirstApp();
    }

    public override void OnEnterStatus()
    {
        if (SceneManager.GetActiveScene().name != "AppInit")
        {
            SceneManager.LoadScene("AppInit");
        }
        AppInitCtrl.GetInstance().InitApp();
    }
}
