/*
 * Initializes a decoration's scene object. It stores the DecorateInfo cast, applies the configured
 * image and layer to its sprite, and names the GameObject "decorate_" plus the unit's uniqueId.
 */
using UnityEngine;

public class DecorateCtrl : GameUnitCtrl
{
    public SpriteRenderer spriteThis;

    public DecorateInfo unitInfo;

    public override void Init(GameUnitInfo info)
    {
        base.Init(info);
        this.unitInfo = info as DecorateInfo;

        this.InitSceneField();

        gameObject.name = "decorate_" + info.uniqueId;
    }

    private void InitSceneField()
    {
        ComponentAssertion.SetSpriteRenderer(spriteThis, unitInfo.staticData.img);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);
    }

}
