/*
 * Handles two story messages: marking a story as read, and carrying out the event attached to a
 * story. Each method checks that the story exists in the config table and is not already recorded,
 * updates S_StoryModel, which saves the change, and then sends its answer message. Repeat calls
 * for an id that is already recorded therefore send nothing.
 */
using System;
using FakeServer;
using SuperConfig;

/// <summary>
/// 剧情模块消息
/// </summary>
public class S_StoryCtrl : SingletonInstance<S_StoryCtrl>
{
    /// <summary>
    /// 剧情被读取完成
    /// </summary>
    /// <param name="id"></param>
    public void ReadStoryOver(int id)
    {
        if (S_StoryModel.GetInstance().IsAlreadyRead(id) == false)
        {
            // An id with no story config is neither recorded nor answered, so the caller gets no
            // reply.
            if (ConfigDataBase<CFG_Story>.Get(id) == null)
            {
                return;
            }
            S_StoryModel.GetInstance().AddReadStory(id);

            S2CAnsReadStoryOver s2CAnsReadStoryOver = new S2CAnsReadStoryOver();
            s2CAnsReadStoryOver.beginStoryId = id;
            ServerMsgHandler.GetInstance().SendMsg_AnsReadStoryOver(s2CAnsReadStoryOver);
        }
    }

    /// <summary>
    /// 去做剧情里的事件
    /// </summary>
    /// <param name="storyId"></param>
    public void DoStoryEvent(int storyId)
    {
        if (!ConfigDataBase<CFG_Story>.Contains(storyId))
        {
            CustomDebug.LogError("can not find story : story Id is : " + storyId);
            return;
        }
        CFG_Story staticData = ConfigDataBase<CFG_Story>.Get(storyId);

        if (!ConfigDataBase<CFG_Event>.Contains(staticData.eventID))
        {
            CustomDebug.LogError("can not find eventID : eventID Id is : " + staticData.eventID);
            return;
        }

        // This check comes after the config lookups, so a missing story or event logs an error
        // even for an id that is already done. A done event returns quietly, so its reward is
        // never granted twice.
        if (S_StoryModel.GetInstance().IsAlreadyDoneEvent(storyId))
        {
            return;
        }

        CFG_Event cfgEvent = ConfigDataBase<CFG_Event>.Get(staticData.eventID);

        // Only GetResource has an effect; any other event type grants nothing but is still marked
        // done below.
        switch (((StoryEventType)cfgEvent.eventType))
        {
            case StoryEventType.GetResource:
                S_PlayerDataCtrl.GetInstance().GetReward(cfgEvent.para1, GetGameResourceWay.StoryEvent);
                break;
        }
        // The event is marked done before the answer is sent, so a second request for this story
        // stops at the done check.
        S_StoryModel.GetInstance().AddDoneEventStory(storyId);

        var s2CAnsDoStoryEvent = new S2CAnsDoStoryEvent();
        s2CAnsDoStoryEvent.storyId = storyId;
        ServerMsgHandler.GetInstance().SendMsg_AnsDoStoryEvent(s2CAnsDoStoryEvent);

    }
}
