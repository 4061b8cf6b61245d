/*
 * Loads the MainMenu scene through LoadingMgr. The first entry of this instance uses
 * BeginFirstLoading with 3; every later entry uses BeginLoading with 0.5.
 */
using UnityEngine;

public class MainMenuStatus : IApplicationStatus
{
    public bool firstEnter = true;

    public override void OnEnterStatus()
    {
       if(firstEnter)
        {
            firstEnter = false;
            LoadingMgr.GetInstance().BeginFirstLoading(LoadingMgr.LoadingType.ToScene, null, "MainMenu",3);
        }
        else
            LoadingMgr.GetInstance().BeginLoading(LoadingMgr.LoadingType.ToScene, null, "MainMenu",0.5f);
    }
}
