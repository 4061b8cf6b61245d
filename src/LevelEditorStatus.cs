/*
 * Entering this state loads the LevelEditor scene directly, without going through LoadingMgr.
 */
using UnityEngine.SceneManagement;

public class LevelEditorStatus : IApplicationStatus
{
    public override void OnEnterStatus()
    {
        SceneManager.LoadScene("LevelEditor");
    }
}
