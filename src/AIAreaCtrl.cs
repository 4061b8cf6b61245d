/*
 * Sets up an AI area's scene object. After the base Init, the unit info is cast to AIAreaInfo and
 * the sprite gets its configured image and layer. A trigger collider is added when none is
 * assigned, and its size sets the unit's radius. The sprite object is then hidden.
 */
using UnityEngine;

/// <summary>
/// AI区域挂载的逻辑脚本
/// 该类负责AI区域的场景显示功能
/// </summary>
public class AIAreaCtrl : GameUnitCtrl
{
    public SpriteRenderer spriteThis;
    public Collider2D colliderThis;

    /// <summary>
    /// Hides GameUnitCtrl.unitInfo. Init fills it with the cast result, and it stays null if the
    /// info passed in is not an AIAreaInfo.
    /// </summary>
    public AIAreaInfo unitInfo;

    public override void Init(GameUnitInfo info)
    {
        base.Init(info);
        this.unitInfo = info as AIAreaInfo;

        this.InitSceneField();

        gameObject.name = "aiArea_" + info.uniqueId;
    }

    private void InitSceneField()
    {
        ComponentAssertion.SetSpriteRenderer(spriteThis, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);

        if (colliderThis == null)
        {
            // colliderType picks the shape: 0 is a box, 1 a circle, 2 a polygon, and any other
            // value a polygon with no radius set. Only localScale.x feeds the radius.
            if (this.unitInfo.staticData.colliderType == 0)
            {
                this.colliderThis = this.gameObject.AddComponent<BoxCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as BoxCollider2D, this.spriteThis, 0f);
                // Example: a box 2 wide at scale 1.5 gives a radius of 2 × 1.5 × 0.5 = 1.5.
                this.unitInfo.componentTransform.SetMyRadius((colliderThis as BoxCollider2D).size.x * spriteThis.transform.localScale.x * 0.5f);
            }
            else if (this.unitInfo.staticData.colliderType == 1)
            {
                this.colliderThis = this.gameObject.AddComponent<CircleCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as CircleCollider2D, this.spriteThis, 0f);
                this.unitInfo.componentTransform.SetMyRadius((colliderThis as CircleCollider2D).radius * spriteThis.transform.localScale.x);
            }
            else if (this.unitInfo.staticData.colliderType == 2)
            {
                this.colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
                // The radius comes from the sprite's pixel width: 200 px at scale 1 gives 200 × 1
                // × 0.005 = 1.0.
                this.unitInfo.componentTransform.SetMyRadius(this.spriteThis.sprite.rect.width * spriteThis.transform.localScale.x * 0.005f);
            }
            else
            {
                this.colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
            }
            colliderThis.isTrigger = true;
        }

        // The sprite is hidden last because the collider sizing above reads it.
        this.spriteThis.gameObject.SetActive(false);
    }
}
