using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using SuperConfig;

public class LevelSceneDataMgr : SingletonInstance<LevelSceneDataMgr>
{
    private string path = "Assets/Resources/LocalFile/LevelScene/";

    public bool IsExistNormalLevel(int levelId)
    {
        return ResourceManager.GetResourceIsExist(GetNormalLevelName(levelId));
    }
    public LevelSceneData_Normal GetNormalLevel(int levelId)
    {
        if (IsExistNormalLevel(levelId))
        {
            return Object.Instantiate(
                ResourceManager.Load<LevelSceneData_Normal>(GetNormalLevelName(levelId))
                );
        }
        else
        {
            return null;
        }
    }

    public void SaveNormalLevel(LevelSceneData_Normal data)
    {
#if UNITY_EDITOR
        AssetDatabase.CreateAsset(data, path + GetNormalLevelName(data.levelId) + ".asset");
        AssetDatabase.Refresh();
#endif  
    }

    private string GetNormalLevelName(int levelId)
    {
        return "Level_Normal_" + levelId;
    }



    public bool IsExistJumpLevel(int levelId)
    {
        return ResourceManager.GetResourceIsExist(GetJumpLevelName(levelId));
    }
    public LevelSceneData_Jump GetJumpLevel(int levelId)
    {
        if (IsExistJumpLevel(levelId))
        {
            return Object.Instantiate(
                ResourceManager.Load<LevelSceneData_Jump>(GetJumpLevelName(levelId))
                );
        }
        else
        {
            return null;
        }
    }

    public void SaveJumpLevel(LevelSceneData_Jump data)
    {
#if UNITY_EDITOR
        AssetDatabase.CreateAsset(data, path + GetJumpLevelName(data.levelId) + ".asset");
        AssetDatabase.Refresh();
#endif  
    }

    private string GetJumpLevelName(int levelId)
    {
        return "Level_Jump_" + levelId;
    }


    public bool IsExistCircleLevel(int levelId)
    {
        return ResourceManager.GetResourceIsExist(GetCircleLevelName(levelId));
    }
    public LevelSceneData_Circle GetCircleLevel(int levelId)
    {
        if (IsExistCircleLevel(levelId))
        {
            return Object.Instantiate(
                ResourceManager.Load<LevelSceneData_Circle>(GetCircleLevelName(levelId))
                );
        }
        else
        {
            return null;
        }
    }

    public void SaveCircleLevel(LevelSceneData_Circle data)
    {
#if UNITY_EDITOR
        AssetDatabase.CreateAsset(data, path + GetCircleLevelName(data.levelId) + ".asset");
        AssetDatabase.Refresh();
#endif  
    }

    private string GetCircleLevelName(int levelId)
    {
        return "Level_Circle_" + levelId;
    }


    public bool IsExistWallLevel(int levelId)
    {
        return ResourceManager.GetResourceIsExist(GetWallLevelName(levelId));
    }
    public LevelSceneData_Wall GetWallLevel(int levelId)
    {
        if (IsExistWallLevel(levelId))
        {
            return Object.Instantiate(
                ResourceManager.Load<LevelSceneData_Wall>(GetWallLevelName(levelId))
                );
        }
        else
        {
            return null;
        }
    }

    public void SaveWallLevel(LevelSceneData_Wall data)
    {
#if UNITY_EDITOR
        AssetDatabase.CreateAsset(data, path + GetWallLevelName(data.levelId) + ".asset");
        AssetDatabase.Refresh();
#endif  
    }

    private string GetWallLevelName(int levelId)
    {
        return "Level_Wall_" + levelId;
    }
}
