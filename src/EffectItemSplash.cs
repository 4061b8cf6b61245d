/*
 * Plays a one-shot frame animation on an Image by loading numbered sprites imgName0, imgName1 and
 * so on. Init hooks ImgEffect into this component's FixedUpdate through the onFixedUpdate
 * delegate. Each image is held for maxFrame fixed steps. Once index maxIndex has been shown, the
 * hook is removed and onComplete runs once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EffectItemSplash : MonoBehaviour {
    private Image imgThis;
    private string imgName;

    private int currFrame;
    private int maxFrame;

    private int currImgIndex;
    private int maxImgIndex;

    private Action onComplete;
    private Action onFixedUpdate;

    public void Init(string imgName,int maxFrame,int maxIndex,int round,Action onComplete = null)
    {
        imgThis = this.GetComponent<Image>();
        // Without an Image the animation never starts and onComplete is never called.
        if (imgThis == null) {
            return;
        }

        this.imgName = imgName;
        this.maxFrame = maxFrame;
        this.currImgIndex = 0;
        this.currFrame = 0;
        this.maxImgIndex = maxIndex;
        this.onComplete = onComplete;

        BeginImgEffect();
    }

    void FixedUpdate()
    {
        if (onFixedUpdate != null) {
            onFixedUpdate();
        }
    }

    void BeginImgEffect()
    {
        // Removing before adding leaves at most one ImgEffect subscription, even if this runs
        // twice.
        onFixedUpdate -= ImgEffect;
        onFixedUpdate += ImgEffect;
    }

    void ImgEffect()
    {
        SetImg(imgThis, imgName + currImgIndex); 

        currFrame++;

        // Example: maxFrame 2 and maxIndex 61 show images 0 through 61 for two fixed steps each,
        // which is 124 steps in all.
        if (currFrame >= maxFrame) {
            currFrame = 0;
            currImgIndex++;
            if (currImgIndex > maxImgIndex) {
                EndImgEffect();
            }
        }
    }

    void EndImgEffect()
    {
        onFixedUpdate -= ImgEffect;

        if (onComplete != null) {
            onComplete();
        }
    }

    void SetImg(Image img,string name)
    {
        if (img == null || string.IsNullOrWhiteSpace(name)) {
            return;
        }

        // The sprite is taken from a SpriteRenderer prefab under Resources at
        // Prefab/Sprite/Splash/<name>. It is assigned only when it differs from the current one.
        Sprite imgSprite = Resources.Load<SpriteRenderer> (string.Format ("Prefab/Sprite/Splash/{0}", name)).sprite;       

        if (img.sprite != imgSprite) {
            img.sprite = imgSprite;
        }
    }
}
