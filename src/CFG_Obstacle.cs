/*
 * Obstacle config row on the SuperConfig base; beyond the art, layer, shadow flag and collider
 * columns it carries the hit and bounce values, hit points with their stages, weight, a friction
 * rate, a hit particle name and the leave effect.
 */
using System.Collections.Generic;
using SuperConfig;

/// <summary>
/// An obstacle placed in a level; maxHp 99 is indestructible and outEffect is cast to ObstacleOutEffect.
/// </summary>
[System.Serializable]
public sealed class CFG_Obstacle:ConfigDataBase<CFG_Obstacle>
{
    /// <summary>
    /// The keyed constructor hands id and key to the base first, so the base holds them before
    /// Init(this) runs.
    /// </summary>
    private CFG_Obstacle(int id,string key):base(id,key) => Init(this);
    private CFG_Obstacle():base(0,null){}
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public bool needShadow { get; private set; }
    [Assignment]
    public int colliderType { get; private set; }
    [Assignment]
    public float colliderDelValue { get; private set; }
    [Assignment]
    public int beAtkType { get; private set; }
    [Assignment]
    public float bounciness { get; private set; }
    [Assignment]
    public float bouncinessLost { get; private set; }
    [Assignment]
    public int maxHp { get; private set; }
    [Assignment]
    public List<int> hpStage { get; private set; }
    [Assignment]
    public int weight { get; private set; }
    [Assignment]
    public float mapFictionRate { get; private set; }
    [Assignment]
    public string atkParticle { get; private set; }
    /// <summary>
    /// Stored as a plain int; of the ObstacleOutEffect members only Fly has a number, 1.
    /// </summary>
    [Assignment]
    public int outEffect { get; private set; }
}
