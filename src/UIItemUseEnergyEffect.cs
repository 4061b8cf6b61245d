/*
 * Plays a burst of up to tranItems.Count images that fly out from the centre to positions from
 * MathTool.GetCirclePos, fade, and then hide their shared parent before calling onComplete. Show
 * starts the coroutine only while the component is active and enabled. Otherwise it calls
 * onComplete at once, because a coroutine cannot start there. Hide, OnDisable and Effect all
 * toggle the parent of tranItems[0], so the list must not be empty.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIItemUseEnergyEffect
    : MonoBehaviour {
    public List<Image> tranItems = new List<Image>();

    public void Show(int value,Action onComplete)
    {
        // Asking for more items than exist is clamped to the list size.
        if (value > tranItems.Count) {
            value = tranItems.Count;
        }

        if (this.isActiveAndEnabled) {
            StartCoroutine (Effect (value, onComplete));
        } else {
            if (onComplete != null) {
                onComplete ();
            }
        }
    }

    public void Hide()
    {
        ComponentAssertion.SetGameObjectActive(tranItems[0].transform.parent,false);
    }

    void OnDisable()
    {
        Hide();
    }

    IEnumerator Effect(int value,Action onComplete)
    {
        ComponentAssertion.SetGameObjectActive (tranItems [0].transform.parent, true);

        // Every item is reset to white at the centre, and only the first value items stay active.
        for (int i = 0; i < tranItems.Count; i++)
        {
            ComponentAssertion.SetGameObjectActive(tranItems[i], i < value);
            tranItems[i].color = Color.white;
            tranItems[i].rectTransform.anchoredPosition3D = Vector3.zero;
        }

        List<Vector3> tarPos = MathTool.GetCirclePos(Vector3.zero, 150, value);

        float currTime = 0;

        float maxMoveTime = 0.4f;

        float maxAlphaTime = 0.9f;

        float rate = 0;

        Color tempColor = Color.white;

        while (currTime < maxMoveTime)
        {
            yield return 0;

            currTime += Time.deltaTime;

            // Clamping makes the last frame hit rate 1, so each item ends exactly on its target.
            // Example: at 0.1 s the rate is 0.25, a quarter of the way there.
            if (currTime > maxMoveTime) {
                currTime = maxMoveTime;
            }

            rate = currTime / maxMoveTime;

            for(int i = 0;i < value;i++)
            {
                this.tranItems[i].rectTransform.anchoredPosition3D = Vector3.Lerp(Vector3.zero, tarPos[i], rate);
            }
        }

        currTime = 0;

        // Second phase: over up to 0.9 s, each frame lowers the alpha of the shown items.
        while (currTime < maxAlphaTime)
        {
            yield return 0;

            currTime += Time.deltaTime;

            if (currTime > maxAlphaTime)
            {
                currTime = maxAlphaTime;
            }

            rate = currTime / maxMoveTime;

            for (int i = 0; i < value; i++)
            {
                tempColor.a = 1 - rate;
                this.tranItems[i].color = tempColor;
            }
        }

        // The parent is hidden before onComplete, so the callback sees the effect already gone.
        ComponentAssertion.SetGameObjectActive(tranItems[0].transform.parent, false);

        if (onComplete != null) {
            onComplete ();
        }
    }
}
