/*
 * Loops a numbered sprite sequence on a SpriteRenderer with no end. ChangeImg is hooked to
 * ApplicationManager's fixed-update event only while the component is enabled. Init sets the name,
 * timing and first image, and ticks before Init are ignored.
 */
using UnityEngine;

public class EffectItemSpriteChange : MonoBehaviour {
    public SpriteRenderer imgThis;

    private string imgName;

    private int currFrame;
    private int maxFrame;

    private int currImgIndex;
    private int maxImgIndex;

    private bool isInit = false;

    public void Init(string imgName, int maxFrame, int maxIndex)
    {
        this.imgName = imgName;
        this.maxFrame = maxFrame;
        this.currImgIndex = 0;
        this.currFrame = 0;
        this.maxImgIndex = maxIndex;
        this.isInit = true;

        ComponentAssertion.SetSpriteRenderer(imgThis, imgName + currImgIndex);
    }

    public void OnEnable()
    {
        ApplicationManager.s_OnApplicationFixedUpdate += ChangeImg;
    }

    public void OnDisable()
    {
        ApplicationManager.s_OnApplicationFixedUpdate -= ChangeImg;
    }

    void ChangeImg()
    {
        if (!isInit) {
            return;
        }

        // The counter runs from 0 up to maxFrame before switching, so each image lasts maxFrame +
        // 1 ticks. Example: maxFrame 2 changes the image on every third tick.
        if (currFrame >= maxFrame)
        {
            currFrame = 0;
            currImgIndex++;

            if (currImgIndex > maxImgIndex)
            {
                // Past maxIndex the sequence wraps back to image 0.
                currImgIndex = 0;
            }

            ComponentAssertion.SetSpriteRenderer(imgThis, imgName + currImgIndex);
        }
        else
        {
            currFrame++;
        }
    }
}
