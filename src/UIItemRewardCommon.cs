/*
 * Shows one reward as a coin or energy icon with a count, or as a rendered marble with a count.
 * Two overloads take different reward records, map their type and parameters onto the same private
 * display helpers, and switch between the icon image and the marble preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemRewardCommon : MonoBehaviour
{
    public Button btnThis;
    public Image imgBg;
    public Image imgIcon;
    public Text txtCount;
    public UIItemMarbleInfo_Circle marbleItem;


    //显示奖励道具
    public void ShowRewardItem(PlayerData_SingleReward data)
    {
        // A null reward returns early and leaves the slot unchanged.
        if (data == null) return;

        // The marble preview and the plain icon are exclusive. Only a Marble reward uses the
        // preview.
        ComponentAssertion.SetGameObjectActive(imgIcon, data.type != RewardItemType.Marble);
        ComponentAssertion.SetGameObjectActive(marbleItem, data.type == RewardItemType.Marble);

        switch (data.type)
        {
            case RewardItemType.Coin:
                // This overload uses coin sprite "_02", while the RewardInfoCommon overload uses
                // "_01".
                ShowCoin(data.para1, "D_common_currency_coin_02");
                 break;
            case RewardItemType.Energy:
                ShowSugar(data.para1, "D_common_currency_energy_01");
                break;
            case RewardItemType.Marble:
                ShowMarble(data.para1,data.para2);
                break;
            // Prop rewards set nothing here, so the icon and count keep their previous values.
            case RewardItemType.Prop:
                break;
        }
    }

    /// <summary>
    /// Same mapping as the other overload, using intPara1 and intPara2, but without a null check.
    /// </summary>
    public void ShowRewardItem(RewardWindow.RewardInfoCommon data)
    {
        ComponentAssertion.SetGameObjectActive(imgIcon, data.type != RewardItemType.Marble);
        ComponentAssertion.SetGameObjectActive(marbleItem, data.type == RewardItemType.Marble);

        switch (data.type)
        {
            case RewardItemType.Coin:
                ShowCoin(data.intPara1, "D_common_currency_coin_01");
                break;
            case RewardItemType.Energy:
                ShowSugar(data.intPara1, "D_common_currency_energy_01");
                break;
            case RewardItemType.Marble:
                ShowMarble(data.intPara1, data.intPara2);
                break;
            case RewardItemType.Prop:
                break;
        }
    }

    private void ShowCoin(int count, string icon)
    {
        ComponentAssertion.SetImg(imgIcon, icon, true);
        ComponentAssertion.SetText(txtCount, count.ToString());
    }

    /// <summary>
    /// Used for energy rewards. It works the same way as ShowCoin.
    /// </summary>
    private void ShowSugar(int count, string icon)
    {
        ComponentAssertion.SetImg(imgIcon, icon, true);
        ComponentAssertion.SetText(txtCount, count.ToString());
    }

    /// <summary>
    /// Releases the marble model held by the preview. Call this when the slot is cleared.
    /// </summary>
    public void ClearModelUse()
    {
        marbleItem.ClearModelUse();
    }

    /// <summary>
    /// obj is the marble id passed on to the preview, and count is the number awarded.
    /// </summary>
    private void ShowMarble(int obj, int count)
    {
        marbleItem.ShowMarble(obj);
        ComponentAssertion.SetText(txtCount, count.ToString());
    }
}
