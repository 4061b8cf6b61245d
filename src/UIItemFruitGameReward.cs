/*
 * Displays one reward entry. ShowReward switches between a plain icon and a marble model item
 * depending on the reward type, then sets the sprite and the count. SetGet toggles the collected
 * marker, and ClearModelUse forwards to the marble item so it releases its model. A null reward
 * leaves the display unchanged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIItemFruitGameReward : MonoBehaviour
{
    public Image imgIcon;
    public Text txtCount;
    public UIItemMarbleInfo_Circle marbleItem;
    public Transform tranGet;

    public void ClearModelUse()
    {
        marbleItem.ClearModelUse();
    }
    public void ShowReward(PlayerData_SingleReward reward)
    {
        if (reward == null)
        {
            return;
        }

        ComponentAssertion.SetGameObjectActive(imgIcon, reward.type != RewardItemType.Marble);
        ComponentAssertion.SetGameObjectActive(marbleItem, reward.type == RewardItemType.Marble);

        switch (reward.type)
        {
            case RewardItemType.Coin:
                ComponentAssertion.SetImg(imgIcon, "D_common_currency_coin_02", true);
                ComponentAssertion.SetText(txtCount, reward.para1.ToString());
                break;
            case RewardItemType.Energy:
                ComponentAssertion.SetImg(imgIcon, "D_common_currency_energy_01", true);
                ComponentAssertion.SetText(txtCount, reward.para1.ToString());
                break;
            case RewardItemType.Marble:
                marbleItem.ShowMarble(reward.para1);
                // For marbles para1 is the marble id and para2 the count, whereas coin and energy
                // show para1 as the amount.
                ComponentAssertion.SetText(txtCount, reward.para2.ToString());
                break;
            case RewardItemType.Prop:
                // Only the count is set, so imgIcon keeps whatever sprite it had before.
                ComponentAssertion.SetText(txtCount, reward.para2.ToString());
                break;
            default:
                break;
        }
    }
    public void SetGet(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranGet, value);
    }
}
