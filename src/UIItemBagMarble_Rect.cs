/*
 * Renders one marble icon in the bag. ShowMarble reads unlock state and level from BooksModel and
 * sets a quality frame. It takes a render-image region for the marble's model and shows the level
 * text. It then picks a bar sprite from the upgrade or unlock check result and fills the bar with
 * owned count over required count. ClearModelUse lowers the use count of the previously held model
 * in RenderImageItem and records the new name, so each item holds at most one model name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背包中弹珠图标专用,成长路线中弹珠图标
/// 建议背包中弹珠都使用这个表现
/// </summary>
public class UIItemBagMarble_Rect : MonoBehaviour
{
    public Button btnThis;
    public RawImage imgIcon;
    public Image imgLight;
    public Text txtLevel;
    public Text txtUpgradeNeed;
    public Image imgUpgradeNeed;
    public Transform tranLocked;
    public UIItemRedPoint redPointItem;

    /// <summary>
    /// An empty name means no model is held, and ClearModelUse then releases nothing.
    /// </summary>
    string modelName = "";
    public void ClearModelUse(string newModelName = "")
    {
        if (modelName != "")
        {
            RenderImageItem.GetInstance().ReduceModelUseCount(modelName);
        }
        modelName = newModelName;
    }
    public void ShowMarble(int id)
    {
        PlayerData_Books_MarbleDetail detail = null;
        bool isUnlock = SingletonInstance<BooksModel>.GetInstance().IsUnlockMarble(id);
        if (!isUnlock)
        {
            //还未解锁的弹珠界面也显示成直接是1级
            detail = new PlayerData_Books_MarbleDetail();
            detail.marbleId = id;
            detail.level = 1;
        }
        else
        {
            detail = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(id);
        }

        CFG_Marble marble = SuperConfig.ConfigDataBase<CFG_Marble>.Get(id);

        ComponentAssertion.SetImg(btnThis.image, "D_marbleQuality_rect3_" + marble.marbleQuality, false);

        // The new model is added before the old one's use count is lowered. The name recorded is
        // the marble's model_lib[0].
        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(marble.model_lib[0]);
        // The RawImage shows only the offset and size region returned by AddModel.
        imgIcon.uvRect = new Rect(data.offset, data.size);
        imgIcon.SetNativeSize();

        // Debug mode appends the id, for example "LV. 3_1024".
        string str = isUnlock ? ("LV. " + detail.level) : "未解锁";
        if (AppCenter.GetInstance().debugMod)
        {
            str += "_" + id;
        }
        ComponentAssertion.SetText(txtLevel, str);

        if (isUnlock)
        {
            int result = SingletonInstance<BooksModel>.GetInstance().CanUpgradeMarble(id);
            // Result codes map to three bar sprites: -3 to bar 2; -1, -2 and -999 to bar 1; and 1
            // to bar 3. Any other value leaves the previous sprite.
            switch (result)
            {
                case -3:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_2");
                    break;
                case -999:
                case -2:
                case -1:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_1");
                    break;
                case 1:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_3");
                    break;
                default:
                    break;
            }
        }
        else
        {
            int result = SingletonInstance<BooksModel>.GetInstance().CanUnlockMarble(id);
            // The unlock check uses a different mapping: -2 goes to bar 2, while -1 and -999 go to
            // bar 1.
            switch (result)
            {
                case -999:
                case -1:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_1");
                    break;
                case -2:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_2");
                    break;
                case 1:
                    ComponentAssertion.SetImg(imgUpgradeNeed, "D_bag_bar_3");
                    break;
                default:
                    break;
            }
        }

        // At full level the bar shows MAX and is full, and no counts are looked up.
        if (SingletonInstance<BooksModel>.GetInstance().IsFullLevel(id))
        {
            ComponentAssertion.SetText(txtUpgradeNeed, "MAX");
            imgUpgradeNeed.fillAmount = 1;
        }
        else
        {
            int nowCount = SingletonInstance<BagModel>.GetInstance().GetMarbleCount(id);
            int tarCount;
            if (!isUnlock)
            {
                tarCount = SingletonInstance<BooksModel>.GetInstance().GetUnlockMarblePrice_Marble(id);
            }
            else
            {
                tarCount = SingletonInstance<BooksModel>.GetInstance().GetUpgradeMarblePrice_Marble(id);
            }
            ComponentAssertion.SetText(txtUpgradeNeed, string.Format("{0}/{1}", nowCount, tarCount));
            // A target of zero or below shows a full bar and avoids dividing by zero. For example,
            // 3 of 10 gives 0.3, and counts over the target give a ratio above 1, which
            // Image.fillAmount clamps to 1.
            imgUpgradeNeed.fillAmount = tarCount > 0 ? (float)nowCount / tarCount : 1;
        }

        ComponentAssertion.SetGameObjectActive(tranLocked, !isUnlock);
    }
}
