/*
 * Entering this state starts LoadingMgr's scene loading of LittleGame. Whatever GamePlayCenter's
 * hide-loading flag holds, the same call with a 0.5 argument is made.
 */
using UnityEngine;

public class LittleGameStatus : IApplicationStatus
{
    public override void OnEnterStatus()
    {
        if (GamePlayCenter.GetInstance().HideLoadingFromMainToLittleGame)
        {
            LoadingMgr.GetInstance().BeginLoading(LoadingMgr.LoadingType.ToScene, null, "LittleGame", 0.5f);
        }
        else
        {
            LoadingMgr.GetInstance().BeginLoading(LoadingMgr.LoadingType.ToScene, null, "LittleGame", 0.5f);
        }
    }
}
