/*
 * Converts between world, screen and UI-local positions using the camera from UIManager.GetCamera,
 * and formats seconds as a clock string. It also runs UI coroutines through the IEManager
 * singleton: a counting number on a Text, and pop-in and pop-out scaling of a panel. Running
 * coroutines are tracked in two static dictionaries keyed by instance ID, and each coroutine
 * removes its own entry when it ends. A new count replaces the one running on the same Text, while
 * a pop request for a transform still animating is refused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITools
{
    public static Vector2 GetScreenPosByUI(RectTransform tran)
    {
        return RectTransformUtility.WorldToScreenPoint(UIManager.GetCamera(), tran.position);
    }

    /// <summary>
    /// 获取世界坐标到UI界面
    /// </summary>
    /// <param name="pos">世界坐标</param>
    /// <param name="rect">UI界面</param>
    /// <returns></returns>
    public static Vector3 GetUIPosByWorldPos(Vector3 pos, RectTransform rect)
    {
        // 先从3D坐标 转换成 屏幕坐标
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        // The world point is first projected with Camera.main. That screen point is then mapped
        // into rect's local space through the UI camera, and the Vector2 is returned with z 0.
        Vector2 position = Vector2.zero;

        // 从屏幕（2D）坐标 转换成 UI对应的坐标
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPos, UIManager.GetCamera(), out position);
        return position;
    }

    /// <summary>
    /// 获取屏幕坐标到UI界面
    /// </summary>
    /// <param name="screenPos">屏幕坐标</param>
    /// <param name="rect">UI界面</param>
    /// <returns></returns>
    public static Vector3 GetUIPosByScreen(Vector2 screenPos, RectTransform rect)
    {
        Vector2 position = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPos, UIManager.GetCamera(), out position);
        return position;
    }

    public static string SecondToStr(int seconds)
    {
        string result = "";
        // 3725 seconds gives 1 h, 2 min, 5 s and "01:02:05". Hours do not wrap at 24, so 90000
        // gives "25:00:00".
        int hour = seconds / 3600;
        int minute = (seconds - hour * 3600) / 60;
        int sec = seconds - hour * 3600 - minute * 60;
        return result + hour.ToString("00") + ":" + minute.ToString("00") + ":" + sec.ToString("00");
    }

    public static void TextEffect_NumChange(Text text, int begin, int end)
    {
        if (begin == end)
        {
            return;
        }

        var insID = text.GetInstanceID();

        // A count already running on this Text is stopped and replaced. The new one starts from
        // begin, not from the value currently shown.
        if (numChange.ContainsKey(insID))
        {
            SingletonMono<IEManager>.Instance.StopIE(numChange[insID]);
            numChange.Remove(insID);
        }

        var ie = TextEffect_NumChangeEffect(text, begin, end);

        numChange.Add(insID, ie);

        SingletonMono<IEManager>.Instance.StartIE(ie);
    }

    private static IEnumerator TextEffect_NumChangeEffect(Text text, int begin, int end)
    {
        // Duration is the digit count of the difference minus 3, clamped to 0.5–3 seconds. A
        // difference of 250 lasts 0.5 s, 12345 lasts 2 s, and six or more digits last 3 s.
        var len = Mathf.Abs(end - begin).ToString().Length;
        float totalTime = len - 3;
        if (totalTime <= 0)
        {
            totalTime = 0.5f;
        }
        if (totalTime > 3)
        {
            totalTime = 3;
        }
        var currTime = 0f;
        var num = begin;
        var lastCurr = begin;
        var del = end - begin;

        while (currTime < totalTime)
        {
            currTime += Time.deltaTime;

            yield return 0;

            // Time advances before the yield and the value is computed after it, and the text is
            // rewritten only when the integer changes. After the loop, end is written exactly
            // because truncation can stop short of it.
            num = begin + (int)(del * (currTime / totalTime));
            if (num != lastCurr)
            {
                lastCurr = num;
                text.text = num.ToString();
            }
        }
        text.text = end.ToString();
        numChange.Remove(text.GetInstanceID());
    }

    #region || UI Effect ||
    /// <summary>
    /// Keyed by the Transform's instance ID and shared by open and close, so either one blocks the
    /// other until it finishes.
    /// </summary>
    static Dictionary<int, IEnumerator> popEffectUI = new Dictionary<int, IEnumerator>();
    static Dictionary<int, IEnumerator> numChange = new Dictionary<int, IEnumerator>();

    public static void PopUIVIew_Open(Transform tran, System.Action onEnd = null, bool haveMask = true)
    {
        var insId = tran.GetInstanceID();

        // A request made while an effect runs on this transform is logged and dropped, and its
        // onEnd is never called.
        if (popEffectUI.ContainsKey(insId))
        {
            CustomDebug.LogError("PopUIVIew_Open Not Over");
            return;
        }

        var ie = PopUIVIewEffect_Open(tran, onEnd, haveMask);

        popEffectUI.Add(insId, ie);

        SingletonMono<IEManager>.Instance.StartIE(ie);
    }

    public static void PopUIVIew_Close(Transform tran, System.Action onEnd, bool haveMask = true)
    {
        var insId = tran.GetInstanceID();

        if (popEffectUI.ContainsKey(insId))
        {
            CustomDebug.LogError("PopUIVIew_Close Not Over");
            return;
        }
        var ie = PopUIVIewEffect_Close(tran, onEnd, haveMask);

        popEffectUI.Add(insId, ie);

        SingletonMono<IEManager>.Instance.StartIE(ie);
    }

    private static IEnumerator PopUIVIewEffect_Open(Transform tran, System.Action onEnd, bool haveMask = true)
    {
        Image mask = null;
        Button btnMask = null;
        Vector3 originMaskScale = Vector3.zero;
        var originBtnEnable = true;

        if (haveMask)
        {
            // GetComponentInChildren checks tran's own object first. The mask's Button, if any, is
            // disabled during the animation and restored afterwards. The mask is pre-scaled ×10 to
            // cancel the panel starting at 0.1 of its size.
            mask = tran.GetComponentInChildren<Image>();
            if (mask != null)
            {
                btnMask = mask.GetComponent<Button>();
                if (btnMask != null)
                {
                    originBtnEnable = btnMask.enabled;
                    btnMask.enabled = false;
                }
                originMaskScale = mask.transform.localScale;
                mask.transform.localScale = originMaskScale * 10;
            }
        }

        var originScale = tran.localScale;
        var beginScale = originScale * 0.1f;
        var endScale = originScale * 1f;
        var delScale = endScale - beginScale;
        tran.localScale = beginScale;

        var maxTime = 0.3f;
        var currTime = 0f;
        var t = 0f;

        while (currTime < maxTime)
        {
            yield return 0;
            currTime += Time.deltaTime;

            t = currTime / maxTime;
            if (t > 1)
            {
                t = 1;
            }
            //i从x到y,间隔t
            tran.localScale = beginScale + delScale * t;
            if (mask != null)
            {
                // Divides out the panel's current scale, using x only, to keep the mask at its own
                // on-screen size. With the panel at half scale, the mask gets twice its original
                // scale.
                mask.transform.localScale = originMaskScale * (originScale.x / tran.localScale.x);
            }
        }

        // Exact final scales are set, then the entry is removed, and only then onEnd runs, so
        // onEnd may start another pop on this transform.
        tran.localScale = endScale;
        if (mask != null)
        {
            mask.transform.localScale = originMaskScale;
            if (btnMask != null)
            {
                btnMask.enabled = originBtnEnable;
            }
        }
        popEffectUI.Remove(tran.GetInstanceID());

        onEnd?.Invoke();
    }

    private static IEnumerator PopUIVIewEffect_Close(Transform tran, System.Action onEnd, bool haveMask = true)
    {
        Image mask = null;
        Button btnMask = null;
        Vector3 originMaskScale = Vector3.zero;
        var originBtnEnable = true;

        if (haveMask)
        {
            mask = tran.GetComponentInChildren<Image>();
            if (mask != null)
            {
                originMaskScale = mask.transform.localScale;
                btnMask = mask.GetComponent<Button>();
                if (btnMask != null)
                {
                    originBtnEnable = btnMask.enabled;
                    btnMask.enabled = false;
                }
            }
        }

        var originScale = tran.localScale;
        var beginScale = originScale;
        // Two phases: 0.15 s growing to 1.05× the original scale, then 0.3 s shrinking to 0.1×.
        // The mask needs no pre-scale because the panel starts at its own scale.
        var duringScale = originScale * 1.05f;
        var endScale = originScale * 0.1f;
        var delScale = duringScale - beginScale;
        tran.localScale = beginScale;

        var maxTime = 0.15f;
        var currTime = 0f;
        var t = 0f;

        while (currTime < maxTime)
        {
            yield return 0;
            currTime += Time.deltaTime;

            t = currTime / maxTime;
            if (t >= 1)
            {
                t = 1;
            }
            //i从x到y,间隔t
            tran.localScale = beginScale + delScale * t;
            if (mask != null)
            {
                mask.transform.localScale = originMaskScale * (originScale.x / tran.localScale.x);
            }
        }

        tran.localScale = duringScale;
        delScale = endScale - duringScale;

        maxTime = 0.3f;
        currTime = 0f;
        t = 0f;

        while (currTime < maxTime)
        {
            yield return 0;
            currTime += Time.deltaTime;

            t = currTime / maxTime;
            if (t >= 1)
            {
                t = 1;
            }
            //i从x到y,间隔t
            tran.localScale = duringScale + delScale * t;
            if (mask != null)
            {
                mask.transform.localScale = originMaskScale * (originScale.x / tran.localScale.x);
            }
        }
        if (haveMask && mask != null)
        {
            mask.transform.localScale = originMaskScale;
            if (btnMask != null)
            {
                btnMask.enabled = originBtnEnable;
            }
        }
        popEffectUI.Remove(tran.GetInstanceID());
        // The original scale is restored in the same step that runs onEnd, so the panel is full
        // size again unless onEnd hides or changes it.
        tran.localScale = originScale;
        onEnd?.Invoke();
    }
    #endregion
}
