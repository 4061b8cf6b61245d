/*
 * Renders one task row: the description, a progress bar with a claim marker once the goal is
 * reached, and up to three rewards. ShowTaskReward turns a reward config into one list, with
 * marbles first, then coin, then energy, and fills the slots in that order. ClearModelUse releases
 * any models the reward items drew.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemTaskDetail : MonoBehaviour
{
    public Text txtTaskDesc;
    public Image imgProgress;
    public Text txtProgerss;
    public Transform tranGet;
    public Button btnGetNormal;

    public List<UIItemRewardCommon> rewardItems = new List<UIItemRewardCommon>();

    public Transform tranReward;

    /// <summary>
    /// 消耗原来的预制
    /// </summary>
    public void ClearModelUse()
    {
        for (int i = 0; i < rewardItems.Count; i++)
        {
            rewardItems[i].ClearModelUse();
        }
    }

    /// <summary>
    /// 设置任务描述
    /// </summary>
    /// <param name="desc"></param>
    public void SetTaskDesc(string desc)
    {
        ComponentAssertion.SetText(txtTaskDesc, desc);
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="curr"></param>
    /// <param name="need"></param>
    public void SetProgress(int curr, int need)
    {
        // The claim marker shows once progress reaches or passes the requirement.
        ComponentAssertion.SetGameObjectActive(tranGet, curr >= need);
        ComponentAssertion.SetText(txtProgerss, string.Format("{0}/{1}", curr, need));
        // The fill is curr/need, e.g. 3 of 4 gives 0.75. Unity clamps fillAmount to 0–1, so
        // overshooting shows a full bar.
        imgProgress.fillAmount = (float)curr / (float)need;

    }

    /// <summary>
    /// 显示奖励物品
    /// </summary>
    /// <param name="rewardId"></param>
    public void ShowTaskReward(int rewardId)
    {
        var lst = new List<RewardWindow.RewardInfoCommon>();
        var cfg = SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId);

        // Marble rewards are expanded by MakeData into id and count entries. Coin and energy are
        // added only when positive.
        if (cfg.marbles != null && cfg.marbles.Count > 0)
        {
            var marbleReward = UIData_Reward_Marble.MakeData(cfg.marbles);
            for (int i = 0; i < marbleReward.Count; i++)
            {
                lst.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Marble, marbleReward[i].id, marbleReward[i].count));
            }
        }
        if (cfg.coin > 0)
        {
            lst.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Coin, cfg.coin));
        }

        if(cfg.energy > 0)
        {
            lst.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Energy, cfg.energy));
        }

        // At most three rewards are shown, and later entries are dropped. The row shifts 120 left
        // per extra item at a fixed y of −130, e.g. 3 gives x = −240.
        var count = lst.Count > 3 ? 3 : lst.Count;
        tranReward.localPosition = new Vector3((1 - count) * 120, -130, 0f);
        // The loop covers every slot, so unused ones are hidden too.
        for (int i = 0; i < rewardItems.Count; i++)
        {
            ComponentAssertion.SetGameObjectActive(rewardItems[i], i < count);
            if (i < count)
            {
                rewardItems[i].ShowRewardItem(lst[i]);
            }
        }
    }
}
