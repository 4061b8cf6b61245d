/*
 * Converts one CFG_Reward config row into a single reward entry made of a type and up to two
 * integers. CreateByRewardId looks the row up by id and passes it to CreateByRewardData.
 * CreateByRewardData keeps only one kind of reward, checking coin first, then energy, then
 * marbles.
 */
using System.Linq;
using UnityEngine;

public class PlayerData_SingleReward
{
    public RewardItemType type;
    /// <summary>
    /// para1 holds the coin or energy amount, or the marble id. para2 is set only for marbles,
    /// where it counts the copies of that id.
    /// </summary>
    public int para1;
    public int para2;
    public static PlayerData_SingleReward CreateByRewardId(int rewardId)
    {
        // An unknown id returns null, but CreateByRewardData never returns null.
        if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(rewardId) == false)
        {
            return null;
        }
        else
        {
            return CreateByRewardData(SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId));
        }
    }

    /// <summary>
    /// rewardData must not be null, because its fields are read directly.
    /// </summary>
    public static PlayerData_SingleReward CreateByRewardData(CFG_Reward rewardData)
    {
        PlayerData_SingleReward rewardUnit = null;
        // Coin takes priority over everything else. A row with coin 10 and energy 5 yields only
        // Coin with para1 10, and its marbles are ignored.
        if (rewardData.coin > 0)
        {
            rewardUnit = new PlayerData_SingleReward();
            rewardUnit.type = RewardItemType.Coin;
            rewardUnit.para1 = rewardData.coin;
            return rewardUnit;
        }
        else if (rewardData.energy > 0)
        {
            rewardUnit = new PlayerData_SingleReward();
            rewardUnit.type = RewardItemType.Energy;
            rewardUnit.para1 = rewardData.energy;
            return rewardUnit;
        }
        if ((rewardData.marbles != null) && (rewardData.marbles.Count > 0))
        {
            // Only the first id found in CFG_Marble is kept, and later copies of it are counted.
            // With all ids valid, marbles [5, 7, 5] give para1 5, para2 2, and 7 is dropped.
            for (int num = 0; num < rewardData.marbles.Count; num++)
            {
                if (SuperConfig.ConfigDataBase<CFG_Marble>.Contains(rewardData.marbles[num]))
                {
                    if (rewardUnit == null)
                    {
                        rewardUnit = new PlayerData_SingleReward();
                        rewardUnit.type = RewardItemType.Marble;
                        rewardUnit.para1 = rewardData.marbles[num];
                        rewardUnit.para2 = 1;
                    } else if (rewardUnit.para1 == rewardData.marbles[num])
                    {
                        rewardUnit.para2 += 1;
                    }
                }
            }
        }
        // When nothing matched, an empty entry is returned: the type has its enum default and both
        // numbers are 0.
        if(rewardUnit == null)
        {
            rewardUnit = new PlayerData_SingleReward();
        }
        return rewardUnit;
    }
}
