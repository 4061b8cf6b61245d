/*
 * Records completed guides and sends the guide state back to the client.
 */
using UnityEngine;

public class S_GuideCtrl : SingletonInstance<S_GuideCtrl>
{
    public void CompleteGuide(C2SCompleteGuide data)
    {
        switch(data.guideType)
        {
            // Common guides are not stored. Module guides and one-time level guides are saved, and
            // the full guide data is then pushed; other guide types are ignored.
            case GuideType.CommonGuide:
                //nothing to do
                break;
            case GuideType.ModuleGuide:
            case GuideType.LevelGuide_OneTimes:
                SingletonInstance<FakeServer.S_GuideModel>.GetInstance().AddToOneTimesGuide(data.guideId);
                UpdateData();
                break;
        }
    }
    public void UpdateData()
    {
        S2CUpdateGuide updateGuide = new S2CUpdateGuide();
        updateGuide.data = SingletonInstance<FakeServer.S_GuideModel>.GetInstance().GetData();
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_UpdateGuide(updateGuide);
    }
}
