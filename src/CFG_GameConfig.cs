/*
 * Defines a record of game-wide tuning values: hit and round timings, rotation and shot
 * velocities, drag and aim limits, round counts, energy rules, costs and starting coin and energy.
 * Like the other record types in these files, it derives from ConfigDataBase over its own type and
 * exposes only properties with private setters, so callers can read values but not change them.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_GameConfig:ConfigDataBase<CFG_GameConfig>
{
    /// <summary>
    /// Hands id and key to the base constructor, then calls Init with this instance; both
    /// constructors are private, so only code inside the class or reflection can create a record.
    /// </summary>
    private CFG_GameConfig(int id,string key):base(id,key) => Init(this);
    /// <summary>
    /// Builds an instance with id 0 and a null key and does not call Init itself, unlike the keyed
    /// constructor above.
    /// </summary>
    private CFG_GameConfig():base(0,null){}
    [Assignment]
    public float beHitInterval { get; private set; }
    [Assignment]
    public float rotateVelocityRate { get; private set; }
    [Assignment]
    public int maxRound { get; private set; }
    [Assignment]
    public float maxCtrlTime { get; private set; }
    [Assignment]
    public float maxDragDis { get; private set; }
    [Assignment]
    public int maxAimLength { get; private set; }
    [Assignment]
    public int maxMarbleWeight { get; private set; }
    [Assignment]
    public float maxShotVelocity { get; private set; }
    /// <summary>
    /// limitVelocity_min and limitVelocity_max are separate floats; nothing here checks that the
    /// minimum does not exceed the maximum.
    /// </summary>
    [Assignment]
    public float limitVelocity_min { get; private set; }
    [Assignment]
    public float limitVelocity_max { get; private set; }
    [Assignment]
    public float roundDelayTime { get; private set; }
    [Assignment]
    public float Min_time_loading { get; private set; }
    [Assignment]
    public int ChallengeLevelRefreshTime { get; private set; }
    [Assignment]
    public int rewardLevelCD { get; private set; }
    [Assignment]
    public int maxEnergy { get; private set; }
    [Assignment]
    public int energyCD { get; private set; }
    [Assignment]
    public int adGetEnergy { get; private set; }
    [Assignment]
    public int maxMarbleLevel { get; private set; }
    [Assignment]
    public int adUpgradeLevel { get; private set; }
    [Assignment]
    public int energyCost_mainLine { get; private set; }
    [Assignment]
    public int energyCost_littleGame { get; private set; }
    [Assignment]
    public int coinDefault { get; private set; }
    [Assignment]
    public int energyDefault { get; private set; }
}
