/*
 * Wraps the player's collection data for marbles and gloves, taken from the player data model when
 * the singleton is created, and answers unlock, upgrade and glove-state queries over it. Prices
 * come from the marble and hand config tables, and marble upgrade prices grow with the stored
 * level. The Can* checks run their conditions in a fixed order and return the first failing code,
 * so a caller sees one reason at a time. The Set methods change the held books object directly,
 * and SetUseGlove keeps the cached glove config in step with books.useGlove.
 */
using FakeServer;
using System.Collections.Generic;
using UnityEngine;

public class BooksModel : SingletonInstance<BooksModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        // books must be assigned before the glove lookup below, which reads books.useGlove.
        books = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.books;

        // If the stored glove id has no config entry, currSetUseGlove stays null until SetUseGlove
        // succeeds.
        if (SuperConfig.ConfigDataBase<CFG_Hand>.Contains(books.useGlove))
        {
            currSetUseGlove = SuperConfig.ConfigDataBase<CFG_Hand>.Get(books.useGlove);
        }
    }

    // 当前设置的玩家手套对象
    public CFG_Hand currSetUseGlove;

    // 玩家图鉴数据
    public FakeServer.PlayerData_Books books { get; private set; }

    // 玩家当前手套
    public CFG_Hand CurrEffectGlove { get { return currSetUseGlove; } }

    // * get

    // 弹珠 --
    public PlayerData_Books_MarbleDetail GetMarbleDetail(int id)
    {
        // Linear search by marbleId; returns null when the marble was never unlocked, which
        // callers such as IsFullLevel rely on.
        for (int i = 0; i < books.marbleDetails.Count; i++)
        {
            if (books.marbleDetails[i].marbleId == id)
            {
                return books.marbleDetails[i];
            }
        }
        return null;
    }
    /// <summary>
    /// A marble counts as unlocked exactly when it has a detail entry.
    /// </summary>
    public bool IsUnlockMarble(int id)
    {
        for (int i = 0; i < books.marbleDetails.Count; i++)
        {
            if (books.marbleDetails[i].marbleId == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Ids come back in the order they were added to marbleDetails.
    /// </summary>
    public List<int> GetUnlockMarble()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < books.marbleDetails.Count; i++)
        {
            result.Add(books.marbleDetails[i].marbleId);
        }
        return result;
    }
    public int GetUnlockMarblePrice_Coin(int marbleId)
    {
        return SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).unlockPrice_coin;
    }
    public int GetUnlockMarblePrice_Marble(int marbleId)
    {
        return SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).unlockPrice_marble;
    }
    /// <summary>
    /// Returns 0 when already unlocked, -999 when the unlock module is locked, -1 for too few
    /// marbles, -2 for too few coins, 1 when all checks pass; the first matching case wins.
    /// </summary>
    public int CanUnlockMarble(int marbleId)
    {
        // 已解锁
        if (IsUnlockMarble(marbleId))
        {
            return 0;
        }

        // 未解锁弹珠功能
        if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.Module_MarbleUnlock))
        {
            return -999;
        }

        // 弹珠数量不足
        if (SingletonInstance<BagModel>.GetInstance().GetMarbleCount(marbleId) < GetUnlockMarblePrice_Marble(marbleId))
        {
            return -1;
        }

        // 金币数量不足
        if (SingletonInstance<CurrencyModel>.GetInstance().Currency.coin < GetUnlockMarblePrice_Coin(marbleId))
        {
            return -2;
        }

        return 1;
    }
    /// <summary>
    /// Linear price: base plus a step per level above 1. With upgradePrice_coin [100, 50] and level
    /// 3 the cost is 100 + 2 * 50 = 200.
    /// </summary>
    public int GetUpgradeMarblePrice_Coin(int marbleId)
    {
        var detail = GetMarbleDetail(marbleId);
        var config = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
        return config.upgradePrice_coin[0] + (detail.level - 1) * config.upgradePrice_coin[1];
    }
    public int GetUpgradeMarblePrice_Marble(int marbleId)
    {
        var detail = GetMarbleDetail(marbleId);
        var config = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
        return config.upgradePrice_marble[0] + (detail.level - 1) * config.upgradePrice_marble[1];
    }
    /// <summary>
    /// The module check comes before the unlock check, so a locked module reports -999 even for an
    /// unowned marble; the unlock check must come before IsFullLevel and the price methods, which
    /// read the marble's detail.
    /// </summary>
    public int CanUpgradeMarble(int marbleId)
    {
        // 未解锁弹珠强化功能
        if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.Module_MarbleUpgrade))
        {
            return -999;
        }

        // 未解锁弹珠
        if (!IsUnlockMarble(marbleId))
        {
            return 0;
        }

        // 满级
        if (IsFullLevel(marbleId))
        {
            return -1;
        }

        // 弹珠数量不足
        if (SingletonInstance<BagModel>.GetInstance().GetMarbleCount(marbleId) < GetUpgradeMarblePrice_Marble(marbleId))
        {
            return -2;
        }

        // 金币数量不足
        if (SingletonInstance<CurrencyModel>.GetInstance().Currency.coin < GetUpgradeMarblePrice_Coin(marbleId))
        {
            return -3;
        }

        return 1;
    }
    /// <summary>
    /// Returns false for a marble with no detail, so only owned marbles can be full.
    /// </summary>
    public bool IsFullLevel(int marbleId)
    {
        var marbleDetail = GetMarbleDetail(marbleId);
        if (marbleDetail == null)
        {
            return false;
        }

        return marbleDetail.level >= SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel;
    }

    // 手套 --
    public bool IsUnlockGlove(int id)
    {
        return books.gloveDetails.unlockGloves.Contains(id);
    }
    public bool IsFindGlove(int id)
    {
        return books.gloveDetails.findGloves.Contains(id);
    }
    /// <summary>
    /// A glove must be found and not yet unlocked, and its config unlockPrice must not exceed the
    /// coin count held by S_CurrencyModel.
    /// </summary>
    public bool CanUnlockGlove(int id)
    {
        // 已解锁
        if (IsUnlockGlove(id))
        {
            return false;
        }

        // 未找到
        if (!IsFindGlove(id))
        {
            return false;
        }

        // 价格不足
        if (SuperConfig.ConfigDataBase<CFG_Hand>.Get(id).unlockPrice > SingletonInstance<S_CurrencyModel>.GetInstance().LocalData.coin)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Checked in priority order: the glove in use reports Using even though it is also unlocked,
    /// and an unlocked glove reports Unlock rather than Find.
    /// </summary>
    public GloveState GetGloveState(int id)
    {
        if (books.useGlove == id)
        {
            return GloveState.Using;
        }

        if (IsUnlockGlove(id))
        {
            return GloveState.Unlock;
        }

        if (IsFindGlove(id))
        {
            return GloveState.Find;
        }

        return GloveState.Unknow;
    }

    #region Set

    /// <summary>
    /// New entries start at level 1, the level the upgrade price formula treats as having no step
    /// added; an already unlocked id is left unchanged.
    /// </summary>
    public void UnlockMarble(int id)
    {
        if (!IsUnlockMarble(id))
        {
            var detail = new PlayerData_Books_MarbleDetail();
            detail.marbleId = id;
            detail.level = 1;
            books.marbleDetails.Add(detail);
        }
    }
    /// <summary>
    /// The level is capped at config maxMarbleLevel: with max 10, level 9 plus 3 ends at 10. Ids
    /// with no detail are ignored.
    /// </summary>
    public void UpgradeMarble(int id, int delLevel)
    {
        if (IsUnlockMarble(id))
        {
            var detail = GetMarbleDetail(id);
            detail.level += delLevel;
            if (detail.level > SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel)
            {
                detail.level = SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel;
            }
        }
    }

    public void FindGlove(int id)
    {
        if (!IsFindGlove(id))
        {
            books.gloveDetails.findGloves.Add(id);
        }
    }
    /// <summary>
    /// Unlocking moves the id out of findGloves, so a glove is held in at most one of the two lists
    /// once unlocked this way.
    /// </summary>
    public void UnlockGlove(int id)
    {
        if (!IsUnlockGlove(id))
        {
            books.gloveDetails.unlockGloves.Add(id);
            books.gloveDetails.findGloves.Remove(id);
        }
    }
    /// <summary>
    /// Only a configured, unlocked glove is accepted; otherwise both books.useGlove and
    /// currSetUseGlove stay as they were.
    /// </summary>
    public void SetUseGlove(int id)
    {
        if (books.useGlove == id)
        {
            return;
        }

        if (SuperConfig.ConfigDataBase<CFG_Hand>.Contains(id) && IsUnlockGlove(id))
        {
            books.useGlove = id;
            currSetUseGlove = SuperConfig.ConfigDataBase<CFG_Hand>.Get(id);
        }
    }

    #endregion
}

/// <summary>
/// State of a glove in the books, from GetGloveState.
/// </summary>
public enum GloveState
{
    Unknow,
    Find,
    Unlock,
    Using
}

/// <summary>
/// Codes of CanUpgradeMarble: 1 ok, 0 marble not unlocked, -1 full level, -2 not enough marbles,
/// -3 not enough coins (-999, module locked, has no member).
/// </summary>
public enum MarbleUpgardeCheckResult
{
    MarbleIndex_Error = 0,
    MaxLevel = -1,
    UpgradeLevelOverPlayer = -2,
    energyNotEnough = -3,
    Success = 1
}
