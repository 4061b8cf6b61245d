/*
 * Fills a rectangular marble card from the player's collection. It shows nothing new for locked
 * marbles. For unlocked ones it draws the model into a shared render texture, shows the level and
 * an upgrade arrow, and draws three stat bars scaled against app-wide maxima. The held model is
 * tracked through ClearModelUse so its use count is released when the card changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemSelectMarble_Rect : MonoBehaviour
{
    public Button btnThis;
    public RawImage imgIcon;
    public Image imgLight;
    public Text txtLevel;
    public Image imgUpgarde;

    public List<Transform> items = new List<Transform>();

    private string modelName = "";      // 原始预制名

    /// <summary>
    /// 消耗原来的预制
    /// </summary>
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
        // Locked marbles return early, keeping the previous content and the held model.
        if (!SingletonInstance<BooksModel>.GetInstance().IsUnlockMarble(id))
        {
            return;
        }
        var data = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(id);
        var cfg = SuperConfig.ConfigDataBase<CFG_Marble>.Get(id);
        ComponentAssertion.SetImg(btnThis.image, "D_marbleQuality_rect2_" + cfg.marbleQuality);

        var uv = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(cfg.model_lib[0]);
        imgIcon.uvRect = new Rect(uv.offset, uv.size);
        imgIcon.SetNativeSize();

        ComponentAssertion.SetText(txtLevel, "LV. " + data.level);
        // Invalid id, max level and exceeding the player's level hide the arrow. Not enough energy
        // shows arrow2, and success shows arrow1. Any other result leaves the arrow as it was.
        switch (SingletonInstance<BooksModel>.GetInstance().CanUpgradeMarble(id))
        {
            case (int)MarbleUpgardeCheckResult.MarbleIndex_Error:      // 非法弹珠id
            case (int)MarbleUpgardeCheckResult.MaxLevel:       // 已是满级
            case (int)MarbleUpgardeCheckResult.UpgradeLevelOverPlayer:     // 超出玩家等级
                ComponentAssertion.SetGameObjectActive(imgUpgarde, false);
                break;
            case (int)MarbleUpgardeCheckResult.energyNotEnough:    // 体力不足
                ComponentAssertion.SetGameObjectActive(imgUpgarde, true);
                ComponentAssertion.SetImg(imgUpgarde, "D_marbleUpgrade_arrow2");
                break;
            case (int)MarbleUpgardeCheckResult.Success:
                ComponentAssertion.SetGameObjectActive(imgUpgarde, true);
                ComponentAssertion.SetImg(imgUpgarde, "D_marbleUpgrade_arrow1");
                break;
        }
        // Each stat is base + (level − 1) × growth, divided by its maximum to give a 0–1 fill. For
        // example, weight [10, 2] at level 3 with a max of 20 gives (10 + 4) / 20 = 0.7. The casts
        // make the weight and aim divisions floating-point.
        SetItem(0, (float)(cfg.weight[0] + (data.level - 1) * cfg.weight[1]) / SingletonInstance<AppCenter>.GetInstance().config.maxMarbleWeight, cfg.marbleQuality);
        SetItem(1, (cfg.maxShootSpeed[0] + (data.level - 1) * cfg.maxShootSpeed[1]) / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity, cfg.marbleQuality);
        SetItem(2, (cfg.aimLine[0] + (data.level - 1) * cfg.aimLine[1]) / (float)SingletonInstance<AppCenter>.GetInstance().config.maxAimLength, cfg.marbleQuality);
    }

    /// <summary>
    /// Each stat row needs child 1 as the quality-tinted image and child 2 as the filled bar, so
    /// the prefab must keep that child order.
    /// </summary>
    private void SetItem(int index, float rate, int quality)
    {
        ComponentAssertion.SetImg(items[index].GetChild(1).GetComponent<Image>(), "D_marbleQuality_misc1_" + quality);
        items[index].GetChild(2).GetComponent<Image>().fillAmount = rate;
    }
}
