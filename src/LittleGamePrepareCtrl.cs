/*
 * Player-facing team selection for mini-games, acting on LittleGamePrepareModel's slot array,
 * where marble id 0 marks an empty slot. Init must run before any selection because it creates the
 * slot array.
 */
using SuperConfig;
using System;


public class LittleGamePrepareCtrl : SingletonInstance<LittleGamePrepareCtrl>
{
    public Action<int> onMarbleSelectedChange;
    public void SelectZone(int id)
    {
        if( SingletonInstance<LittleGamePrepareModel>.GetInstance().CurrZoneId != id)
        {
            SingletonInstance<LittleGamePrepareModel>.GetInstance().SetCurrZoneId(id);
        }
    }

    public void Init(int posCount)
    {
        SingletonInstance<LittleGamePrepareModel>.GetInstance().InitData(posCount);
    }

    /// <summary>
    /// Fills the first empty slot. When the team is full, nothing changes and no event fires.
    /// </summary>
    public void SelectMarbleToPos(int marbleId)
    {
        int index = SingletonInstance<LittleGamePrepareModel>.GetInstance().GetFirstEmptyPos();
        if(index == -1)
        {
            return;
        }

        SingletonInstance<LittleGamePrepareModel>.GetInstance().SetPos(marbleId, index);
        onMarbleSelectedChange?.Invoke(marbleId);
    }

    /// <summary>
    /// An empty slot (id 0) is ignored; otherwise the slot is cleared and the removed marble's id
    /// is reported.
    /// </summary>
    public void DeselectPos(int pos)
    {
        int marbleId = SingletonInstance<LittleGamePrepareModel>.GetInstance().GetMarbleIdByPos(pos);
        if(marbleId == 0)
        {
            return;
        }       

        SingletonInstance<LittleGamePrepareModel>.GetInstance().SetPos(0, pos);
        onMarbleSelectedChange?.Invoke(marbleId);
    }

    /// <summary>
    /// Full means no slot still holds 0.
    /// </summary>
    public bool IsTeamFull()
    {
        return  SingletonInstance<LittleGamePrepareModel>.GetInstance().GetFirstEmptyPos() == -1;
    }
}
