/*
 * Entering the PVE play state starts LoadingMgr's scene loading of PVEPlay with a 0.5 argument.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PVEPlayStatus : IApplicationStatus
{
    public override void OnEnterStatus()
    {
        LoadingMgr.GetInstance().BeginLoading(LoadingMgr.LoadingType.ToScene, null, "PVEPlay", 0.5f);
    }
}
