/*
 * Adds a lazily created, lock-guarded singleton and a level base component on top of the shared
 * model, and builds both AIs once the players exist. InitData must call the base first, because
 * the AIs are built from SelfPlayer and OtherPlayer, which index the player list that the base
 * fills.
 */
using System.Collections.Generic;
using UnityEngine;



public class PVEPlayModel : GamePlayModelBase
{
    static object lockObj = new object();

    #region 单例相关
    static PVEPlayModel instance;
    public static PVEPlayModel GetInstance()
    {
        if (instance == null)
        {
            lock (lockObj)
            {
                if (instance == null)
                {
                    instance = new PVEPlayModel();
                }
            }
        }
        return instance;
    }
    public void ClearInstance()
    {
        instance = null;
    }
    #endregion


    public PlayComponent_LevelBase componentLevelBase;

    #region 数据初始化相关
    public void InitData(int regionLevelId, List<GamePlay_PlayerInfo> player)
    {
        base.InitData(player);

        componentLevelBase = new PlayComponent_LevelBase(regionLevelId);
        enemyAI = new PVEPlayAI(OtherPlayer, SelfPlayer);
        selfAI = new PVEPlayAI(SelfPlayer, OtherPlayer);

    }

    public override void ClearData()
    {
        base.ClearData();
        componentLevelBase = null;
    }
    #endregion
}
