/*
 * Shows a selectable team slot on the reselect screen. The model display and tracking match the
 * team slot, plus a toggle for the selection highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleTeam_ReSelect : MonoBehaviour
{
    public Button btnThis;
    public Transform tranMarble;
    public RawImage imgIcon;
    public Image imgLight;
    public Image imgQuality;

    public Transform tranCont;

    /// <summary>
    /// Holds the current model name. An empty string is the "nothing held" state.
    /// </summary>
    private string modelName = "";


    /// <summary>
    /// Releases the previous model, if there is one, and records the new one.
    /// </summary>
    public void ClearModelUse(string newModelName = "")
    {
        if (modelName != "")
        {
            RenderImageItem.GetInstance().ReduceModelUseCount(modelName);
        }
        modelName = newModelName;
    }

    public void ShowMarble(int id)
    {
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(id))
        {
            ShowEmpty();
            return;
        }
        ComponentAssertion.SetGameObjectActive(tranMarble, true);

        // The model is added before the old name is released.
        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).model_lib[0]);

        imgIcon.uvRect = new Rect(data.offset, data.size);
        imgIcon.SetNativeSize();

        ComponentAssertion.SetImg(imgQuality, "D_marbleQuality_circle2_" + SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).marbleQuality);
    }

    public void ShowEmpty()
    {
        ComponentAssertion.SetGameObjectActive(tranMarble, false);
    }

    /// <summary>
    /// Only shows or hides the highlight and does not affect the marble display.
    /// </summary>
    public void ShowContSelect(bool vaule)
    {
        ComponentAssertion.SetGameObjectActive(tranCont, vaule);
    }
}
