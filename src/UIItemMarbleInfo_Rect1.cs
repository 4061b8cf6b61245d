/*
 * Shows one marble as a rectangular, clickable icon, using the same pattern as the round view:
 * render the model through RenderImageItem, track the held model name in modelName, and set a
 * quality frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleInfo_Rect1 : MonoBehaviour
{
    public Button btnThis;
    public Transform tranMarble;
    public RawImage imgIcon;
    public Image imgLight;
    public Image imgQuality;

    private string modelName = "";

    /// <summary>
    /// Releases the held model, if there is one, and records the replacement name. An empty name
    /// means nothing is held.
    /// </summary>
    public void ClearModelUse(string newModelName="")
    {
        if (modelName != "")
        {
            RenderImageItem.GetInstance().ReduceModelUseCount(modelName);
        }
        modelName = newModelName;
    }

    public void ShowMarble(int id) 
    {
        ComponentAssertion.SetGameObjectActive(tranMarble, true);

        // The uv rect returned by AddModel picks this marble's area from the shared rendered
        // image.
        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).model_lib[0]);

        imgIcon.uvRect = new Rect(data.offset, data.size);
        imgIcon.SetNativeSize();
        // Uses the "rect1" quality sprite family, followed by the marble's quality value.
        ComponentAssertion.SetImg(imgQuality, "D_marbleQuality_rect1_" + SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).marbleQuality);
    }
}
