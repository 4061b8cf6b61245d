/*
 * Holds the current play stage and, for each stage, at most one enter action and one leave action.
 * A stage change runs the old stage's leave action, stores the new stage, runs its enter action,
 * and then raises onChangeStage.
 */
using System;
using System.Collections.Generic;

public class PlayComponent_LevelStage : PlayComponent_Base
{
    private Dictionary<GamePlayStage, Action> onStageEnterDic = new Dictionary<GamePlayStage, Action>();
    private Dictionary<GamePlayStage, Action> onStageLeaveDic = new Dictionary<GamePlayStage, Action>();
    public PlayComponent_LevelStage(GamePlayStage originStage = GamePlayStage.PrePlay)
    {
        CurrGamePlayStage = originStage; 
    }
    public void ResetDataForContinueLevel()
    {
        CurrGamePlayStage = GamePlayStage.PrePlay;
    }
    public GamePlayStage CurrGamePlayStage
    {
        get;
        private set;
    }
    public event Action onChangeStage;
    public void SetCurrGamePlayStage(GamePlayStage tar)
    {
        // There is no same-stage check, so setting the current stage again still runs its leave
        // and enter actions.
        var leave = GetOnStageLeave(CurrGamePlayStage);
        if (leave != null)
        {
            leave.Invoke();
        }
        CurrGamePlayStage = tar;
        var enter = GetOnStageEnter(CurrGamePlayStage);
        if (enter != null)
        {
            enter.Invoke();
        }
        if (onChangeStage != null)
        {
            onChangeStage.Invoke();
        }
    }

    /// <summary>
    /// Replaces any action already set for the stage instead of combining with it. Passing null in
    /// effect removes it, since the stored null is skipped when the stage changes.
    /// </summary>
    public void SetOnStageEnter(GamePlayStage stage, Action action)
    {
        if (onStageEnterDic.ContainsKey(stage))
        {
            onStageEnterDic[stage] = action;
        }
        else 
        {
            onStageEnterDic.Add(stage, action);
        }
    }
    private Action GetOnStageEnter(GamePlayStage stage)
    {
        if (onStageEnterDic.ContainsKey(stage))
        {
            return onStageEnterDic[stage];
        }
        return null;
    }
    public void SetOnStageLeave(GamePlayStage stage, Action action)
    {
        if (onStageLeaveDic.ContainsKey(stage))
        {
            onStageLeaveDic[stage] = action;
        }
        else
        {
            onStageLeaveDic.Add(stage, action);
        }
    }
    private Action GetOnStageLeave(GamePlayStage stage)
    {
        if (onStageLeaveDic.ContainsKey(stage))
        {
            return onStageLeaveDic[stage];
        }
        return null;
    }
}
