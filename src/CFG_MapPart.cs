/*
 * Map-part config row on the SuperConfig base; besides the art and layer columns it holds the
 * collider values, a friction value (firction) and a force given as a type, a Vector2 and a rate.
 */
using SuperConfig;
using UnityEngine;

/// <summary>
/// A map part (ground piece) placed in a level; addForceType is cast to MapForceType.
/// </summary>
[System.Serializable]
public sealed class CFG_MapPart:ConfigDataBase<CFG_MapPart>
{
    private CFG_MapPart(int id,string key):base(id,key) => Init(this);
    /// <summary>
    /// The parameterless constructor passes id 0 and a null key to the base and does not call Init.
    /// </summary>
    private CFG_MapPart():base(0,null){}
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public int colliderType { get; private set; }
    [Assignment]
    public float colliderDelValue { get; private set; }
    [Assignment]
    public float firction { get; private set; }
    [Assignment]
    public int addForceType { get; private set; }
    [Assignment]
    public Vector2 addForce { get; private set; }
    [Assignment]
    public float addForceRate { get; private set; }
}
