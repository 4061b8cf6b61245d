using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settlement panel listing base, out, kill, be-killed and total energy values.
/// </summary>
public class UIItemSettleReward : MonoBehaviour
{
    public Text txtBaseNum;      // 基础体力值
    public Text txtOutNum;      // 淘汰体力值
    public Text txtKillNum;     // 击杀体力值
    public Text txtBeKilledNum;     // 被击杀体力值
    public Text txtTotalNum;     // 总体力值

    public Button btnClose;     // 按钮

    /// <summary>
    /// 显示奖励
    /// </summary>
    public void ShowReward()
    {
    }
}
