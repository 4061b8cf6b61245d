/*
 * Caches model prefabs in a 6-by-5 grid of 30 slots on one persistent object, so a single render
 * can serve as a shared atlas. AddModel reuses a slot with the same model name, fills an empty
 * slot, or evicts one. It returns the slot's rectangle as fractions of the grid. Callers raise and
 * lower renderUseCount through ChangeRenderUseCount: above zero, every cached model spins each
 * frame, and back at zero the spin stops and all slot use counts reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Offset and size are fractions from 0 to 1 of the whole grid, with the origin at the bottom-left.
/// </summary>
public class RawImageRectDetail
{
    public Vector2 offset;
    public Vector2 size;
}

public class RenderImageModel
{
    public string modelName;
    public RenderModelItem modelItem;
    /// <summary>
    /// useIndex is a stamp from an ever-increasing counter, so a lower value means the slot was
    /// handed out longer ago.
    /// </summary>
    public int useIndex;
    public int useCount;
}

public class RenderImageItem : MonoBehaviour {
    private static object lockObj = new System.Object();

    private static RenderImageItem instance;

    /// <summary>
    /// Creates the instance on first use with a double-checked lock. It parents it to nothing at x
    /// -10000 and keeps it across scene loads.
    /// </summary>
    public static RenderImageItem GetInstance()
    {
        if (instance == null) {
            lock (lockObj) {
                if (instance == null) {
                    instance = GameObject.Instantiate<RenderImageItem>(ResourceManager.Load<RenderImageItem>("RenderImageItem"));
                    instance.transform.SetParent(null);
                    instance.transform.localPosition = new Vector3(-10000, 0, 0);
                    instance.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    instance.transform.localScale = Vector3.one;
                    MonoBehaviour.DontDestroyOnLoad(instance.gameObject);
                }
            }
        }

        return instance;
    }

    private Vector3 originPos = new Vector3(-1.2f, 1.5f, 0);

    private Vector2 intervalPos = new Vector2(0.6f, 0.6f);

    public Transform tranModel;

    public const int  rowCount = 6;      //行数
    public const int  columnCount = 5;   //列数

    /// <summary>
    /// A null entry is an empty slot. A slot's index fixes both its local position and its
    /// rectangle.
    /// </summary>
    private RenderImageModel[] modelArray = new RenderImageModel[rowCount * columnCount];

    private int maxModelUseIndex=0;

    private int renderUseCount=0;

    private bool isUsing;

    public RawImageRectDetail AddModel(int id,Image imgLight)
    {
        CFG_Marble temp = SuperConfig.ConfigDataBase<CFG_Marble>.Get(id);

        string modelName = temp.model_lib[0];

        // Lookup order: a slot with the same model name, then an empty slot, and only when all 30
        // are full an evicted slot whose old model object is destroyed.
        int index = IsContainsModel (modelName);

        if (index == -1) {
            index = GetEmptyModel ();

            if (index == -1) {
                index = GetOldModel ();
                GameObject.Destroy (modelArray [index].modelItem.gameObject);
            }

            modelArray [index] = new RenderImageModel ();
            modelArray [index].modelName = modelName;
            // Each new slot gets a RenderModelItem holding the model from the first model_lib
            // entry of the CFG_Marble record. Every transform under it is given the RenderImage
            // layer.
            modelArray[index].modelItem = GameObject.Instantiate<RenderModelItem>(ResourceManager.Load<RenderModelItem>
                 ("RenderModelItem"));

            modelArray [index].modelItem.CreateModel(modelName, temp.heigh_light);

            Transform[] tempTarray = modelArray [index].modelItem.GetComponentsInChildren<Transform> ();

            foreach (Transform t in tempTarray) {
                t.gameObject.SetLayer (LayerMask.NameToLayer ("RenderImage"));
            }

            modelArray[index].modelItem.transform.SetParent(tranModel);
            modelArray[index].modelItem.transform.localPosition = GetPosByIndex(index);
            modelArray[index].modelItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
            modelArray[index].modelItem.transform.localScale = Vector3.one;
        }

        // Every call, including a reuse, stamps the slot with a fresh useIndex and adds one to its
        // useCount.
        modelArray[index].useIndex = maxModelUseIndex;
        modelArray[index].useCount++;
        maxModelUseIndex++;

        // The highlight image is shown only when the config has a highlight name, and then it is
        // set to that image.
        if (imgLight != null) {
            ComponentAssertion.SetGameObjectActive(imgLight.gameObject,!string.IsNullOrEmpty(temp.heigh_light));
            if (!string.IsNullOrEmpty (temp.heigh_light)) {
                ComponentAssertion.SetImg (imgLight, temp.heigh_light);
            }	 
        }

        return GetRawRectByIndex (index);
    }

    private int IsContainsModel(string modelName)
    {
        for (int i = 0; i < modelArray.Length; i++) {
            if (modelArray[i] != null && modelArray[i].modelName == modelName) {
                return i;
            }
        }

        return -1;
    }

    private int GetEmptyModel()
    {
        for (int i = 0; i < modelArray.Length; i++) {
            if (modelArray[i] == null) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Only called when every slot is filled. It returns the first slot with useCount 0; if none
    /// has, it returns the slot with the lowest useIndex, which is the longest since it was handed
    /// out.
    /// </summary>
    private int GetOldModel()
    {
        int currIndex = 0;
        int minUseIndex = 0;

        for (int i = 0; i < modelArray.Length; i++) {
            if (modelArray[i].useCount == 0) {
                return i;
            } else {
                if (i == 0) {
                    minUseIndex = modelArray[i].useIndex;
                    currIndex = i;
                } else {
                    if (modelArray[i].useIndex < minUseIndex) {
                        minUseIndex = modelArray[i].useIndex;
                        currIndex = i;
                    }
                }
            }
        }

        return currIndex;
    }

    private void ClearModelUseCount()
    {
        for (int i = 0; i < modelArray.Length; i++) {
            if (modelArray[i] != null) {
                modelArray[i].useCount = 0;
            }
        }
    }

    /// <summary>
    /// Example: index 7 is column 2 and row 1, so x = -1.2 + 2 × 0.6 = 0.0 and y = 1.5 - 1 × 0.6 =
    /// 0.9. Rows go downward.
    /// </summary>
    private Vector3 GetPosByIndex(int index)
    {
        float x = originPos.x +  index % columnCount * intervalPos.x;
        float y = originPos.y - index / columnCount * intervalPos.y;

        return new Vector3 (x, y, 0);
    }

    /// <summary>
    /// Example: index 7 gives a size of 0.2 by about 0.1667, offset x = 2 × 0.2 = 0.4 and offset y
    /// = 1 - 2 × 0.1667 ≈ 0.667. The row is flipped because the rectangle's y is measured from the
    /// bottom.
    /// </summary>
    private RawImageRectDetail GetRawRectByIndex(int index)
    {
        RawImageRectDetail temp = new RawImageRectDetail ();

        temp.size.x = 1.0f / columnCount;

        temp.size.y = 1.0f / rowCount;

        temp.offset.x = (index % columnCount) * temp.size.x;

        temp.offset.y = 1.0f - (index / columnCount + 1) * temp.size.y;

        return temp;
    }

    /// <summary>
    /// The count is clamped at 0, so extra decrements cannot push it negative.
    /// </summary>
    public void ChangeRenderUseCount(int value)
    {
        renderUseCount += value;

        if (renderUseCount < 0) {
            renderUseCount = 0;
        }

        CheckUseCount ();
    }

    /// <summary>
    /// Each listed name decrements only the first matching slot, clamped at 0. A name that appears
    /// twice in the list decrements twice.
    /// </summary>
    public void ReduceModelUseCount(List<string> modelName)
    {
        for (int i = 0; i < modelName.Count; i++) {
            for (int j = 0; j < modelArray.Length; j++) {
                if (modelArray [j] != null && modelArray [j].modelName == modelName [i]) {
                    modelArray [j].useCount--;
                    if (modelArray [j].useCount < 0) {
                        modelArray [j].useCount = 0;
                        break;
                    } else {
                        break;//代表当前id使用的模型，模型复用。
                    }
                }
            }
        }
    }

    public void ReduceModelUseCount(string modelName)
    {
         for (int j = 0; j < modelArray.Length; j++) {
            if (modelArray[j]!=null && modelArray[j].modelName == modelName) {
                modelArray[j].useCount--;
                if (modelArray[j].useCount < 0) {
                    modelArray[j].useCount = 0;
                    break;
                } else {
                    break;//代表当前id使用的模型，模型复用。
                }
            }
         }
    }

    void CheckUseCount()
    {
        // isUsing keeps ModelRotate subscribed at most once and unsubscribed only once.
        if (renderUseCount > 0 && !isUsing) {
            this.isUsing = true;
            ApplicationManager.s_OnApplicationUpdate += ModelRotate;
        }

        if (renderUseCount == 0 && isUsing) {
            this.isUsing = false;
            // At zero renders every slot's useCount is reset, so GetOldModel treats all slots as
            // free to evict.
            this.ClearModelUseCount ();
            ApplicationManager.s_OnApplicationUpdate -= ModelRotate;
        }
    }

    Vector3 tempEluer = Vector3.zero;

    void ModelRotate()
    {
        for(int i=0;i<modelArray.Length;i++)
        {
            if (modelArray[i] != null && modelArray[i].modelItem != null) {
                // All models share one angle that completes a full turn every 10 s. Example: at
                // Time.time 12.5 the angle is 2.5 × 36 = 90 degrees.
                tempEluer.y = (Time.time % 10) * 36;
                modelArray[i].modelItem.tranModel.transform.eulerAngles = tempEluer;
            }
        }
    }
}

public class RenderModelItem : MonoBehaviour {
    public Transform tranModel;

    public void CreateModel(string modelName,string highLight)
    {
        GameObject temp = GameObject.Instantiate<GameObject> (ResourceManager.Load<GameObject> (modelName));

        ComponentAssertion.ResetTransform (temp.transform, this.tranModel);
    }
}
