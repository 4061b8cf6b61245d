/*
 * Shows a marble model in a RawImage. SetMarble adds the model through RenderImageItem, lowers the
 * use count of the previously held model, and records the new name. It then crops the image to the
 * returned region and resizes it to native size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择物图标,加载模型的
/// </summary>
public class UIItemGetMarble : MonoBehaviour
{
    public RawImage imgMarble;
    public Image imgLight;

    /// <summary>
    /// Empty means no model is held yet, so the first ClearModelUse releases nothing.
    /// </summary>
    string modelName = "";
    public void ClearModelUse(string newModelName = "")
    {
        if (modelName != "")
        {
            RenderImageItem.GetInstance().ReduceModelUseCount(modelName);
        }
        modelName = newModelName;
    }
    public void SetMarble(int id)
    {
        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).model_lib[0]);
        imgMarble.uvRect = new Rect(data.offset, data.size);
        imgMarble.SetNativeSize();
    }
}
