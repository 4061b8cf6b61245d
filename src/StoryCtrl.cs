/*
 * Drives story playback and story events. StartStory opens a StoryWindow and keeps an end
 * callback, and refuses while a story is already running; EndStory runs and clears that callback,
 * then sends a read-over message. DoStoryEvent checks that the story and its event exist in config
 * and skips events already done. It then shows the event text as a notice and sends the request.
 * DoneStoryEvent records the event in StoryModel and, for a GetResource event, opens a reward
 * window using para1 as a CFG_Reward id.
 */
using System;
using UnityEngine;

/// <summary>
///剧情控制器
/// </summary>
public class StoryCtrl : SingletonInstance<StoryCtrl>
{
    /// <summary>
    /// Set by StartStory; invoked once and then cleared by EndStory.
    /// </summary>
    Action onStoryEnd;
    bool inStory = false;//防止在剧情中重新开启剧情

    public void ReadStoryOver(int storyId)
    {
        SingletonInstance<StoryModel>.GetInstance().AddReadStory(storyId);
    }
    public void DoneStoryEvent(int storyId)
    {
        SingletonInstance<StoryModel>.GetInstance().AddDoneEventStory(storyId);

        CFG_Event data = SuperConfig.ConfigDataBase<CFG_Event>.Get(SuperConfig.ConfigDataBase<CFG_Story>.Get(storyId).eventID);
        StoryEventType type = (StoryEventType)data.eventType;
        switch (type)
        {
            case StoryEventType.GetResource:
                {
                    UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(data.para1)));
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 打开某个剧情窗口,在这个窗口期间其他剧情打不开
    /// </summary>
    /// <param name="storyId"></param>
    /// <param name="onEnd">剧情结束时的逻辑</param>
    public void StartStory(int storyId, Action onEnd = null)
    {
        if (inStory)
        {
            return;
        }
        // Reached only when no story is running, so a second StartStory during a story keeps the
        // first callback and drops its own onEnd.
        onStoryEnd = onEnd;
        inStory = true;
        UIManager.OpenUIWindow<StoryWindow>(new UIData_Story
        {
            storyId = storyId,
        });
    }
    public void EndStory(int beginStoryId)
    {
        if (!inStory)
        {
            return;
        }
        // inStory is still true while the callback runs, so a StartStory called from inside the
        // callback is refused.
        onStoryEnd?.Invoke();
        onStoryEnd = null;
        inStory = false;

        C2SReadStoryOver msg = new C2SReadStoryOver();
        msg.beginStoryId = beginStoryId;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_ReadStoryOver(msg);
    }

    public void DoStoryEvent(int storyId)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Story>.Contains(storyId))
        {
            return;
        }
        if (!SuperConfig.ConfigDataBase<CFG_Event>.Contains(SuperConfig.ConfigDataBase<CFG_Story>.Get(storyId).eventID))
        {
            return;
        }
        //已完成过该事件
        if (SingletonInstance<StoryModel>.GetInstance().IsAlreadyDoneEvent(storyId))
        {
            return;
        }

        // The notice is shown before the request is sent; the event is marked done only later, in
        // DoneStoryEvent.
        ShowEventLog(SuperConfig.ConfigDataBase<CFG_Story>.Get(storyId).eventID);

        C2SDoStoryEvent msg = new C2SDoStoryEvent();
        msg.storyId = storyId;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_DoStoryEvent(msg);
    }
    private void ShowEventLog(int id)
    {
        CFG_Event data = SuperConfig.ConfigDataBase<CFG_Event>.Get(id);
        if (!string.IsNullOrEmpty(data.eventDesc))
        {
            UIData_Notice notice = new UIData_Notice(data.eventDesc);
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(notice);
        }
    }
}
