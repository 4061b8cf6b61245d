/*
 * Shows one reward entry. Currencies use an icon-and-count panel, and marbles use an embedded
 * marble card. ShowRewardItem first picks which panel is visible, then runs the matching filler.
 * ClearModelUse releases the model the marble card drew.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemSingleRewardCommon : MonoBehaviour
{
    public Transform tranCurrency;            // 代币
    public Image imgIcon;

    public Text txtCount;

    public UIItemMarbleInfo_Rect1 marbleItem;   // 弹珠

    public void ShowRewardItem(RewardItemType type, int obj)
    {
        // The two panels are toggled oppositely, so exactly one is visible for any type.
        ComponentAssertion.SetGameObjectActive(tranCurrency, type != RewardItemType.Marble);
        ComponentAssertion.SetGameObjectActive(marbleItem, type == RewardItemType.Marble);
        switch (type)
        {
            // For Coin and Energy, obj is the amount; for Marble it is the marble id.
            case RewardItemType.Coin:               // 金币
                {
                    ShowCoin(obj, "D_common_currency_coin_01");
                }
                break;
            case RewardItemType.Energy:             // 体力
                {
                    ShowSugar(obj, "D_common_currency_energy_01");
                }
                break;
            case RewardItemType.Marble:               // 弹珠物品
                {
                    ShowMarble(obj);
                }
                break;
            case RewardItemType.Prop:               // 道具
                {

                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 展示金币
    /// </summary>
    /// <param name="count"></param>
    private void ShowCoin(int count, string icon)
    {
        ComponentAssertion.SetImg(imgIcon, icon, true);
        ComponentAssertion.SetText(txtCount, count.ToString());

    }

    /// <summary>
    /// 展示体力
    /// </summary>
    /// <param name="count"></param>
    private void ShowSugar(int count, string icon)
    {
        ComponentAssertion.SetImg(imgIcon, icon, true);
        ComponentAssertion.SetText(txtCount, count.ToString());
    }

    /// <summary>
    /// 展示道具
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="count"></param>
    private void ShowProp(int obj, int count)
    {
        ComponentAssertion.SetText(txtCount, count.ToString());
    }

    public void ClearModelUse()
    {
        // An empty name releases the card's held model and leaves it holding none.
        marbleItem.ClearModelUse("");
    }
    /// <summary>
    /// 展示弹珠
    /// </summary>
    /// <param name="obj"></param>
    private void ShowMarble(int obj)
    {
        marbleItem.ShowMarble(obj);
    }
}
