/*
 * Spins a transform around its local Z axis at delEuler degrees per second in a coroutine started
 * by Init. A finite rotateTimes stops the spin after that many full turns. The default 999 makes
 * it spin with no end.
 */
using UnityEngine;
using System.Collections;

public class EffectItemRotate : MonoBehaviour {
    private Transform tranThis;
    private float delEuler;
    private int maxRotateTimes;

    /// <summary>
    /// The coroutine only starts if the object is active and enabled at this call.
    /// </summary>
    public void Init(float delEuler,int rotateTimes = 999)
    {
        tranThis = this.transform;
        this.delEuler = delEuler;
        this.maxRotateTimes = rotateTimes;

        if (this.isActiveAndEnabled) {
            StartCoroutine(RotateEffect());
        }
    }

    IEnumerator RotateEffect()
    {
        int currTimes = 0;

        Vector3 currEuler = tranThis.localEulerAngles;

        float orignEulerZ = currEuler.z;

        while (currTimes < maxRotateTimes) {
            yield return 0;

            currEuler.z += delEuler * Time.deltaTime;

            tranThis.localEulerAngles = currEuler;

            // Example: delEuler 180 with rotateTimes 2 counts a turn every 2 s and ends after
            // about 4 s. With 999 the counter is never advanced, so the loop never exits.
            if (currEuler.z - orignEulerZ >= 360 
                || currEuler.z - orignEulerZ <= -360) {
                if (currEuler.z - orignEulerZ >= 360) {
                    currEuler.z -= 360;
                }

                if (currEuler.z - orignEulerZ <= -360) {
                    currEuler.z += 360;
                }

                if (maxRotateTimes != 999) {
                    currTimes++;
                }
            }
        }
    }
}
