/*
 * Relays mini-game traffic between the message handler and the rest of the game.
 * SendOpenLittleGame_Free checks eligibility in LittleGameModel before sending. Answers come back
 * through the Get methods, which update LittleGameModel first and then pass the message to
 * JumpPlayCtrl, CirclePlayCtrl or WallPlayCtrl, or raise an event.
 */
using System;


public class LittleGameCtrl : SingletonInstance<LittleGameCtrl>
{
    /// <summary>
    /// Raised for every open answer, whether it succeeded or not.
    /// </summary>
    public Action<S2CAnsOpenLittleGame> onGetOpenLittleGame;

    public Action<int> onGetLittleGameDoubleReward;

    public void GetUnlockLittleGame(GamePlayType playType)
    {
        SingletonInstance<LittleGameModel>.GetInstance().AddNewPlayType(playType);
    }

    /// <summary>
    /// Only the free path is sent from here. If the local free check fails, nothing is sent.
    /// </summary>
    public void SendOpenLittleGame_Free(GamePlayType type)
    {
        if (!SingletonInstance<LittleGameModel>.GetInstance().CanOpenPlay(type, true))
        {
            return;
        }

        C2SOpenLittleGame msg = new C2SOpenLittleGame();
        msg.playType =type;

        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_OpenLittleGame(msg);
    }

    public void GetOpenLittleGame(S2CAnsOpenLittleGame msg)
    {
        // The model is updated only on success, but listeners below get the answer either way.
        if (msg.result)
        {
            SingletonInstance<LittleGameModel>.GetInstance().OpenPlayType(msg.playType, msg.isFree);
        }

        onGetOpenLittleGame?.Invoke(msg);
    }



    /// <summary>
    /// On a win, the message's level id becomes the pass index, and the mode closes once all levels
    /// are passed. A loss that is not a quit closes the mode, and a quit leaves it open. Other play
    /// types skip the model update, but the play controller always receives the message.
    /// </summary>
    public void GetGameOverJump(S2CAnsGameOverJump msg)
    {
        if (msg.playType == GamePlayType.Jump)
        {
            if (msg.isWin)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                if (SingletonInstance<LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
            else if (!msg.isQuite)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
            }
        }

        SingletonInstance<JumpPlayCtrl>.GetInstance().GameOver(msg);
    }

    public void GetGameOverCircle(S2CAnsGameOverCircle msg)
    {
        if (msg.playType == GamePlayType.Circle)
        {
            if (msg.isWin)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                if (SingletonInstance<LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
            else if (!msg.isQuite)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
            }
        }

        SingletonInstance<CirclePlayCtrl>.GetInstance().GameOver(msg);
    }

    public void GetGameOverWall(S2CAnsGameOverWall msg)
    {
        if (msg.playType == GamePlayType.Wall)
        {
            if (msg.isWin)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ChangePassLeveIndex(msg.playType, msg.levelId, true);
                // The wall mode also stores the message's point value in para01.
                SingletonInstance<LittleGameModel>.GetInstance().SetPara(msg.playType, msg.point);

                if (SingletonInstance<LittleGameModel>.GetInstance().IsPassAll(msg.playType))
                {
                    SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
                }
            }
            else if (!msg.isQuite)
            {
                SingletonInstance<LittleGameModel>.GetInstance().ClosePlayType(msg.playType);
            }
        }

        SingletonInstance<WallPlayCtrl>.GetInstance().GameOver(msg);
    }


    public void GetContinueLittleGame(S2CAnsContinueLittleGame msg)
    {
        // Level play does not go through Replay; otherwise Replay re-checks CanReplay and counts
        // the replay.
        if (!SingletonInstance<GamePlayCenter>.GetInstance().GetIsLevelPlay(msg.playType))
        {
            SingletonInstance<LittleGameModel>.GetInstance().Replay(msg.playType);
        }

        // A mode and its level variant revive through the same play controller.
        if (msg.playType == GamePlayType.Jump || msg.playType== GamePlayType.JumpLevel)
        {
            SingletonInstance<JumpPlayCtrl>.GetInstance().Relive();
        }
        else if (msg.playType == GamePlayType.Circle || msg.playType == GamePlayType.CircleLevel)
        {
            SingletonInstance<CirclePlayCtrl>.GetInstance().Relive();
        }
        else if (msg.playType == GamePlayType.Wall || msg.playType == GamePlayType.WallLevel)
        {
            SingletonInstance<WallPlayCtrl>.GetInstance().Relive();
        }
    }

    /// <summary>
    /// Just forwards the reward id to subscribers.
    /// </summary>
    public void GetLittleGameDoubleReward(int rewardId)
    {
        this.onGetLittleGameDoubleReward?.Invoke(rewardId);
    }

}
