/*
 * Level asset type with no fields of its own; CopyValue copies nothing.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "_LevelSceneData/Jump")]
public class LevelSceneData_Jump : LevelSceneData_Base
{

    private LevelSceneData_Jump(){}

    public void CopyValue(LevelSceneData_Jump origin){
    }
}
