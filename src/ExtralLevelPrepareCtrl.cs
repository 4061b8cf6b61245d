/*
 * Drives the extra-level preparation screen: it forwards zone and slot changes to the preparation
 * model, raises onMarbleSelected for each slot change, and runs the relive exchange.
 * SendReliveLevel sends the chosen team marbles, and GetReliveLevel applies the server's reply to
 * the game and resumes the level. Init must run before slot operations, since it creates the team
 * slots.
 */
using FakeClient;
using FakeServer;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 额外关卡准备界面控制器
/// </summary>
public class ExtralLevelPrepareCtrl : SingletonInstance<ExtralLevelPrepareCtrl>
{
    #region Event
    public Action<int> onMarbleSelected;
    public Action onGetReliveLevel;
    #endregion

    #region Public fuctions

    /// <summary>
    /// Selecting the current zone again does nothing.
    /// </summary>
    public void SelectZone(int id)
    {
        if(SingletonInstance<ExtralLevelPrepareModel>.GetInstance().CurrZoneId == id)
        {
            return;
        }

        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().SetCurrZoneId(id);
    }

    public void Init(int posCount)
    {
        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().InitData(posCount);
    }

    /// <summary>
    /// Marbles fill the first empty slot; with every slot taken the selection is dropped and no
    /// event fires.
    /// </summary>
    public void SelectMarbleToPos(int marbleId)
    {
        int emptyPos = SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetFirstEmptyPos();
        if(emptyPos == -1)
        {
            return;
        }

        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().SetPos(marbleId, emptyPos);

        //#Event
        if(onMarbleSelected != null)
        {
            onMarbleSelected(marbleId);
        }
    }

    /// <summary>
    /// A slot value of 0 means empty, so clearing an empty slot does nothing; the event carries the
    /// removed marble id.
    /// </summary>
    public void DeselectPos(int pos)
    {
        var marbleId = SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetMarbleIdByPos(pos);
        if(marbleId == 0)
        {
            return;
        }

        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().SetPos(0, pos);

        //#Event
        if (onMarbleSelected != null)
        {
            onMarbleSelected(marbleId);
        }
    }
    #endregion

    #region Func

    public void SendReliveLevel()
    {
        // Nothing is sent unless at least one marble is in the team.
        if (!SingletonInstance<ExtralLevelPrepareModel>.GetInstance().ReadyToReliveLevel)
        {
            return;
        }

        C2SReliveLevel msg = new C2SReliveLevel();

        msg.marbles.AddRange( SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetTeamMarble() );

        SingletonInstance<ClientMsgHandler>.GetInstance().SendMsg_ReliveMarble(msg);
    }

    /// <summary>
    /// The player's marbles and first turn are set before ContinueLevelPlay resumes the level, then
    /// listeners are told.
    /// </summary>
    public void GetReliveLevel(S2CAnsReliveLevel msg)
    {
        // 设置玩家可用弹珠
        SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(msg.marbles.ToArray());

        // 设置玩家先手
        SingletonInstance<GamePlayCenter>.GetInstance().SetFirstPlayer(0);

        // 继续当前关卡
        PVEPlayCtrl.GetInstance().ContinueLevelPlay();

        //#Event
        if(onGetReliveLevel != null)
        {
            onGetReliveLevel();
        }
    }

    #endregion

    #region Event

    public event Action onAdEnterLevel;
    public void AdEnterLevel()
    {
        onAdEnterLevel?.Invoke();
    }

    #endregion
}
