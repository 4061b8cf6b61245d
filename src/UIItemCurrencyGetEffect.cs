/*
 * Plays a currency pickup animation. Init shows up to count icons with the given sprite, records
 * each icon's laid-out position, and collapses them to the center at scale zero. A coroutine then
 * scales each icon back out to its recorded spot and flies them one by one to the target. Each
 * icon is hidden on arrival, and the whole object is destroyed at the end. SetPara changes the
 * timing fields that the coroutine reads, so it should be called before Init.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemCurrencyGetEffect : MonoBehaviour
{
    public List<Image> items = new List<Image>();

    List<Vector3> posList = new List<Vector3>();
    /// <summary>
    /// Init clamps this to the number of items, so count 20 with 6 items animates 6.
    /// </summary>
    int maxCount = 10;

    float appearTime = 0.2f;
    int waitFrame = 3;
    float flySpeed = 0.25f;

    public void Init(string imgName, Vector3 beginPos, Vector3 tarPos, int count)
    {
        maxCount = count < items.Count ? count : items.Count;
        for (int i = 0; i < items.Count; i++)
        {
            // Positions are captured before the icons are moved to local zero; these are the spots
            // they spread out to.
            posList.Add(items[i].transform.position);
            ComponentAssertion.SetGameObjectActive(items[i], i < maxCount);
            if (i < maxCount)
            {
                ComponentAssertion.SetImg(items[i], imgName);
                items[i].transform.localScale = Vector3.zero;
                items[i].transform.localPosition = Vector3.zero;
            }
        }

        // A coroutine cannot start on an inactive object, so the effect is dropped and the object
        // destroyed at once.
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(StartEffect(tarPos));
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void SetPara(float appearTime, int waitFrame, float flySpeed)
    {
        this.appearTime = appearTime;
        this.waitFrame = waitFrame;
        this.flySpeed = flySpeed;
    }

    IEnumerator StartEffect(Vector3 tarPos)
    {
        for (int i = 0; i < maxCount; i++)
        {
            items[i].transform.DOScale(1, appearTime);
            items[i].transform.DOMove(posList[i], appearTime);
            for (int j = 0; j < waitFrame; j++)
            {
                // yield return 0 waits one frame, so icons start waitFrame frames apart, for
                // example every 3 frames.
                yield return 0;
            }
        }
        yield return new WaitForSeconds(appearTime + .1f);

        float distance = MathTool.GetDistanceIgnoreZ(transform.position, tarPos);
        // flySpeed acts as time per unit of distance, measured from this object rather than from
        // each icon. For example, distance 4 × 0.25 gives 1 second.
        float flyTime = distance * flySpeed;
        for (int i = 0; i < maxCount; i++)
        {
            int index = i;
            items[index].transform.DOMove(tarPos, flyTime).onComplete = () =>
            {
                ComponentAssertion.SetGameObjectActive(items[index], false);
            };
            for (int j = 0; j < waitFrame; j++)
            {
                yield return 0;
            }
        }
        // The last icon starts its flight only after the loop ends, so waiting flyTime lets it
        // arrive before the object is destroyed.
        yield return new WaitForSeconds(flyTime);
        Destroy(transform.gameObject);
    }
}
