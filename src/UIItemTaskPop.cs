/*
 * Compact task popup that shows a description and a current/need progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemTaskPop : MonoBehaviour
{
    public Text txtTaskDesc;
    public Image imgProgress;
    public Text txtProgress;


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
        // The text reads e.g. 3/5 while the bar fills to 0.6.
        ComponentAssertion.SetText(txtProgress, string.Format("{0}/{1}", curr, need));
        imgProgress.fillAmount = (float)curr / (float)need;

    }
}
