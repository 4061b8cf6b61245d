using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scrolling list of the windows. The window sets the fields, then calls Init with the number of
/// data rows: every data index gets an item object under content (made from the prefab named
/// goItemPrefabName, carrying a UIWarpContentItem) that is placed by getLocalPositionByIndex and filled
/// by onInitializeItem. Items are kept and reused by the next Init with the same prefab.
/// </summary>
[DisallowMultipleComponent]
public class UIWarpContent : MonoBehaviour
{
    /// <summary>
    /// Fills the item object go with the data row dataIndex.
    /// </summary>
    public delegate void OnInitializeItem(GameObject go, int dataIndex);

    public OnInitializeItem onInitializeItem;

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Vertical lays the items top to bottom, Horizontal left to right.
    /// </summary>
    public Arrangement arrangement = Arrangement.Vertical;

    /// <summary>
    /// The size of one item along the list (along x for a Horizontal list).
    /// </summary>
    public float cellHeight = 100;

    /// <summary>
    /// The gap between two items along the list.
    /// </summary>
    public float cellHeightSpace = 0;

    /// <summary>
    /// How many items the view shows at once. Every data index has its own item here, so the list
    /// does not depend on it.
    /// </summary>
    public int viewCount = 5;

    public ScrollRect scrollRect;

    /// <summary>
    /// The parent of the items; its size along the list is set by Init.
    /// </summary>
    public RectTransform content;

    /// <summary>
    /// The file name of the item prefab, loaded with ResourceManager.Load.
    /// </summary>
    public string goItemPrefabName;

    private List<UIWarpContentItem> items = new List<UIWarpContentItem>();
    private string itemsPrefabName;

    /// <summary>
    /// Shows dataCount items: item i is placed for index i and filled through onInitializeItem(go, i), in
    /// index order. Items left over from a longer list are hidden.
    /// </summary>
    public void Init(int dataCount)
    {
        if (content == null && scrollRect != null)
        {
            content = scrollRect.content;
        }

        // Items made from another prefab are not reused.
        if (itemsPrefabName != goItemPrefabName)
        {
            foreach (UIWarpContentItem old in items)
            {
                if (old != null)
                {
                    Destroy(old.gameObject);
                }
            }
            items.Clear();
            itemsPrefabName = goItemPrefabName;
        }
        items.RemoveAll(item => item == null);

        Vector2 size = content.sizeDelta;
        float length = dataCount > 0 ? dataCount * cellHeight + (dataCount - 1) * cellHeightSpace : 0;
        if (arrangement == Arrangement.Vertical)
        {
            size.y = length;
        }
        else
        {
            size.x = length;
        }
        content.sizeDelta = size;

        for (int i = 0; i < dataCount; i++)
        {
            UIWarpContentItem item = i < items.Count ? items[i] : CreateItem(i);
            item.gameObject.SetActive(true);
            item.Index = i;
        }
        for (int i = dataCount; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The anchored position of item index in content: the first item at the origin, each next one a
    /// cell and a gap further down (Vertical) or right (Horizontal).
    /// </summary>
    public Vector3 getLocalPositionByIndex(int index)
    {
        float offset = index * (cellHeight + cellHeightSpace);
        if (arrangement == Arrangement.Vertical)
        {
            return new Vector3(0, -offset, 0);
        }
        return new Vector3(offset, 0, 0);
    }

    private UIWarpContentItem CreateItem(int index)
    {
        GameObject prefab = ResourceManager.Load<GameObject>(goItemPrefabName);
        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab, content, false);
        }
        else
        {
            go = new GameObject(goItemPrefabName, typeof(RectTransform));
            go.transform.SetParent(content, false);
        }
        go.name = goItemPrefabName + "_" + index;
        if (!(go.transform is RectTransform))
        {
            go.AddComponent<RectTransform>();
        }

        UIWarpContentItem item = go.GetComponent<UIWarpContentItem>();
        if (item == null)
        {
            item = go.AddComponent<UIWarpContentItem>();
        }
        item.WarpContent = this;
        items.Add(item);
        return item;
    }
}
