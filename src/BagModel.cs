/*
 * Edits the marble list in the player's bag data, which it takes from PlayerDataModel when the
 * singleton is created. Lookups are linear searches by id, and AddMarbles keeps one entry with a
 * count for each id.
 */
using System.Collections.Generic;
using UnityEngine;
using ClienPlayerData;
using SuperConfig;

public class BagModel : SingletonInstance<BagModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        Bag = PlayerDataModel.GetInstance().PlayerData.bag;
    }

    public PlayerData_Bag Bag
    {
        get;
        private set;
    }

    public PlayerData_Bag_Marble GetMarbleById(int id)
    {
        for (int i = 0; i < Bag.marbles.Count; i++)
        {
            if (Bag.marbles[i].marbleId == id)
            {
                return Bag.marbles[i];
            }
        }
        // Returns null when the id has no entry; GetMarbleCount turns that into 0.
        return null;
    }

    public int GetMarbleCount(int id)
    {
        PlayerData_Bag_Marble single = GetMarbleById(id);
        if (single != null)
        {
            return single.count;
        }
        return 0;
    }

    public void AddMarbles(List<int> marbles)
    {
        PlayerData_Bag_Marble single = null;
        for (int i = 0; i < marbles.Count; i++)
        {
            if (ConfigDataBase<CFG_Marble>.Contains(marbles[i]))
            {
                // Reuses the last entry touched while the same id repeats, so [5, 5, 7] searches
                // only twice and adds two to id 5. Ids missing from the marble config are skipped.
                if (single == null || single.marbleId != marbles[i])
                {
                    single = GetMarbleById(marbles[i]);
                }

                if (single != null)
                {
                    single.count++;
                }
                else
                {
                    single = new PlayerData_Bag_Marble() { marbleId = marbles[i], count = 1, };
                    Bag.marbles.Add(single);
                }
            }
        }
    }

    public void RemoveMarbles(int marbleId, int count)
    {
        PlayerData_Bag_Marble single = GetMarbleById(marbleId);
        if (single != null)
        {
            // Counts stop at 0 and the entry stays in the list. An id with no entry is ignored.
            single.count -= count;
            if (single.count < 0)
            {
                single.count = 0;
            }
        }
    }

}
