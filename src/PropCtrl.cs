/*
 * Scene controller for a prop. On Init it binds to the PropInfo data, sets its sprite and layer
 * from static config, and creates a collider if none was assigned. Trigger callbacks then write
 * into that PropInfo which life-able obstacles and which force-type-1 map parts the prop overlaps.
 */
using UnityEngine;

public class PropCtrl : GameUnitCtrl
{
    public Collider2D colliderThis;
    public SpriteRenderer spriteThis;
    public PropInfo unitInfo;

    public override void Init(GameUnitInfo info)
    {
        base.Init(info);
        // Init needs a PropInfo: the as cast gives null for any other type, and InitSceneField
        // then dereferences unitInfo.
        unitInfo = info as PropInfo;
        InitSceneField();
        name = "prop_" + info.uniqueId;
    }

    private void InitSceneField()
    {
        ComponentAssertion.SetSpriteRenderer(spriteThis, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);

        // A collider assigned in the scene is kept as it is; in that case neither the radius nor
        // isTrigger is set here.
        if (colliderThis == null)
        {
            if (unitInfo.staticData.colliderType == 0)
            {
                colliderThis = gameObject.AddComponent<BoxCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as BoxCollider2D, spriteThis, unitInfo.staticData.colliderDelValue);
                // The radius is half the box width times the sprite's x scale: a width of 2 at
                // scale 0.5 gives 0.5.
                unitInfo.componentTransform.SetMyRadius((colliderThis as BoxCollider2D).size.x * spriteThis.transform.localScale.x * 0.5f);
            }
            else if (unitInfo.staticData.colliderType == 1)
            {
                colliderThis = gameObject.AddComponent<CircleCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as CircleCollider2D, spriteThis, unitInfo.staticData.colliderDelValue);
                unitInfo.componentTransform.SetMyRadius((colliderThis as CircleCollider2D).radius * spriteThis.transform.localScale.x);
            }
            else if (unitInfo.staticData.colliderType == 2)
            {
                // Polygon colliders get no radius here.
                colliderThis = gameObject.AddComponent<PolygonCollider2D>();
            }
            else
            {
                colliderThis = gameObject.AddComponent<PolygonCollider2D>();
            }
            colliderThis.isTrigger = unitInfo.staticData.isTrigger;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Obstacles are checked first, so a collider that carries an ObstacleCtrl is never treated
        // as a map part.
        ObstacleCtrl obstacleCtrl = collision.GetComponent<ObstacleCtrl>();
        if (obstacleCtrl != null)
        {
            TriggerEnterObstacle(obstacleCtrl);
            return;
        }

        MapPartCtrl map = collision.GetComponent<MapPartCtrl>();
        if (map != null)
        {
            TriggerEnterMapPart(map);
        }
    }

    /// <summary>
    /// Only obstacles are handled on exit; map part entries added on enter are not removed here.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        ObstacleCtrl obstacleCtrl = collision.GetComponent<ObstacleCtrl>();
        if (obstacleCtrl != null)
        {
            TriggerExitObstacle(obstacleCtrl);
        }
    }

    private void TriggerEnterObstacle(ObstacleCtrl obstacle)
    {
        
        if (obstacle.unitInfo.LifeAble) 
        {
            unitInfo.AddToInAreaObstacle(obstacle.unitInfo.uniqueId);
        }
    }

    private void TriggerExitObstacle(ObstacleCtrl obstacle)
    {
        if (obstacle.unitInfo.LifeAble) 
        {
            unitInfo.RemoveFromAreaObstacle(obstacle.unitInfo.uniqueId);
        }
    }

    private void TriggerEnterMapPart(MapPartCtrl map)
    {
        // Only map parts with addForceType 1 are marked as hole side and recorded.
        if (map.unitInfo.staticData.addForceType == 1)
        {
            map.unitInfo.SetIsHoleSide();
            unitInfo.AddToInAreaMap(map.unitInfo.uniqueId);
        }
    }
}
