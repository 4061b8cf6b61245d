// Stand-in for UIBase (MyUnityFrameWork, the game's customised fork): finds a window's named children, making blank ones where the prefab has none.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the UI windows: looks up the named children of the window and wires button clicks.
/// A lookup finds the first child of that name anywhere under this object (depth-first, inactive ones
/// included). Where there is none (the window has no prefab file), a blank child of that name is made
/// under this object (RectTransform-based, active) and carries the asked component, so the same call
/// gives the same object next time. A found child that lacks the asked component gets it added.
/// </summary>
public class UIBase : MonoBehaviour
{
    /// <summary>
    /// Called once, when the window is created.
    /// </summary>
    public virtual void OnInit()
    {
    }

    public GameObject GetGameObject(string name)
    {
        return GetChild(name).gameObject;
    }

    /// <summary>
    /// Null when the named child is a plain Transform (as GetComponent would give).
    /// </summary>
    public RectTransform GetRectTransform(string name)
    {
        return GetChild(name) as RectTransform;
    }

    public Text GetText(string name)
    {
        return GetChildComponent<Text>(name);
    }

    public Button GetButton(string name)
    {
        return GetChildComponent<Button>(name);
    }

    public Image GetImage(string name)
    {
        return GetChildComponent<Image>(name);
    }

    public Slider GetSlider(string name)
    {
        return GetChildComponent<Slider>(name);
    }

    /// <summary>
    /// A blank scroll view gets a blank child "Content" as its content.
    /// </summary>
    public ScrollRect GetScrollRect(string name)
    {
        ScrollRect scrollRect = GetChildComponent<ScrollRect>(name);
        if (scrollRect.content == null)
        {
            scrollRect.content = MakeBlankChild(scrollRect.transform, "Content");
        }
        return scrollRect;
    }

    public InputField GetInputField(string name)
    {
        return GetChildComponent<InputField>(name);
    }

    /// <summary>
    /// Clicking the named button calls the callback with an event naming the button and carrying parm.
    /// </summary>
    public void AddOnClickListener(string buttonName, InputEventHandle<InputUIOnClickEvent> callback, string parm = null)
    {
        if (callback == null)
        {
            return;
        }
        GetButton(buttonName).onClick.AddListener(() => callback(new InputUIOnClickEvent(buttonName, parm)));
    }

    private T GetChildComponent<T>(string name) where T : Component
    {
        Transform child = GetChild(name);
        T component = child.GetComponent<T>();
        if (component == null)
        {
            component = child.gameObject.AddComponent<T>();
            Button button = component as Button;
            if (button != null)
            {
                button.interactable = true;
            }
        }
        return component;
    }

    private Transform GetChild(string name)
    {
        Transform child = FindChild(transform, name);
        if (child == null)
        {
            child = MakeBlankChild(transform, name);
        }
        return child;
    }

    /// <summary>
    /// Depth-first, first match; the parent itself is not a candidate.
    /// </summary>
    private static Transform FindChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static RectTransform MakeBlankChild(Transform parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.layer = parent.gameObject.layer;
        go.transform.SetParent(parent, false);
        return go.transform as RectTransform;
    }
}
