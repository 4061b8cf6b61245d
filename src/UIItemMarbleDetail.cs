/*
 * Fills the marble detail panel, which has two modes chosen by whether the player has unlocked the
 * marble. In unlock mode it shows the level-1 stats and the unlock cost. In upgrade mode it shows
 * the stats at the current level, the gain from the next level, and the upgrade cost. Stats are
 * read from the marble config and scaled against global maxima from AppCenter. Ownership, prices
 * and level come from BooksModel, BagModel and CurrencyModel. SetMarbleInfo is the entry point; it
 * picks one of the two private views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleDetail : MonoBehaviour
{
    public Transform tranUnlock;
    public Transform tranUpgrade;

    public UIItemBagMarble_Rect marbleItem;
    public Text txtName;
    public Text txtDesc;
    public Transform tranPriceCoin;
    public Text txtPriceCoin;
    public Transform tranPriceMarble;
    public Text txtPriceMarble;
    public UIItemMarbleInfo_Circle marbleIcon;
    public Button btnUnlock;
    public Button btnUpgrade;
    public Text txtUpgrade;

    /// <summary>
    /// Expected to hold at least three rows, used by index: 0 for mass (质量), 1 for speed (速度) and 2
    /// for aim (瞄准).
    /// </summary>
    public List<UIItemMarblePropty> marbleProptyItems = new List<UIItemMarblePropty>();


    /// <summary>
    /// Releases the rendered models held by both marble previews. Call this when the panel stops
    /// showing the marble.
    /// </summary>
    public void ClearModelUse()
    {
        marbleItem.ClearModelUse();
        marbleIcon.ClearModelUse();
    }

    /// <summary>
    /// Sets the shared name and description, notifies the red-point controller for this marble,
    /// then shows exactly one of the unlock or upgrade sections.
    /// </summary>
    public void SetMarbleInfo(int marbleId)
    {
        CFG_Marble data = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);

        //红点逻辑
        SingletonInstance<RedPointCtrl>.GetInstance().NoticeMarble(marbleId);

        ComponentAssertion.SetText(txtName, data.name);
        // The config text holds a literal backslash followed by n, which is turned into a real
        // line break here.
        ComponentAssertion.SetText(txtDesc, data.marble_desc.Replace("\\n", "\n"));

        bool isUnlock = SingletonInstance<BooksModel>.GetInstance().IsUnlockMarble(marbleId);
        ComponentAssertion.SetGameObjectActive(tranUnlock, !isUnlock);
        ComponentAssertion.SetGameObjectActive(tranUpgrade, isUnlock);

        if (isUnlock) ShowUpgrade(marbleId);
        else ShowUnlock(marbleId);
    }

    #region 解锁相关

    /// <summary>
    /// Both previews render the marble, and each stat bar shows the first (level-1) element of its
    /// config pair.
    /// </summary>
    private void ShowUnlock(int marbleId)
    {
        CFG_Marble data = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);

        marbleItem.ShowMarble(marbleId);
        marbleIcon.ShowMarble(marbleId);

        //基础属性显示
        AppCenter center = SingletonInstance<AppCenter>.GetInstance();
        marbleProptyItems[0].SetInfo_1("质量", center.config.maxMarbleWeight, data.weight[0]);
        marbleProptyItems[1].SetInfo_1("速度", center.config.maxShotVelocity, data.maxShootSpeed[0]);
        marbleProptyItems[2].SetInfo_1("瞄准", center.config.maxAimLength, data.aimLine[0]);

        // This count is the number of marbles of this id that the player owns, which serves as the
        // material for the marble part of the price.
        int marbleHad = SingletonInstance<BagModel>.GetInstance().GetMarbleCount(marbleId);

        // 糖果石套装价格
        int price_Marble = SingletonInstance<BooksModel>.GetInstance().GetUnlockMarblePrice_Marble(marbleId);
        // A cost part whose price is 0 or below is hidden. Its text and colour are still written.
        ComponentAssertion.SetGameObjectActive(tranPriceMarble, price_Marble > 0);
        // Shown as owned over required. For example, owning 2 with a price of 5 gives "2/5".
        ComponentAssertion.SetText(txtPriceMarble, String.Format("{0}/{1}", marbleHad, price_Marble));

        int currCoin = SingletonInstance<CurrencyModel>.GetInstance().Currency.coin;
        int price_Coin = SingletonInstance<BooksModel>.GetInstance().GetUnlockMarblePrice_Coin(marbleId);
        ComponentAssertion.SetGameObjectActive(tranPriceCoin, price_Coin > 0);
        ComponentAssertion.SetText(txtPriceCoin, price_Coin.ToString());

        // A short resource is shown in red. With 2 owned and a price of 5 the text is red; with 5
        // owned it is black.
        txtPriceMarble.color = marbleHad >= price_Marble ? Color.black : Color.red;
        txtPriceCoin.color = currCoin >= price_Coin    ? Color.black : Color.red;
    }

    #endregion

    #region 升级相关

    private void ShowUpgrade(int marbleId)
    {
        // The stored level is used below to work out the current stats.
        PlayerData_Books_MarbleDetail marbleDetail = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);
        CFG_Marble data = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
        marbleItem.ShowMarble(marbleId);
        marbleIcon.ShowMarble(marbleId);

        // CanUpgradeMarble returning -1 is treated as "cannot upgrade", which the labels here show
        // as max level. Any other value allows an upgrade.
        bool canUpgrade = SingletonInstance<BooksModel>.GetInstance().CanUpgradeMarble(marbleId) != -1;

        //质量
        AppCenter center = SingletonInstance<AppCenter>.GetInstance();
        float maxW = center.config.maxMarbleWeight;
        // Each stat is the base plus one step for each level above 1. For weight {10, 2}: level 1
        // gives 10, and level 3 gives 10 + 2 × 2 = 14.
        float currW = data.weight[0] + (marbleDetail.level - 1) * data.weight[1];
        // The step is shown as the next-level gain only while an upgrade is possible. A value of 0
        // makes SetInfo_2 drop the green "+n" suffix.
        float delW = canUpgrade ? data.weight[1] : 0;
        marbleProptyItems[0].SetInfo_2("质量", maxW, currW, delW);

        //速度
        float maxV = center.config.maxShotVelocity;
        float currV = data.maxShootSpeed[0] + (marbleDetail.level - 1) * data.maxShootSpeed[1];
        float delV = canUpgrade ? data.maxShootSpeed[1] : 0;
        marbleProptyItems[1].SetInfo_2("速度", maxV, currV, delV);

        //瞄准
        float maxAim = center.config.maxAimLength;
        float currAim = data.aimLine[0] + (marbleDetail.level - 1) * data.aimLine[1];
        float delAim = canUpgrade ? data.aimLine[1] : 0;
        marbleProptyItems[2].SetInfo_2("瞄准", maxAim, currAim, delAim);

        ComponentAssertion.SetText(txtUpgrade, canUpgrade ? "升级" : "已满级");

        // All four amounts are read before the max-level check, but they are only used when an
        // upgrade is possible.
        int marbleHad = SingletonInstance<BagModel>.GetInstance().GetMarbleCount(marbleId);
        int price_Marble = SingletonInstance<BooksModel>.GetInstance().GetUpgradeMarblePrice_Marble(marbleId);
        int currCoin = SingletonInstance<CurrencyModel>.GetInstance().Currency.coin;
        int price_Coin = SingletonInstance<BooksModel>.GetInstance().GetUpgradeMarblePrice_Coin(marbleId);

        // At max level both price parts are hidden and their texts are left as they were.
        if (!canUpgrade)
        {
            ComponentAssertion.SetGameObjectActive(tranPriceMarble, false);
            ComponentAssertion.SetGameObjectActive(tranPriceCoin, false);
            return;
        }

        ComponentAssertion.SetGameObjectActive(tranPriceMarble, price_Marble > 0);
        ComponentAssertion.SetGameObjectActive(tranPriceCoin, price_Coin > 0);

        ComponentAssertion.SetText(txtPriceMarble, String.Format("{0}/{1}", marbleHad, price_Marble));
        ComponentAssertion.SetText(txtPriceCoin, price_Coin.ToString());
        
        txtPriceMarble.color = marbleHad >= price_Marble ? Color.black : Color.red;
        txtPriceCoin.color = currCoin >= price_Coin ? Color.black : Color.red;
    }


    #endregion
}
