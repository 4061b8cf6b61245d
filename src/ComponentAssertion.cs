/*
 * Null-guarded helpers, mostly extension methods, for Unity components: button listeners, active
 * state, text, transforms, sprites, colours, collider sizes and layers. Most setters return
 * quietly when the target is null, and many skip the write when the value already matches. Sprite
 * setters load through ResourceManager and log a warning instead of throwing. Layer helpers either
 * set one layer or record a whole hierarchy's layers as a flat list and replay it. ClearChild
 * destroys every child of a transform.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ComponentAssertion
{
    #region || Button ||

    /// <summary>
    /// Clears the button's script-added listeners. When action is not null, it then adds one
    /// listener that plays the button sound through SoundManager before invoking action. A null
    /// action leaves no runtime listener, and repeated calls never stack handlers.
    /// </summary>
    public static void ResetBtnEventAndSound(this Button btn, System.Action action)
    {
        if (btn == null || btn.gameObject == null)
        {
            return;
        }

        if (action == null) { btn.onClick.RemoveAllListeners(); }
        else
        {
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                SoundManager.GetInstance().PlayBtnSound();
                action?.Invoke();
            });
        }
    }

    /// <summary>
    /// Same replacement rule as ResetBtnEventAndSound, without the sound. It is a plain static
    /// method, not an extension, so it is called as ComponentAssertion.ResetBtnEvent(btn, action).
    /// </summary>
    public static void ResetBtnEvent(Button btn, System.Action action)
    {
        if (btn == null || btn.gameObject == null)
        {
            return;
        }

        if (action == null) { btn.onClick.RemoveAllListeners(); }
        else { btn.onClick.RemoveAllListeners(); btn.onClick.AddListener(() => { action?.Invoke(); }); }
    }
    #endregion

    #region || GameObject ||
    
    /// <summary>
    /// Set the active state of a game object
    /// </summary>
    /// <param name="obj">GameObject to change</param>
    public static void SetGameObjectActive(this GameObject obj, bool value)
    {
        // activeSelf reflects only the object's own flag. An object that is active itself but sits
        // under an inactive parent counts as already active and is left alone.
        if (obj == null || obj.activeSelf == value)
        {
            return;
        }
        
        obj.SetActive(value);
    }

    /// <summary>
    /// This overload and the MonoBehaviour one forward to the GameObject version, which holds the
    /// equality check.
    /// </summary>
    public static void SetGameObjectActive(this Transform obj, bool value)
    {
        if (obj == null)
        {
            return;
        }

        SetGameObjectActive(obj.gameObject, value);
    }
    
    /// <summary>
    /// Set the active state of a game object
    /// </summary>
    /// <param name="mono">mono whose game object to change</param>
    public static void SetGameObjectActive(this MonoBehaviour mono, bool value)
    {
        if (mono == null || mono.gameObject == null)
        {
            return;
        }

        SetGameObjectActive(mono.gameObject, value);
    }

    public static void SetBoxCollider2dInfo(BoxCollider2D collider, Vector2 offset, Vector3 size)
    {
        if (collider == null || collider.gameObject == null)
        {
            return;
        }

        collider.offset = offset;
        // size is a Vector3 and is narrowed to Vector2 on assignment, so its z is dropped.
        collider.size = size;
    }

    #endregion

    #region || Text ||

    /// <summary>
    /// Set text
    /// </summary>
    /// <param name="text">text component</param>
    /// <param name="content">content</param>
    public static void SetText(this Text text, string content)
    {
        if (text == null || text.gameObject == null)
        {
            return;
        }

        if (text.text != content)
        {
            text.text = content;
        }
    }

    /// <summary>
    /// Unlike the SetText extension below, this calls TextMeshPro's own SetText. An applicable
    /// instance method is chosen over an extension method, so the text is written without the
    /// equality check.
    /// </summary>
    public static void SetTextMesh(TextMeshPro text, string content)
    {
        if (text == null || text.gameObject == null)
        {
            return;
        }
        
        text.SetText(content);
    }
    
    public static void SetText(this TextMeshPro text, string content)
    {
        if (text == null || text.gameObject == null)
        {
            return;
        }

        if (text.text != content)
        {
            text.text = content;
        }
    }

    #endregion

    #region || Transform ||

    /// <summary>
    /// Has no null check. The parent is set first so that the zeroed position and rotation and the
    /// unit scale that follow are relative to the new parent.
    /// </summary>
    public static void ResetTransform(this Transform origin, Transform parent)
    {
        origin.SetParent(parent);
        origin.localPosition = Vector3.zero;
        origin.localEulerAngles = Vector3.zero;
        origin.localScale = Vector3.one;
    }

    public static void SetTranParent(Transform tar, Transform parent, bool posStay = true)
    {
        if (tar == null || parent == null)
        {
            return;
        }

        // With posStay true the world position, rotation and scale are kept and the local values
        // are recomputed. With false the current local values are kept under the new parent.
        tar.SetParent(parent, posStay);
    }

    public static void SetTranPos(Transform tran, Vector3 pos, bool isWorld = false)
    {
        if (tran == null)
        {
            return;
        }

        if (isWorld) { tran.position = pos; return; }
        tran.localPosition = pos;
    }

    public static void SetScale(Transform tran, Vector3 value)
    {
        if (tran == null || tran.gameObject == null)
        {
            return;
        }

        if (tran.localScale != value)
        {
            tran.localScale = value;
        }
    }
    #endregion

    #region || Image ||
    public static void SetImg(this Image img, string name, bool fixedSize = false)
    {
        if (img == null || string.IsNullOrEmpty(name))
        {
            return;
        }

        try
        {
            // Only the sprite of the loaded SpriteRenderer is used. Any exception in this block is
            // caught and logged as a warning with the name.
            var sprite = ResourceManager.Load<SpriteRenderer>(name).sprite;

            if (img.sprite != sprite)
            {
                img.sprite = sprite;
            }

            if (fixedSize)
            {
                // SetNativeSize resizes the RectTransform to the sprite's own size. It runs after
                // the assignment so it uses the new sprite.
                img.SetNativeSize();
            }
        }
        catch { CustomDebug.LogWarning("can not find sprite : " + name); }
    }

    public static void SetSpriteRenderer(SpriteRenderer spriteRenderer, string name)
    {
        if (spriteRenderer == null || string.IsNullOrEmpty(name))
        {
            return;
        }

        try
        {
            // Same load-and-catch path as SetImg, for a scene SpriteRenderer.
            var sprite = ResourceManager.Load<SpriteRenderer>(name).sprite;

            if (spriteRenderer.sprite != sprite)
            {
                spriteRenderer.sprite = sprite;
            }
        }
        catch { CustomDebug.LogWarning("can not find sprite : " + name); }
    }

    public static void SetSpriteRendererLayer(SpriteRenderer spriteRenderer, int value)
    {
        if (spriteRenderer == null)
        {
            return;
        }

        if (spriteRenderer.sortingOrder != value)
        {
            spriteRenderer.sortingOrder = value;
        }
    }

    public static void SetImgColor(Image img, Color value)
    {
        if (img == null || img.gameObject == null)
        {
            return;
        }

        if (img.color != value)
        {
            img.color = value;
        }
    }

    public static void SetColliderSize(BoxCollider2D collider, SpriteRenderer img, float delValue)
    {
        if (collider == null || img == null)
        {
            return;
        }

        collider.offset = Vector2.zero;
        // Offset is reset first so the box is centred. The size is the sprite's pixel rect times
        // 0.01, with delValue × 0.01 added to both width and height: a 100×50 sprite with delValue
        // 10 gives (1.1, 0.6).
        collider.size = new Vector2(img.sprite.rect.width * 0.01f + delValue * 0.01f, img.sprite.rect.height * 0.01f + delValue * 0.01f);
    }

    public static void SetColliderSize(CircleCollider2D collider, SpriteRenderer img, float delValue)
    {
        if (collider == null || img == null)
        {
            return;
        }
        collider.offset = Vector2.zero;
        // Radius is half the scaled width (0.005 = 0.01 / 2) plus delValue × 0.01. A 100-wide
        // sprite with delValue 10 gives 0.5 + 0.1 = 0.6, and the height is not used.
        collider.radius = img.sprite.rect.width * 0.005f + delValue * 0.01f;
    }
    #endregion

    #region || Others ||

    /// <summary>
    /// Appends layers depth-first to result without clearing it. Each child is added once by the
    /// loop and again as the first entry of its own call, so a root with one childless child yields
    /// [root, child, child]. SetLayer(GameObject, List&lt;int&gt;) consumes entries in this same
    /// order.
    /// </summary>
    public static void GetLayersInChildren(GameObject go, List<int> result)
    {
        result.Add(go.layer);

        foreach (Transform child in go.transform)
        {
            result.Add(child.gameObject.layer);
            GetLayersInChildren(child.gameObject, result);
        }
    }

    /// <summary>
    /// Replays a list from GetLayersInChildren, removing entries from the front, so a matching list
    /// ends empty. For [root, child, child] it sets root, then the child from the loop, then the
    /// child again in the recursion. Once the list runs out, the remaining children are left
    /// unchanged.
    /// </summary>
    public static void SetLayer(GameObject go, List<int> layers)
    {
        go.layer = layers[0];
        layers.RemoveAt(0);
        foreach (Transform child in go.transform)
        {
            if (layers.Count == 0)
            {
                return;
            }

            child.gameObject.layer = layers[0];
            layers.RemoveAt(0);
            SetLayer(child.gameObject, layers);
        }
    }

    public static void SetLayer(GameObject tar, string layerName)
    {
        if (tar == null)
        {
            return;
        }

        SetLayer(tar, LayerMask.NameToLayer(layerName));
    }

    public static void SetLayer(GameObject tar, int layer)
    {
        if (tar == null)
        {
            return;
        }

        // When the root is already on that layer, ExpandMethod.SetLayer is not called at all.
        if (tar.layer != layer)
        {
            ExpandMethod.SetLayer(tar, layer);
        }
    }

    /// <summary>
    /// 强制图片占满整个界面
    /// </summary>
    public static void SetBgImgSize(RectTransform tran)
    {
        if (tran == null)
        {
            return;
        }

        // Ratio is width over height. Between 0.474 and 0.75 the scale stays 1; outside that range
        // it grows by how far the ratio passes the nearer bound. For example, 1080×2400 gives 0.45
        // and a scale of about 1.053, while 2048×1536 gives 1.333 and about 1.778. The scale is
        // never below 1.
        var ratio = (float)Screen.width / (float)Screen.height;
        var scale = 1f;

        if (ratio < 0.474f) { scale = 0.474f / ratio; }
        else if (ratio > 0.75f) { scale = ratio / 0.75f; }

        tran.localScale = new Vector3(scale, scale, 1);
    }

    public static void ClearChild(Transform pa)
    {
        try
        {
            // Children are gathered before any Destroy call. Object.Destroy takes effect at the
            // end of the frame, so the children and childCount remain until then. A null pa throws
            // inside the try and is logged rather than propagated.
            var count = pa.childCount;
            var list = new List<GameObject>();

            for (int i = 0; i < count; i++)
            {
                list.Add(pa.GetChild(i).gameObject);
            }

            for (int i = 0; i < count; i++)
            {
                Object.Destroy(list[i]);
            }
        }
        catch (System.Exception e)
        {
            CustomDebug.LogError("ComponentAssertion : ClearChild Error");
            CustomDebug.LogError(e.Message);
        }
    }

    #endregion
}
