/*
 * Plays a "marble received" flourish. Up to the number of preview items are shown on the spot, and
 * after a short pause each one tweens to a target position, staggered by a few frames. Init caps
 * the count, prepares the previews and starts the coroutine. StartEffect runs the flights, waits
 * for them to finish, releases the rendered models and destroys this GameObject. The object is
 * used once and always ends by destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIItemMarbleGetEffect : MonoBehaviour
{
    public List<UIItemMarbleInfo_Circle> items = new List<UIItemMarbleInfo_Circle>();

    /// <summary>
    /// Replaced by Init with the requested count, capped at the size of the items list.
    /// </summary>
    private int maxCount = 5; //最多5个

    /// <summary>
    /// Number of frames between the launches of consecutive items.
    /// </summary>
    private int waitFrame = 3; //飞行间隔帧
    /// <summary>
    /// Seconds of flight per unit of distance. The fly time is distance × flySpeed; for example, a
    /// distance of 4 gives 1 second.
    /// </summary>
    private float flySpeed = 0.25f;

    /// <summary>
    /// The start position of the flight is this object's own position, measured in StartEffect.
    /// </summary>
    public void Init(int marbleId, Vector3 beginPos, Vector3 tarPos, int count = 1)
    {
        // A count of 8 with 5 items gives 5. A count of 0 or below gives no flying items.
        maxCount = count < items.Count ? count : items.Count;
        for (int i = 0; i < items.Count; i++)
        {
            // Every item starts hidden, and only the first maxCount items load a marble model.
            ComponentAssertion.SetGameObjectActive(items[i], false);
            if (i < maxCount)
            {
                items[i].ShowMarble(marbleId);
            }
        }

        // If the object is inactive the coroutine cannot run, so it is destroyed at once.
        if (isActiveAndEnabled) StartCoroutine(StartEffect(tarPos));
        else GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Both values are read when the flight begins, after the 0.3 s pause, so a call made shortly
    /// after Init still takes effect.
    /// </summary>
    public void SetPara(int waitFrame, float flySpeed)
    {
        this.waitFrame = waitFrame;
        this.flySpeed = flySpeed;
    }

    IEnumerator StartEffect(Vector3 tarPos)
    {
        for (int i = 0; i < maxCount; i++)
        {
            ComponentAssertion.SetGameObjectActive(items[i], true);
        }

        yield return new WaitForSeconds(0.3f);

        //计算飞行时间
        float distance = MathTool.GetDistanceIgnoreZ(transform.position, tarPos);
        // The distance ignores z, so only the x/y separation sets the duration.
        float flyTime = distance * flySpeed; ;

        //飞行
        for (int i = 0; i < maxCount; i++)
        {
            // Copied so each completion callback hides its own item rather than the final loop
            // value.
            int index = i;
            items[index].transform.DOMove(tarPos, flyTime).onComplete = () =>
            {
                ComponentAssertion.SetGameObjectActive(items[index], false);
            };

            // Yields waitFrame frames between launches. With 3 frames and 5 items, the last item
            // leaves 12 frames after the first.
            for (int j = 0; j < waitFrame; j++)
            {
                yield return 0;
            }
        }

        // All items share the same duration, so waiting flyTime after the last launch covers every
        // flight before cleanup.
        yield return new WaitForSeconds(flyTime);

        //删除动画节点
        for (int i = 0; i < maxCount; i++)
        {
            // Releases each model reference taken by ShowMarble before this object is destroyed.
            items[i].ClearModelUse();
        }
        GameObject.Destroy(gameObject);
    }
}
