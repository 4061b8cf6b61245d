/*
 * Holds the first-in, first-out list of pending warning page data. The list is created when the
 * singleton instance is set up.
 */
using System.Collections.Generic;
using UnityEngine;

// 警告页 模型
public class WarnPageModel : SingletonInstance<WarnPageModel>
{
    public List<UIData_WarnPage> WarnPageList { get; private set; }

    public override void OnInstance()
    {
        base.OnInstance();

        WarnPageList = new List<UIData_WarnPage>();
    }

    public void AddData(UIData_WarnPage data)
    {
        WarnPageList.Add(data);
    }

    public void RemoveData(int index)
    {
        // Indexes at or past the end are ignored rather than throwing.
        if (WarnPageList.Count > index)
        {
            WarnPageList.RemoveAt(index);
        }
    }
}
