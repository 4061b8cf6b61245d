/*
 * Shows the result after a marble is unlocked or upgraded. The flag decides whether the unlock or
 * upgrade section is shown and how the three stat rows are filled. Stats use the stored level from
 * BooksModel, which is read here after the change, together with the marble config pairs and the
 * global maxima from AppCenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleResult : MonoBehaviour
{
    public Transform tranUnlock;
    public Transform tranUpgrade;

    public UIItemBagMarble_Rect marbleItem;

    /// <summary>
    /// Rows are indexed as 0 mass, 1 speed and 2 aim, so at least three are needed.
    /// </summary>
    public List<UIItemMarblePropty> marbleProptyItems = new List<UIItemMarblePropty>();

    /// <summary>
    /// Releases the model held by the single marble preview.
    /// </summary>
    public void ClearModelUse()
    {
        marbleItem.ClearModelUse();
    }

    /// <summary>
    /// Despite what the flag names suggest, isUnlock true shows tranUnlock with plain values, and
    /// false shows tranUpgrade with the upgraded values highlighted.
    /// </summary>
    public void SetMarbleInfo(int marbleId, bool isUnlock)
    {
        CFG_Marble data = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
        marbleItem.ShowMarble(marbleId);
        ComponentAssertion.SetGameObjectActive(tranUnlock, isUnlock);
        ComponentAssertion.SetGameObjectActive(tranUpgrade, !isUnlock);

        PlayerData_Books_MarbleDetail detail = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);

        if (isUnlock)
        {
            AppCenter center = SingletonInstance<AppCenter>.GetInstance();

            //质量
            float maxW = center.config.maxMarbleWeight;
            // At level 1 this is just the base value, for example 10 for weight {10, 2}.
            float currW = data.weight[0] + (detail.level - 1) * data.weight[1];
            marbleProptyItems[0].SetInfo_1("质量", maxW, currW);

            //速度
            float maxV = center.config.maxShotVelocity;
            float currV = data.maxShootSpeed[0] + (detail.level - 1) * data.maxShootSpeed[1];
            marbleProptyItems[1].SetInfo_1("速度", maxV, currV);

            //瞄准
            float maxAim = center.config.maxAimLength;
            float currAim = data.aimLine[0] + (detail.level - 1) * data.aimLine[1];
            marbleProptyItems[2].SetInfo_1("瞄准", maxAim, currAim);
        }
        else
        {
            AppCenter center = SingletonInstance<AppCenter>.GetInstance();

            //质量
            float maxW = center.config.maxMarbleWeight;
            // Upgrade result: the level is already raised, so level - 1 gives the value it
            // became; at level 3 with {10, 2} that is 14, marked as raised since del 2 > 0.
            float currW = data.weight[0] + (detail.level - 1) * data.weight[1];
            // The per-level step is always passed as the change, so each stat is marked as raised
            // whenever its step is above 0.
            float delW = data.weight[1];
            marbleProptyItems[0].SetInfo_3("质量", maxW, currW, delW);

            //速度
            float maxV = center.config.maxShotVelocity;
            float currV = data.maxShootSpeed[0] + (detail.level - 1) * data.maxShootSpeed[1];
            float delV = data.maxShootSpeed[1];
            marbleProptyItems[1].SetInfo_3("速度", maxV, currV, delV);

            //瞄准
            float maxAim = center.config.maxAimLength;
            float currAim = data.aimLine[0] + (detail.level - 1) * data.aimLine[1];
            float delAim = data.aimLine[1];
            marbleProptyItems[2].SetInfo_3("瞄准", maxAim, currAim, delAim);
        }
    }
}
