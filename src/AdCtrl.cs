/*
 * Runs the rewarded-ad flow in three steps. WatchAd stores the ad type and parameters, then opens
 * a simulated ad window, shows a loaded ad, or starts loading one and warns the user.
 * WatchAdResult records the outcome and, on success, sends the stored type and parameters to the
 * server. AdReward handles the server's reward push by passing it to the controller for that ad
 * type. Only one request is tracked at a time, so a new WatchAd call replaces any pending one.
 */
using UnityEngine;

using System;
using UnityEngine.Events;
using FakeClient;
using static FakeServer.C2SWatchAd;

/// <summary>
/// 广告逻辑控制器
/// </summary>
public class AdCtrl : SingletonInstance<AdCtrl>
{
    /// <summary>
    /// Set by WatchAd and read later by WatchAdResult, both for statistics and for the outgoing
    /// request.
    /// </summary>
    private WatchAdType currAdType;
    private C2SWatchAd_Para adPara;
    /// <summary>
    /// Called after every client-side result, whether it succeeded or not, and after any server
    /// request has gone out.
    /// </summary>
    public Action<bool> onWatchAdResult = null;
    /// <summary>
    /// Called for every server reward push after the built-in handling, including ad types the
    /// switch below ignores.
    /// </summary>
    public Action<S2CPushAdReward> onGetAdReward = null;
    /// <summary>
    /// 向服务器请求观看广告
    /// </summary>
    /// <param name="type"></param>
    /// <param name="para"></param>
    public void WatchAd(WatchAdType type, C2SWatchAd_Para para = null)
    {
        currAdType = type;
        adPara = para;
        // When the simulated-ad flag is on, the ad manager is not touched and the window opens
        // with adTime 3.
        if (AppCenter.GetInstance().fakeAd)
        {
            UIManager.OpenUIWindow<FakeAdWindow>(new UIData_FakeAd()
            {
                adTime = 3
            });
        }
        else
        {
            if (OhayooMgr.GetInstance().IsRewardAdLoaded)
            {
                OhayooMgr.GetInstance().ShowRewardAd();
            }
            else
            {
                // No ad is ready, so a load is started and the user sees a warning whose text
                // comes from prompt config entry 1003. The type and parameters stored above stay
                // set.
                OhayooMgr.GetInstance().LoadRewardAd();
                UIData_WarnPage data = new UIData_WarnPage("系统提示",
                    SuperConfig.ConfigDataBase<CFG_PromptInfo>.Get(1003).description,
                    null, null);
                WarnPageCtrl.GetInstance().BeginWarnPage(data);
            }
        }
    }
    /// <summary>
    /// 客户端观看广告返回
    /// </summary>
    /// <param name="success">是否成功</param>
    public void WatchAdResult(bool success)
    {
        // Statistics are recorded for failed results as well as successful ones.
        SingletonInstance<DataStatisticsMgr>.GetInstance().AD_WatchAd(currAdType, success);
        if (success)
        {
            C2SWatchAd watchAd = new C2SWatchAd();
            watchAd.type = currAdType;
            // The request always carries a parameter object, so an empty one is created when
            // WatchAd received none.
            if(adPara == null)
            {
                adPara = new C2SWatchAd_Para();
            }
            watchAd.para = adPara;
            ClientMsgHandler.GetInstance().SendMsg_WatchAd(watchAd);
        }

        if (onWatchAdResult != null)
        {
            onWatchAdResult(success);
        }
    }
    /// <summary>
    /// 服务器返回广告完成结果
    /// </summary>
    /// <param name="msg"></param>
    public void AdReward(S2CPushAdReward msg)
    {
        // Each case reads only what it needs from the push. Any case that reads intParas[0] needs
        // the server to send at least one value.
        switch (msg.type)
        {
            case WatchAdType.EnergyNotEnough:
                UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward()
                {
                    energy = msg.intParas[0]
                });
                break;
            case WatchAdType.SettleMultiReward:
                SettlementCtrl.GetInstance().Send_GetSettleReward(LevelSettleRewardType.MultiReward);
                break;
            case WatchAdType.SettleBigReward:
                SettlementCtrl.GetInstance().Send_GetSettleReward(LevelSettleRewardType.BigReward);
                break;
            case WatchAdType.BackRound:
                {
                    // intParas[0] holds the play type. Jump is listed but does nothing, and Circle
                    // and Wall share a handler with their fake variants.
                    GamePlayType type = (GamePlayType)msg.intParas[0];
                    switch (type)
                    {
                        case GamePlayType.Jump:
                            break;
                        case GamePlayType.Circle:
                        case GamePlayType.FakeCircle:
                            CirclePlayCtrl.GetInstance().BackRound();
                            break;
                        case GamePlayType.Wall:
                        case GamePlayType.FakeWall:
                            WallPlayCtrl.GetInstance().BackRound();
                            break;
                    }
                }
                break;
            case WatchAdType.LittleGame_NextLevel:
                {
                    // Only Jump, Wall and Circle advance to the next level. The fake play types
                    // match no case and do nothing.
                    GamePlayType type = (GamePlayType)msg.intParas[0];
                    switch (type)
                    {
                        case GamePlayType.Jump:
                            JumpPlayCtrl.GetInstance().Next();
                            break;
                        case GamePlayType.Wall:
                            WallPlayCtrl.GetInstance().Next();
                            break;
                        case GamePlayType.Circle:
                            CirclePlayCtrl.GetInstance().Next();
                            break;
                    }
                }
                break;
            case WatchAdType.RewardLevel_Enter:
                RewardLevelCtrl.GetInstance().Get_AdBeginRewardLevel(msg.intParas[0]);
                break;
            case WatchAdType.ExtraLevel_Enter:
                ExtralLevelPrepareCtrl.GetInstance().AdEnterLevel();
                break;
            case WatchAdType.Energy_AdRecovery:
                EnergyRecoveryCtrl.GetInstance().Get_AdEnd(msg.intParas[0]);
                break;
        }

        if (onGetAdReward != null)
        {
            onGetAdReward(msg);
        }
    }

}
