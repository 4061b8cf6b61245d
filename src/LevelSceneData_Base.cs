/*
 * Abstract ScriptableObject base for level assets, holding the level id and the 2D per-unit
 * transform record the level builders store.
 */
using UnityEngine;
using System;

/// <summary>
/// 关卡基础数据
/// </summary> 
public abstract class LevelSceneData_Base : ScriptableObject 
{
    // 关卡编号
    public int levelId;

    [Serializable]
    public struct LevelTransform
    {
        public float positionX, positionY;
        public float eulerZ;
        public float scaleX, scaleY;

        /// <summary>
        /// Copy duplicates all five fields, the same result as plain struct assignment.
        /// </summary>
        public static LevelTransform Copy(LevelTransform origin){
            LevelTransform tran = new LevelTransform();
            tran.positionX = origin.positionX;
            tran.positionY = origin.positionY;
            tran.eulerZ = origin.eulerZ;
            tran.scaleX = origin.scaleX;
            tran.scaleY = origin.scaleY;

            return tran;
        }
    }
}
