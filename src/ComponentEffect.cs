/*
 * Coroutine that reveals a string on a UI Text one more character per interval, then runs a
 * callback.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComponentEffect
{
    /// <summary>
    /// Text字体打字效果
    /// </summary>
    public static IEnumerator TypeWriterText(Text txt, string content, System.Action callBack, float interval = 0.1f)
    {
        var maxIndex = content.Length;
        var currIndex = 0;

        // "abc" shows a, ab, abc, each followed by one wait. Empty content runs the callback at
        // once.
        while (currIndex < maxIndex)
        {
            txt.text = content.Substring(0, ++currIndex);
            yield return new WaitForSeconds(interval);
        }
        callBack?.Invoke();
    }
}
