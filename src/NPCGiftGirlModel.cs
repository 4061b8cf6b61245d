/*
 * Holds the gift girl's saved state, taken from the player data, and the rules that apply to it.
 * She can begin work only inside one of three daily time windows. Those windows come from the
 * CFG_GiftGirl entry chosen by currId, which UpdateCurrId sets from the latest level zone. A gift
 * is claimable while she works and has not been claimed. needNotice is raised on creation when a
 * gift is claimable and on each accepted BeginWork.
 */
using SuperConfig;
using System;
using System.Collections.Generic;

public class NPCGiftGirlModel : SingletonInstance<NPCGiftGirlModel>
{
    public bool needNotice = false;
    public override void OnInstance()
    {
        base.OnInstance();
        GiftGirl = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.giftGirl;
        if(CanGetGift)
        {
            needNotice = true;
        }
    }

    public PlayerData_GiftGirl GiftGirl { get; private set; }

    public CFG_GiftGirl CFGGiftGirl { get { return ConfigDataBase<CFG_GiftGirl>.Get(GiftGirl.currId); } }

    public bool CanBeginWork { get { return IsInWorkTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime); } }

    public bool IsInWorkTime(DateTime time)
    {
        // Compares minutes since midnight against inclusive start and end pairs. For example, 7:30
        // is 450, which falls in a breakfast window of 420..540.
        float currTimeMin = time.Hour * 60 + time.Minute;
        if (currTimeMin >= CFGGiftGirl.giftBreakfastTime[0] && currTimeMin <= CFGGiftGirl.giftBreakfastTime[1])
        {
            return true;
        }
        else if (currTimeMin >= CFGGiftGirl.giftLunchTime[0] && currTimeMin <= CFGGiftGirl.giftLunchTime[1])
        {
            return true;
        }
        else if (currTimeMin >= CFGGiftGirl.giftDinnerTime[0] && currTimeMin <= CFGGiftGirl.giftDinnerTime[1])
        {
            return true;
        }
        return false;
    }

    public bool CanGetGift { get { return GiftGirl.isWork && GiftGirl.isGet == false; } }

    /// <summary>
    /// Picks the first config entry whose chapter matches the zoneId of the last entry in
    /// levelZones. If none matches, currId keeps its old value.
    /// </summary>
    void UpdateCurrId()
    {
        for (int i = 0; i < ConfigDataBase<CFG_GiftGirl>.All.Count; i++)
        {
            if (ConfigDataBase<CFG_GiftGirl>.All[i].chapter == SingletonInstance<LevelModel>.GetInstance().Level.levelZones[SingletonInstance<LevelModel>.GetInstance().Level.levelZones.Count - 1].zoneId)
            {
                GiftGirl.currId = ConfigDataBase<CFG_GiftGirl>.All[i].id;
                break;
            }
        }
    }

    public void BeginWork(List<int> gift)
    {
        // Outside the work windows the message is ignored and the state does not change.
        if(CanBeginWork == false)
        {
            return;
        }
        needNotice = true;
        UpdateCurrId();
        GiftGirl.isWork = true;
        GiftGirl.isGet = false;
        GiftGirl.markTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
        GiftGirl.gift = gift;
    }

    public void RefreshGift(List<int> gift)
    {
        UpdateCurrId();
        GiftGirl.gift = gift;
    }

    public void GetGift()
    {
        GiftGirl.isGet = true;
    }

    public void EndWork()
    {
        GiftGirl.isWork = false;
        // markTime records the end of work as well as its start.
        GiftGirl.markTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
    }
}
