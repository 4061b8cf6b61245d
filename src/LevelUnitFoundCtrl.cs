/*
 * Works out which collectible units appear in a level for the first time and shows them one window
 * at a time. GetTotalNotFoundUnit maps obstacle and map part ids to owning units that are still
 * unfound. BeginShowUnitFound opens the first window. Each window close must call CloseUnitFound,
 * which opens the next one or, when the queue is empty, runs the end callback once.
 */
using System;
using System.Collections.Generic;

using SuperConfig;

public class LevelUnitFoundCtrl : SingletonInstance<LevelUnitFoundCtrl>
{
    private Action onShowUnitFoundEnd;

    private List<int> foundUnits = new List<int>();

    /// <summary>
    /// Owners are kept unique in first-seen order, obstacles before map parts. For example,
    /// obstacles [5, 7], both owned by unfound unit 2, give [2]. Ids with no owner (-1) are
    /// skipped.
    /// </summary>
    public List<int> GetTotalNotFoundUnit(List<int> obstacle, List<int> mapPart)
    {
        List<int> units = new List<int>();

        int _UnitId = -1;

        for (int i = 0; i < obstacle.Count; i++)
        {
            _UnitId = SingletonInstance<LevelUnitFoundModel>.GetInstance().GetOwnerByContents(obstacle[i]);
            if (_UnitId != -1)
            {
                if (!units.Contains(_UnitId))
                {
                    if (SingletonInstance<LevelUnitFoundModel>.GetInstance().IsNotFound(_UnitId))
                    {
                        units.Add(_UnitId);
                    }
                }
            }
        }

        for (int i = 0; i < mapPart.Count; i++)
        {
            _UnitId = SingletonInstance<LevelUnitFoundModel>.GetInstance().GetOwnerByContents(mapPart[i]);
            if (_UnitId != -1)
            {
                if (!units.Contains(_UnitId))
                {
                    if (SingletonInstance<LevelUnitFoundModel>.GetInstance().IsNotFound(_UnitId))
                    {
                        units.Add(_UnitId);
                    }
                }
            }
        }
        return units;
    }

    public void BeginShowUnitFound(List<int> foundUnits, Action onEnd = null)
    {
        // The caller's list is stored and emptied in place as windows open.
        this.foundUnits = foundUnits;
        this.onShowUnitFoundEnd = onEnd;
        ShowUnitFound();
    }

    private void ShowUnitFound()
    {
        // With an empty queue no window opens, and the end callback runs only from CloseUnitFound.
        if (foundUnits.Count == 0)
        {
            return;
        }

        UIManager.OpenUIWindow<LevelUnitFoundWindow>(new UIData_LevelUnitFound() { id= foundUnits[0] });
        // The unit is marked found and saved as soon as its window opens, before the player closes
        // it.
        SingletonInstance<LevelUnitFoundModel>.GetInstance().RemoveNotFound(foundUnits[0]);
        foundUnits.RemoveAt(0);
    }

    public void CloseUnitFound()
    {
        if (foundUnits.Count > 0)
        {
            ShowUnitFound();
        }
        else
        {
            // Cleared after the call so the callback fires only once per sequence.
            onShowUnitFoundEnd?.Invoke();
            onShowUnitFoundEnd = null;
        }
    }
}
