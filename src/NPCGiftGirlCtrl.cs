/*
 * Relays gift-girl events between incoming messages, NPCGiftGirlModel and UI listeners. BeginWork,
 * GetGift and EndWork each update the model first and then raise onBeginWork, onGetGift or
 * onEndWork. Claiming a gift goes through an ad in Send_GetGift, and only when the model reports a
 * gift is available.
 */
using SuperConfig;
using System;

public class NPCGiftGirlCtrl : SingletonInstance<NPCGiftGirlCtrl>
{
    public Action onBeginWork;
    public Action onGetGift;
    public Action onEndWork;

    public override void OnInstance()
    {
        base.OnInstance();
        CheckGiftGirlState();
    }

    void OnFocus(bool value)
    {
        if(value)
        {
            CheckGiftGirlState();
        }
    }


    void CheckGiftGirlState()
    {
        DateTime giftGirlMarkTime = SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.markTime;
        DateTime currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
    }

    public void BeginWork(S2CPushGiftGirlBeginWork msg)
    {
        SingletonInstance<NPCGiftGirlModel>.GetInstance().BeginWork(msg.gift);
        // A red-point notice for the gift girl is added before listeners run.
        SingletonInstance<RedPointCtrl>.GetInstance().AddNoticeModule(RedPointModel.Module.GiftGirl);
        if (onBeginWork != null)
        {
            onBeginWork();
        }
    }

    public void Send_GetGift()
    {
        if(SingletonInstance<NPCGiftGirlModel>.GetInstance().CanGetGift == false)
        {
            return;
        }
        // GetGift is not called here, and WatchAd receives a null callback.
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.GetGiftGirlReward, null);
    }

    public void GetGift()
    {
        SingletonInstance<NPCGiftGirlModel>.GetInstance().GetGift();
        if(onGetGift != null)
        {
            onGetGift();
        }
    }

    public void EndWork()
    {
        SingletonInstance<NPCGiftGirlModel>.GetInstance().EndWork();
        if(onEndWork != null)
        {
            onEndWork();
        }
    }

    public void RefreshGift(S2CPushGiftGirlRefreshGift msg)
    {
        SingletonInstance<NPCGiftGirlModel>.GetInstance().RefreshGift(msg.gift);
    }
}
