/*
 * Shows a map piece on screen from its MapPartInfo: it sets the sprite and sorting layer from the
 * static data, and adds a trigger collider chosen by colliderType if none is assigned.
 */
using UnityEngine;

public class MapPartCtrl : GameUnitCtrl
{
    public SpriteRenderer spriteThis;
    public Collider2D colliderThis;
    public MapPartInfo unitInfo;
    public override void Init(GameUnitInfo info)
    {
        base.Init(info);
        unitInfo = info as MapPartInfo;
        InitSceneField();
        this.gameObject.name = "mapPart_" + info.uniqueId;
    }
    private void InitSceneField()
    {
        ComponentAssertion.SetSpriteRenderer(spriteThis, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);
        // A collider assigned on the prefab is kept as it is, with its own trigger setting. Only a
        // collider added here is made a trigger.
        if (colliderThis == null)
        {
            if (unitInfo.staticData.colliderType == 0)
            {
                colliderThis = this.gameObject.AddComponent<BoxCollider2D>();
                // Box and circle colliders are sized from the sprite using colliderDelValue.
                // Polygon colliders are left to Unity's default shape.
                ColliderSizeTool.SetColliderSize(colliderThis as BoxCollider2D, spriteThis, unitInfo.staticData.colliderDelValue);
            }
            else if (unitInfo.staticData.colliderType == 1)
            {
                colliderThis = this.gameObject.AddComponent<CircleCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as CircleCollider2D, spriteThis, unitInfo.staticData.colliderDelValue);
            }
            else if (unitInfo.staticData.colliderType == 2)
            {
                colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
            }
            else
            {
                colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
            }
            colliderThis.isTrigger = true;
        }
    }
}
