/*
 * Runs the mini-games: unlocking, opening, replaying, and settling their results. Each play type
 * comes in two forms. The standalone form (Jump, Circle, Wall) tracks its own progress and open
 * state in S_LittleGameModel. The region-level form (JumpLevel, CircleLevel, WallLevel) counts as
 * a normal level through S_LevelCtrl. Each GameOver method updates state and grants rewards first,
 * then sends a reply that echoes the request, so the client always hears back after the change.
 */
using System.Linq;
using UnityEngine;

public class S_LittleGameCtrl : SingletonInstance<S_LittleGameCtrl>
{
    /// <summary>
    /// A play type that cannot be added is silently skipped and no push is sent.
    /// </summary>
    public void UnlockLittleGame(GamePlayType playType)
    {
        if (SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().CanAddPlayType(playType))
        {
            SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().AddNewPlayType(playType);
            S2CPushUnlockLittleGame msg = new S2CPushUnlockLittleGame();
            msg.playType = playType;
            SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushUnlockLittleGame(msg);
        }
    }

    /// <summary>
    /// The reply is always sent. result stays false unless CanOpenPlay allows the open; after
    /// opening, result reflects whether IsOpen reports the mode as open.
    /// </summary>
    public void OpenLittleGame(GamePlayType playType, bool isFree)
    {
        S2CAnsOpenLittleGame msg = new S2CAnsOpenLittleGame();
        msg.playType = playType;
        msg.isFree = isFree;
        if (SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().CanOpenPlay(playType, isFree))
        {
            SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().OpenPlayType(playType, isFree);
            msg.result = SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().IsOpen(playType);
            // Only opens paid by an ad (isFree false, as sent from S_AdCtrl) send the ad
            // statistic, and only when the mode has detail data.
            if(!isFree)
            {
                PlayerData_LittleGameDetail detail = SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().GetPlayTypeDetail(playType);
                if(detail != null)
                {
                    SingletonInstance<DataStatisticsMgr>.GetInstance().AD_RefreshLittleGame(detail.adTimes, playType);
                }
            }
        }
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsOpenLittleGame(msg);
    }

    public void StartJump(C2SStartJump msg)
    {

    }
    public void StartCircle(C2SStartCircle msg)
    {

    }
    public void StartWall(C2SStartWall msg)
    {

    }

    public void GameOverJump(C2SGameOverJump msg)
    {
        S2CAnsGameOverJump ansMsg = new S2CAnsGameOverJump();
        ansMsg.zoneId = msg.zoneId;
        ansMsg.levelId = msg.levelId;
        ansMsg.isWin = msg.isWin;
        ansMsg.playType = msg.playType;
        ansMsg.isQuite = msg.isQuite;
        // A reward is granted only when the config's reward id exists in CFG_Reward; any other id
        // grants nothing.
        if (msg.isWin)
        {
            if (msg.playType == GamePlayType.Jump)
            {
                // Advances the standalone progress. Once every level has been passed, the mode is
                // closed.
                SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                if (SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }

                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(msg.levelId).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            }
            else if (msg.playType == GamePlayType.JumpLevel)
            {
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(msg.zoneId,msg.levelId);
                // The region level's row gives the row in CFG_LittleGameJump to use. If region
                // level 12 has level 3, the reward comes from jump row 3.
                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(msg.levelId).level).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            }
        }
        else
        {
            // A lost region level is recorded as a loss, just as for a normal level. A lost
            // standalone game closes the mode, unless isQuite is set, in which case it stays open.
            if (msg.playType == GamePlayType.JumpLevel)
            {
                SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().AddLevelLose(msg.levelId);
            }
            else
            {
                if(!msg.isQuite)
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
        }
        // Only standalone wins are checked for a rank update.
        if (msg.isWin && msg.playType == GamePlayType.Jump)
        {
            SingletonInstance<FakeServer.S_RankCtrl>.GetInstance().CheckUpdateRank(msg.playType);
        }
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsGameOverJump(ansMsg);
    }

    public void GameOverCircle(C2SGameOverCircle msg)
    {
        S2CAnsGameOverCircle ansMsg = new S2CAnsGameOverCircle();
        ansMsg.zoneId = msg.zoneId;
        ansMsg.levelId = msg.levelId;
        ansMsg.isWin = msg.isWin;
        ansMsg.playType = msg.playType;
        ansMsg.isQuite = msg.isQuite;
        // Collected resources are granted before the win check, so they are kept even when the
        // game is lost.
        GetLittleGameSettleReward(msg.settleResource);
        if (msg.isWin)
        {
            if (msg.playType == GamePlayType.Circle)
            {
                SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                if (SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }

                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(msg.levelId).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            } else if (msg.playType == GamePlayType.CircleLevel)
            {
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(msg.zoneId, msg.levelId);
                // Uses the same indirection as JumpLevel: the region level's level field selects
                // the CFG_LittleGameCircle row.
                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(msg.levelId).level).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            }
        }
        else
        {
            if (msg.playType == GamePlayType.CircleLevel)
            {
                SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().AddLevelLose(msg.levelId);
            } else
            {
                if(!msg.isQuite)
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
        }
        if (msg.isWin && msg.playType == GamePlayType.Circle)
        {
            SingletonInstance<FakeServer.S_RankCtrl>.GetInstance().CheckUpdateRank(msg.playType);
        }
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsGameOverCircle(ansMsg);
    }

    public void GameOverWall(C2SGameOverWall msg)
    {
        S2CAnsGameOverWall ansMsg = new S2CAnsGameOverWall();
        ansMsg.zoneId = msg.zoneId;
        ansMsg.levelId = msg.levelId;
        ansMsg.isWin = msg.isWin;
        ansMsg.playType = msg.playType;
        ansMsg.point = msg.point;
        ansMsg.isQuite = msg.isQuite;
        // As in GameOverCircle, the resources collected during play are granted whether the game
        // is won or lost.
        GetLittleGameSettleReward(msg.settleResource);
        if (msg.isWin)
        {
            if (msg.playType == GamePlayType.Wall)
            {
                SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                if (SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
                // Stores the score reported by the client for the Wall mode; this happens only on
                // a standalone win.
                SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().SetPara(msg.playType, msg.point);

                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(msg.levelId).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            } else if (msg.playType == GamePlayType.WallLevel)
            {
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(msg.zoneId,msg.levelId);
                // The CFG_RegionLevels row selects the CFG_LittleGameWall row whose reward is
                // granted.
                int rewardId = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(msg.levelId).level).reward;
                if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId))
                {
                    GetLittleGameReward(rewardId);
                }
            }
        }
        else
        {
            if (msg.playType == GamePlayType.WallLevel)
            {
                SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().AddLevelLose(msg.levelId);
            } else
            {
                if(!msg.isQuite)
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
        }
        if (msg.isWin && msg.playType == GamePlayType.Wall)
        {
            SingletonInstance<FakeServer.S_RankCtrl>.GetInstance().CheckUpdateRank(msg.playType);
        }
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsGameOverWall(ansMsg);
    }

    public void ContinueLittleGame(GamePlayType playType,int zoneId,int levelId)
    {
        S2CAnsContinueLittleGame ansMsg = new S2CAnsContinueLittleGame();
        ansMsg.playType = playType;
        ansMsg.zoneId = zoneId;
        ansMsg.levelId = levelId;
        // Starts as false, so a standalone mode that cannot be replayed is refused.
        ansMsg.result = false;
        switch (playType)
        {
            case GamePlayType.Jump:
            case GamePlayType.Circle:
            case GamePlayType.Wall:
                // A standalone mode is replayed only when the model allows it. Every other play
                // type is accepted with no change to the model.
                if(SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().CanReplay(playType))
                {
                    SingletonInstance<FakeServer.S_LittleGameModel>.GetInstance().Replay(playType);
                    ansMsg.result = true;
                }
                break;
            default:
                {
                    ansMsg.result = true;
                }
                break;
        }
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsContinueLittleGame(ansMsg);
    }

    private void GetLittleGameReward(int rewardId)
    {
        // Every fixed mini-game reward is recorded under the LittleGameReward source.
        SingletonInstance<FakeServer.S_PlayerDataCtrl>.GetInstance().GetReward(rewardId, GetGameResourceWay.LittleGameReward);
    }

    private void GetLittleGameSettleReward(GameSettle_GetResource settleResource)
    {
        // A null result is ignored. TotalMarble is read without a null check, so it must be
        // non-null whenever settleResource is set.
        if (settleResource == null)
        {
            return;
        }
        // Each resource is added only if it is positive or non-empty, so zero amounts never reach
        // the currency or bag controllers.
        if(settleResource.TotalCoin>0)
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().AddCoin(settleResource.TotalCoin, GetGameResourceWay.LittleGameReward);
        }
        if(settleResource.TotalEnergy>0)
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().AddEnergy(settleResource.TotalEnergy, GetGameResourceWay.LittleGameReward, true);
        }
        if(settleResource.TotalMarble.Count>0)
        {
            SingletonInstance<FakeServer.S_BagCtrl>.GetInstance().GetMarbles(settleResource.TotalMarble,GetGameResourceWay.LittleGameReward);
        }
    }

    public void GetLittleGameDoubleReward(DoubleRewardType from, int rewardId)
    {
        // The reward is granted before the push is sent, and the push carries only the source and
        // the reward id.
        SingletonInstance<FakeServer.S_PlayerDataCtrl>.GetInstance().GetReward(rewardId, GetGameResourceWay.LittleGameDoubleReward);
        //算法，规则，都是服务器控制的，服务器给了
        S2CPushGetDoubleReward msg = new S2CPushGetDoubleReward();
        msg.from = from;
        msg.intArrayPara.Add(rewardId);
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushGetDoubleReward(msg);
    }
}
