/*
 * Shows one marble as a round icon. The marble model is rendered into a shared image through
 * RenderImageItem, and a quality frame sprite is added. modelName records which model this view
 * currently holds, so that every new display or clear releases the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleInfo_Circle : MonoBehaviour
{
    public Transform tranMarble;
    public RawImage imgIcon;
    public Image imgLight;
    public Image imgQuality;

    /// <summary>
    /// An empty string means no model is held. This is the only value that skips the release.
    /// </summary>
    private string modelName = "";


    /// <summary>
    /// Releases the previously held model, if there is one, and stores the new name. Called with no
    /// argument, it simply releases the model.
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
        // Ids missing from the marble config hide the marble and leave any held model in place.
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(id))
        {
            ShowEmpty();
            return;
        }
        ComponentAssertion.SetGameObjectActive(tranMarble, true);

        // The new model is added before the old name is released, so showing the same marble again
        // releases its previous use only after adding it again.
        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).model_lib[0]);

        imgIcon.uvRect = new Rect(data.offset, data.size);
        imgIcon.SetNativeSize();

        // The sprite name adds the marble's quality value after the "circle" prefix.
        ComponentAssertion.SetImg(imgQuality, "D_marbleQuality_circle_" + SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).marbleQuality);
    }

    public void ShowEmpty()
    {
        ComponentAssertion.SetGameObjectActive(tranMarble, false);
    }
}
