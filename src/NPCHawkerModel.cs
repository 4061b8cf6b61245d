/*
 * Wraps the saved hawker data from the player data model and derives the fruit game and gift rules
 * from it. The fruit game config is chosen by the last level zone on creation and on each
 * automatic refresh. The gift config is looked up on every read of CFGHawkerGift. CanPlayFruitGame
 * folds the limits into one state code, and FruitGamePrice steps through the config's price list
 * by plays made. The mutators edit the saved fields that NPCHawkerCtrl and its countdowns read.
 */
using SuperConfig;
using System;
using System.Collections.Generic;

public class NPCHawkerModel : SingletonInstance<NPCHawkerModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        npcHawker = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.npcHawker;
        TurntableUseMarble = new List<int>();
        TurntableRewardMarble = new List<int>();
        UpdateCFGFruitGame();
    }
    public PlayerData_NPCHawker npcHawker { get; private set; }

    public List<int> TurntableUseMarble { get; private set; }
    public List<int> TurntableRewardMarble { get; private set; }

    public CFG_Trader_fruit CFGFruitGame { get; private set; }
    /// <summary>
    /// True while the last refresh happened on an earlier day or no later than dinner time, as
    /// minutes since midnight. After a dinner refresh it turns false until the day changes.
    /// </summary>
    public bool CanAutoRefreshFruitGame { get { return npcHawker.fruitGame.refreshMarkTime.Date < SingletonInstance<AppTimeModel>.GetInstance().CurrTime.Date || npcHawker.fruitGame.refreshMarkTime.Hour * 60 + npcHawker.fruitGame.refreshMarkTime.Minute <= CFGFruitGame.dinnerTime; } }
    /// <summary>
    /// Ad refreshes are capped by the config's flashTimes; RefreshDay resets the count to 0.
    /// </summary>
    public bool CanAdRefreshFruitGame { get { return npcHawker.fruitGame.adToRefreshTimes < CFGFruitGame.flashTimes; } }

    /// <summary>
    /// -2：不可玩（没得玩法）
    /// -1：不可玩（上限了）
    /// 0：不可玩（没金币）
    /// 1：可玩
    /// </summary>
    public int CanPlayFruitGame
    {
        // Checks run in order. No plays left and no way to refresh gives -2. The price list used
        // up, or every marble taken, gives -1. Otherwise coins decide between 1 and 0. Example:
        // three prices, three plays and ad refreshes left gives -1.
        get
        {
            if(IsPlayFruitGameFull && CanAdRefreshFruitGame == false && CanAutoRefreshFruitGame == false)
            {
                return -2;
            }
            if(IsPlayFruitGameFull)
            {
                return -1;
            }
            if (npcHawker.fruitGame.getIndex.Count >= npcHawker.fruitGame.marbleLib.Count)
            {
                return -1;
            }
            if(SingletonInstance<CurrencyModel>.GetInstance().Currency.coin >= FruitGamePrice)
            {
                return 1;
            }
            return 0;
        }
    }

    public int FruitGamePrice { get
        {
            // The price is indexed by the number of plays and holds at the last price once the
            // list runs out. For example, prices 0, 50 and 100 with 5 plays cost 100.
            int times = npcHawker.fruitGame.getIndex.Count;
            if(times >= CFGFruitGame.price.Count)
            {
                times = CFGFruitGame.price.Count - 1;
            }
            return CFGFruitGame.price[times];
        } }

    public int PlayFruitGameTimes { get { return npcHawker.fruitGame.getIndex.Count; } }
    /// <summary>
    /// The game counts as full once the plays reach the number of configured prices.
    /// </summary>
    public bool IsPlayFruitGameFull { get { return PlayFruitGameTimes >= CFGFruitGame.price.Count; } }

    public CFG_Hawker_Gift CFGHawkerGift
    {
        get
        {
            // Falls back to the first entry when no chapter matches the last level zone.
            int index = 0;
            for(int i = 0; i < ConfigDataBase<CFG_Hawker_Gift>.All.Count; i++)
            {
                if (ConfigDataBase<CFG_Hawker_Gift>.All[i].chapter == SingletonInstance<LevelModel>.GetInstance().Level.levelZones[SingletonInstance<LevelModel>.GetInstance().Level.levelZones.Count - 1].zoneId)
                {
                    index = i;
                    break;
                }
            }
            return ConfigDataBase<CFG_Hawker_Gift>.All[index];
        }
    }

    public bool CanOpenGift { get { return npcHawker.gift.giftCount > 0; } }

    public void RefreshDay()
    {
        npcHawker.lastCheckTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
        npcHawker.fruitGame.adToRefreshTimes = 0;
    }

    void UpdateCFGFruitGame()
    {
        // The first entry's id serves as the fallback; the id of the first entry whose chapter
        // equals the last zone replaces it.
        int index = ConfigDataBase<CFG_Trader_fruit>.All[0].id;
        int lastZoneId = SingletonInstance<LevelModel>.GetInstance().GetlastZoneId();
        for (int i = 0; i < ConfigDataBase<CFG_Trader_fruit>.All.Count; i++)
        {
            if (ConfigDataBase<CFG_Trader_fruit>.All[i].chapter == lastZoneId)
            {
                index = ConfigDataBase<CFG_Trader_fruit>.All[i].id;
                break;
            }
        }
        CFGFruitGame = ConfigDataBase<CFG_Trader_fruit>.Get(index);
    }

    public void AutoToRefreshFruitGame(List<int> marbleLib)
    {
        npcHawker.fruitGame.refreshMarkTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
        // An automatic refresh also reselects the config by zone, and the new marble set clears
        // the plays made so far.
        UpdateCFGFruitGame();
        npcHawker.fruitGame.marbleLib = marbleLib;
        npcHawker.fruitGame.getIndex.Clear();
    }

    public void AdToRefreshFruitGame(List<int> marbleLib)
    {
        npcHawker.fruitGame.marbleLib = marbleLib;
        npcHawker.fruitGame.getIndex.Clear();
        // An ad refresh keeps the current config and counts toward the CanAdRefreshFruitGame cap.
        npcHawker.fruitGame.adToRefreshTimes++;
    }

    public void AddFruitGameGetIndex(int index)
    {
        if (npcHawker.fruitGame.getIndex.Contains(index) == false)
        {
            npcHawker.fruitGame.getIndex.Add(index);
        }
    }

    /// <summary>
    /// Adds a positive or negative change and clamps the count to 0..MaxNum. For example, with
    /// MaxNum 3 and count 2, adding 5 gives 3.
    /// </summary>
    public void ChangeGiftCount(int value)
    {
        npcHawker.gift.giftCount += value;
        if(npcHawker.gift.giftCount > CFGHawkerGift.MaxNum)
        {
            npcHawker.gift.giftCount = CFGHawkerGift.MaxNum;
        }
        if(npcHawker.gift.giftCount < 0)
        {
            npcHawker.gift.giftCount = 0;
        }
    }

    public void SetBeginRefreshTime(DateTime time)
    {
        // The gift countdown in NPCHawkerCtrl measures flashTime from this time.
        npcHawker.gift.beginRefreshTime = time;
    }
}
