/*
 * Holds the player's story progress, taken from player data when the instance is created. It
 * answers and records which story ids were read and which had their events done. The Add methods
 * skip ids already present, so repeated calls do not add duplicates.
 */
using System;
using UnityEngine;

/// <summary>
/// 剧情数据
/// </summary>
public class StoryModel : SingletonInstance<StoryModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        Story = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.story;
    }
    public PlayerData_Story Story { get; private set; }

    public bool IsAlreadRead(int id)
    {
        return Story.readStory.Contains(id);
    }
    public bool IsAlreadyDoneEvent(int id)
    {
        return Story.doneEventStory.Contains(id);
    }

    public void AddReadStory(int id)
    {
        if (!Story.readStory.Contains(id))
        {
            Story.readStory.Add(id);
        }
    }
    public void AddDoneEventStory(int id)
    {
        if (!Story.doneEventStory.Contains(id))
        {
            Story.doneEventStory.Add(id);
        }
    }
}
