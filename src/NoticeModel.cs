/*
 * Holds the notice queue for NoticeCtrl as a list created on instance, with items appended at the
 * end and removed by index.
 */
using System.Collections.Generic;

public class NoticeModel : SingletonInstance<NoticeModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        NoticeList = new List<UIData_Notice>();
    }

    public List<UIData_Notice> NoticeList { get; private set; }
    public void AddData(UIData_Notice data)
    {
        NoticeList.Add(data);
    }

    public void RemoveData(int index)
    {
        // Indexes at or past Count are ignored, so removing from an empty list does nothing.
        if(NoticeList.Count > index)
        {
            NoticeList.RemoveAt(index);
        }
    }
}
