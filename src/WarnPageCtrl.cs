/*
 * Queues warning pages and opens them one at a time. New data goes into WarnPageModel, and the
 * next entry opens only when no page is showing. OnEndWarnPage must be called when a page closes,
 * or later entries stay queued.
 */
using UnityEngine;

// 警告页
public class WarnPageCtrl : SingletonInstance<WarnPageCtrl>
{
    private bool inShow = false;

    /// <summary>
    /// 开启警告页展示
    /// </summary>
    public void BeginWarnPage(UIData_WarnPage data)
    {
        SingletonInstance<WarnPageModel>.GetInstance().AddData(data);

        // 检测弹出
        CheckShowWarnPage();
    }

    /// <summary>
    /// 检测弹出警告页
    /// </summary>
    public void CheckShowWarnPage()
    {
        // While a page is open, new entries wait in the list.
        if (inShow)
        {
            return;
        }
        if (SingletonInstance<WarnPageModel>.GetInstance().WarnPageList.Count > 0)
        {
            // The oldest entry is shown, then removed from the list.
            ShowWarnPage(SingletonInstance<WarnPageModel>.GetInstance().WarnPageList[0]);
            SingletonInstance<WarnPageModel>.GetInstance().RemoveData(0);
        }
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    private void ShowWarnPage(UIData_WarnPage data)
    {
        inShow = true;
        UIManager.OpenUIWindow<WarnPageWindow>(data);
    }

    /// <summary>
    /// 结束警告页
    /// </summary>
    public void OnEndWarnPage()
    {
        // The flag is cleared first so the follow-up check can open the next queued page.
        inShow = false;

        CheckShowWarnPage();
    }
}
