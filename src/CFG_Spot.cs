/*
 * Defines three record types: CFG_AIArea, describing an area by prefab, img, layer, colliderType,
 * areaType and a Vector2 para1; CFG_RewardUnit, with prefab, img and layer plus effectTimes,
 * rewardType, rewardPara, maxCount and collider settings; and CFG_Task, with a taskType, an
 * integer list para1 and an integer reward.
 */
using System.Collections.Generic;
using SuperConfig;
using UnityEngine;

[System.Serializable]
public sealed class CFG_AIArea : ConfigDataBase<CFG_AIArea>
{
    private CFG_AIArea(int id, string key) : base(id, key) => Init(this);
    private CFG_AIArea() : base(0, null) { }
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public int colliderType { get; private set; }
    [Assignment]
    public int areaType { get; private set; }
    /// <summary>
    /// para1 here is a Vector2, while CFG_Task.para1 below is a List&lt;int&gt; and CFG_Event.para1
    /// an int, so code handling one cannot be reused for the others.
    /// </summary>
    [Assignment]
    public Vector2 para1 { get; private set; }
}

[System.Serializable]
public sealed class CFG_RewardUnit : ConfigDataBase<CFG_RewardUnit>
{
    private CFG_RewardUnit(int id, string key) : base(id, key) => Init(this);
    private CFG_RewardUnit() : base(0, null) { }
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public int effectTimes { get; private set; }
    [Assignment]
    public int rewardType { get; private set; }
    /// <summary>
    /// rewardPara is a float, while rewardType and the counts around it are integers.
    /// </summary>
    [Assignment]
    public float rewardPara { get; private set; }
    /// <summary>
    /// maxCount is a plain integer and is not checked against effectTimes or any other field here.
    /// </summary>
    [Assignment]
    public int maxCount { get; private set; }
    [Assignment]
    public int colliderType { get; private set; }
    [Assignment]
    public int colliderDelValue { get; private set; }
}

[System.Serializable]
public sealed class CFG_Task : ConfigDataBase<CFG_Task>
{
    private CFG_Task(int id, string key) : base(id, key) => Init(this);
    private CFG_Task() : base(0, null) { }
    [Assignment]
    public int taskType { get; private set; }
    [Assignment]
    public List<int> para1 { get; private set; }
    [Assignment]
    public int reward { get; private set; }
}
