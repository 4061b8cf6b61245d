/*
 * Scene controller for a reward unit. Init binds it to RewardUnitInfo, sets the sprites and layers
 * from static config, and subscribes to the info's onDisappear event, which destroys this
 * GameObject. Hole rewards only start a sprite effect. Other rewards get a trigger collider sized
 * from spriteTemp.
 */
using UnityEngine;

public class RewardUnitCtrl : GameUnitCtrl
{
    public SpriteRenderer spriteThis;
    public SpriteRenderer spriteTemp;
    public SpriteRenderer spriteEffect;
    public Collider2D colliderThis;

    public RewardUnitInfo unitInfo;

    public override void Init(GameUnitInfo info)
    {
        base.Init(info);
        unitInfo = info as RewardUnitInfo;
        InitSceneField();
        name = "rewardUnit_" + info.uniqueId;
        unitInfo.onDisappear += OnDisappear;
    }

    private void InitSceneField()
    {
        ComponentAssertion.SetSpriteRenderer(spriteTemp, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRenderer(spriteThis, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRendererLayer(spriteTemp, unitInfo.staticData.layer);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);
        // The effect sprite gets a layer value one less than the other two sprites.
        ComponentAssertion.SetSpriteRendererLayer(spriteEffect, unitInfo.staticData.layer - 1);

        // 奖励洞口
        if (unitInfo.isHoleReward)
        {
            spriteEffect.GetComponent<EffectItemSpriteChange>().Init("D_effect_rewardUnit_", 5, 11);
            // Returning here means this method adds no collider and sets no radius for hole
            // rewards.
            return;
        }

        if (colliderThis == null)
        {
            if (unitInfo.staticData.colliderType == 0)
            {
                colliderThis = gameObject.AddComponent<BoxCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as BoxCollider2D, spriteTemp, unitInfo.staticData.colliderDelValue);
                unitInfo.componentTransform.SetMyRadius((colliderThis as BoxCollider2D).size.x * spriteTemp.transform.localScale.x * 0.5f);
            }
            else if (unitInfo.staticData.colliderType == 1)
            {
                colliderThis = gameObject.AddComponent<CircleCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as CircleCollider2D, spriteTemp, unitInfo.staticData.colliderDelValue);
                unitInfo.componentTransform.SetMyRadius((colliderThis as CircleCollider2D).radius * spriteTemp.transform.localScale.x);
            }
            else if (unitInfo.staticData.colliderType == 2)
            {
                colliderThis = gameObject.AddComponent<PolygonCollider2D>();
                // For polygon shapes the radius comes from the sprite's pixel width: 200 pixels at
                // scale 1 gives 1.0.
                unitInfo.componentTransform.SetMyRadius(spriteTemp.sprite.rect.width * spriteTemp.transform.localScale.x * 0.005f);
            }
            else
            {
                colliderThis = gameObject.AddComponent<PolygonCollider2D>();
            }
            // The collider is always a trigger, whatever the config says, unlike PropCtrl, which
            // reads isTrigger from config.
            colliderThis.isTrigger = true;
        }
    }

    public void OnDisappear()
    {
        Destroy(gameObject);
    }
}
