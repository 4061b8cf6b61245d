/// <summary>
/// Queues notices and shows them one at a time in NoticeWindow. BeginNotice drops a notice whose
/// content matches the one on screen or one already queued, then adds it to NoticeModel. Showing a
/// notice takes the head of the queue and removes it, and OnEndNotice clears the current notice and
/// shows the next. When more than maxNoticeCount are queued, the open window is hidden and the next
/// notice is shown at once.
/// </summary>
public class NoticeCtrl : SingletonInstance<NoticeCtrl>
{
    private int maxNoticeCount = 5;
    public void BeginNotice(UIData_Notice data)
    {
        if(IsContainsSameNotice(data))
        {
            return;
        }
        SingletonInstance<NoticeModel>.GetInstance().AddData(data);
        // The count is taken after adding, so the sixth waiting notice triggers the skip to the
        // next one.
        if(SingletonInstance<NoticeModel>.GetInstance().NoticeList.Count > maxNoticeCount)
        {
            UIManager.HideUI(nameof(NoticeWindow));
            OnEndNotice();
        }
        else
        {
            CheckShowNotice();
        }
    }
    UIData_Notice currShowData = null;
    private bool IsContainsSameNotice(UIData_Notice data)
    {
        if(currShowData != null && currShowData.content.Equals(data.content))
        {
            return true;
        }
        for(int i = 0;i < SingletonInstance<NoticeModel>.GetInstance().NoticeList.Count; i++)
        {
            if(SingletonInstance<NoticeModel>.GetInstance().NoticeList[i].content.Equals(data.content))
            {
                return true;
            }
        }
        return false;
    }
    bool inShow = false;
    public void CheckShowNotice()
    {
        // inShow stops a second window from opening while one is on screen.
        if(inShow)
        {
            return;
        }
        if (SingletonInstance<NoticeModel>.GetInstance().NoticeList.Count > 0)
        {
            currShowData = SingletonInstance<NoticeModel>.GetInstance().NoticeList[0];
            ShowNotice(currShowData);
            SingletonInstance<NoticeModel>.GetInstance().RemoveData(0);
        }
    }

    void ShowNotice(UIData_Notice data)
    {
        inShow = true;
        UIManager.OpenUIWindow<NoticeWindow>(data);
    }

    public void OnEndNotice()
    {
        inShow = false;
        currShowData = null;
        CheckShowNotice();
    }
}
