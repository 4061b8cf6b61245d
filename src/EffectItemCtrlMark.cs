/*
 * Runs two endless coroutines on a transform: a spin around its local Y axis and an up-and-down
 * bob above its rest position. Init must run first to record the rest pose and speeds. DoEffect
 * then snaps back to that pose and restarts both loops. It does nothing unless the object is
 * active and enabled.
 */
using UnityEngine;
using System.Collections;

public class EffectItemCtrlMark : MonoBehaviour {
    private Transform tranThis;
    private float rotateSpeed;
    private float delPosY;
    private float moveSpeed;
    private Vector3 originPos;
    private bool isInit = false;

    /// <summary>
    /// Takes the transform's current local position as the rest pose, so calling it again
    /// re-captures wherever the object sits at that moment.
    /// </summary>
    public void Init(float rotateSpeed,float delPosY,float moveSpeed)
    {
        isInit = true;

        tranThis = this.transform;
        this.originPos = tranThis.localPosition;
        this.rotateSpeed = rotateSpeed;
        this.delPosY = delPosY;
        this.moveSpeed = moveSpeed;
    }

    public void DoEffect()
    {
        if (!isInit)
        {
            return;
        }

        tranThis.localPosition = this.originPos;
        tranThis.localEulerAngles = Vector3.zero;

        if (this.isActiveAndEnabled) {
            // Stopping first keeps repeated DoEffect calls from stacking extra spin and bob loops.
            StopAllCoroutines ();

            StartCoroutine(RotateEffect());

            StartCoroutine(MoveEffect());
        }
    }

    IEnumerator RotateEffect()
    {
        Vector3 currEuler = tranThis.localEulerAngles;

        float orignEulerY = currEuler.y;

        while (true) {
            yield return 0;

            currEuler.y += rotateSpeed * Time.deltaTime;

            tranThis.localEulerAngles = currEuler;

            // Once the angle is a full turn past the start, 360 is taken off or added back so the
            // stored value stays bounded. DoEffect has just zeroed the rotation, so the start here
            // is 0.
            if (currEuler.y - orignEulerY >= 360 
                || currEuler.y - orignEulerY <= -360) {
                if (currEuler.y >= 360) {
                    currEuler.y -= 360;
                }

                if (currEuler.y <= -360) {
                    currEuler.y += 360;
                }
            }
        }
    }

    IEnumerator MoveEffect()
    {
        Vector3 currPos = tranThis.localPosition;

        bool isBack = false;

        while (true) {
            yield return 0;

            if (isBack) {
                currPos.y -= moveSpeed * Time.deltaTime;
            } else {
                currPos.y += moveSpeed * Time.deltaTime;
            }

            tranThis.localPosition = currPos;

            // Example: moveSpeed 2 and delPosY 0.5 rise for about 0.25 s, then fall for about 0.25
            // s. Each turn point can overshoot by one frame's step.
            if (isBack) {
                if (currPos.y <= originPos.y) {
                    isBack = false;
                }
            } else {
                if (currPos.y - originPos.y >= delPosY) {
                    isBack = true;
                }
            }
        }
    }
}
