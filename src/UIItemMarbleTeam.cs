/*
 * Shows one marble slot in a team, with a rendered model, a quality frame, a level label and a
 * killer marker. It tracks the model it holds in the same way as the other marble views:
 * ShowMarble adds the new model and releases the previous one through ClearModelUse.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleTeam : MonoBehaviour
{
    public Button btnThis;
    public Transform tranMarble;
    public RawImage imgIcon;
    public Image imgLight;
    public Image imgQuality;
    public Transform tranKiller;
    public Text txtLevel;

    /// <summary>
    /// The name of the model this slot currently holds. An empty string means none is held.
    /// </summary>
    private string modelName = "";


    /// <summary>
    /// Releases the held model and stores the new name. Call it with no argument when the slot goes
    /// away.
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
        // An unknown id shows the slot as empty without releasing the held model.
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(id))
        {
            ShowEmpty();
            return;
        }
        ComponentAssertion.SetGameObjectActive(tranMarble, true);

        RawImageRectDetail data = RenderImageItem.GetInstance().AddModel(id, imgLight);
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).model_lib[0]);

        imgIcon.uvRect = new Rect(data.offset, data.size);
        imgIcon.SetNativeSize();

        // Uses the "circle2" quality sprite family, followed by the marble's quality value.
        ComponentAssertion.SetImg(imgQuality, "D_marbleQuality_circle2_" + SuperConfig.ConfigDataBase<CFG_Marble>.Get(id).marbleQuality);
    }

    public void ShowEmpty()
    {
        ComponentAssertion.SetGameObjectActive(tranMarble, false);
    }

    public void SetLevel(int value)
    {
        // For example, 5 shows "LV. 5".
        ComponentAssertion.SetText(txtLevel, "LV. "+ value.ToString());
    }

    public void SetKiller(bool isKiller)
    {
        ComponentAssertion.SetGameObjectActive(tranKiller, isKiller);
    }
}
