/*
 * Drives one circular marble slot in a selection screen. SetIcon draws the marble's model into a
 * shared render texture and sets a background by quality. The state methods overlay a badge and
 * dim or hide the player and killer markers. Each slot remembers the model it drew, so
 * ClearModelUse can release that model's use count in RenderImageItem when the slot is reused or
 * torn down. SetMarbleState_Relive is the revive-screen variant: it swaps the badge sprite and
 * always shows the info markers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemSelectMarble_Circle : MonoBehaviour
{
    public RawImage imgIcon;
    public Image imgLight;

    public Button btnSelect;
    public Image imgBg;
    public Transform tranState;
    public Transform tranSelect;
    public Text txtState;

    // 玩家标记
    public Image imgPlayerMark;
    // 击杀者标记
    public Image imgKiller;

    /// <summary>
    /// Name of the model this slot holds a use count on; empty means it holds none, so nothing is
    /// released.
    /// </summary>
    private string modelName = "";

    public Transform tranInfo;

    /// <summary>
    /// 消耗原来的预制
    /// </summary>
    public void ClearModelUse(string newModelName = "")
    {
        // Releases the previously held model before recording the new one; with no argument it
        // only releases and resets to empty.
        if (modelName != "")
        {
            RenderImageItem.GetInstance().ReduceModelUseCount(modelName);
        }
        modelName = newModelName;
    }

    /// <summary>
    /// 设置图标
    /// </summary>
    /// <param name="marbleId"></param>
    public void SetIcon(int marbleId)
    {
        // Unknown ids return early and leave the slot and its held model unchanged.
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(marbleId))
        {
            return;
        }
        // AddModel returns the region of the shared render texture where this marble is drawn;
        // imgLight is handed to it along with the id.
        var uv = RenderImageItem.GetInstance().AddModel(marbleId, imgLight);
        // Only the first model_lib entry is recorded as held. The old model is released after
        // AddModel, so showing the same marble again raises its count before lowering it.
        ClearModelUse(SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).model_lib[0]);
        // Shows only that texture region and sizes the image to it.
        imgIcon.uvRect = new Rect(uv.offset, uv.size);
        imgIcon.SetNativeSize();
        // The sprite name ends in the quality number, e.g. quality 3 gives
        // D_marbleQuality_circle_3.
        ComponentAssertion.SetImg(imgBg, "D_marbleQuality_circle_" + SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).marbleQuality);
    }

    /// <summary>
    /// 设置弹珠状态
    /// </summary>
    /// <param name="state"></param>
    public void SetMarbleState(MarbleState state, bool isDone = false)
    {
        // Normal and Active share one branch. With isDone the badge shows "禁手" and both markers
        // stop animating at 0.6 alpha. Otherwise the badge is hidden and the markers animate at
        // full white.
        switch (state)
        {
            case MarbleState.Normal:
            case MarbleState.Active:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, isDone);
                    // Text is set only when the badge is shown; a hidden badge keeps its old text.
                    if(isDone) ComponentAssertion.SetText(txtState, "禁手");
                    imgKiller.GetComponent<Animator>().enabled = !isDone;
                    imgPlayerMark.GetComponent<Animator>().enabled = !isDone;
                    imgKiller.color = isDone ? new Color(1f, 1f, 1f, 0.6f) : Color.white;
                    imgPlayerMark.color = isDone ? new Color(1f, 1f, 1f, 0.6f) : Color.white;
                    ComponentAssertion.SetGameObjectActive(tranInfo, true);
                }
                break;
            // Out and Die show a badge and hide the info markers, but leave marker animation and
            // colour as they were.
            case MarbleState.Out:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, true);
                    ComponentAssertion.SetText(txtState, "淘汰");
                    ComponentAssertion.SetGameObjectActive(tranInfo, false);
                }
                break;
            case MarbleState.Die:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, true);
                    ComponentAssertion.SetText(txtState, "击杀");
                    ComponentAssertion.SetGameObjectActive(tranInfo, false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置弹珠状态(复活)
    /// </summary>
    /// <param name="state"></param>
    public void SetMarbleState_Relive(MarbleState state)
    {
        // Info stays visible for every state here, unlike in SetMarbleState.
        ComponentAssertion.SetGameObjectActive(tranInfo, true);
        switch (state)
        {
            case MarbleState.Normal:
            case MarbleState.Active:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, false);
                }
                break;
            case MarbleState.Out:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, true);
                    ComponentAssertion.SetText(txtState, "淘汰");
                    // The badge sprite is on tranState's own Image: sprite 2 is used for Out and
                    // sprite 1 for Die.
                    ComponentAssertion.SetImg(tranState.GetComponent<Image>(), "D_battleRelive_marbleState2");
                }
                break;
            case MarbleState.Die:
                {
                    ComponentAssertion.SetGameObjectActive(tranState, true);
                    ComponentAssertion.SetText(txtState, "击杀");
                    ComponentAssertion.SetImg(tranState.GetComponent<Image>(), "D_battleRelive_marbleState1");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置是否选中
    /// </summary>
    /// <param name="isSelected"></param>
    public void SetSelected(bool isSelected)
    {
        ComponentAssertion.SetGameObjectActive(tranSelect, isSelected);
    }

    /// <summary>
    /// 设置是否是击杀者
    /// </summary>
    /// <param name="value"></param>
    /// <param name="isDone"></param>
    public void SetIsKiller(bool value, bool isDone)
    {
        // The killer and player markers are toggled oppositely, so exactly one of them shows.
        ComponentAssertion.SetGameObjectActive(imgKiller, value);
        ComponentAssertion.SetGameObjectActive(imgPlayerMark, !value);
        // Same dimming rule as SetMarbleState: finished means no animation and 0.6 alpha.
        imgKiller.GetComponent<Animator>().enabled = !isDone;
        imgPlayerMark.GetComponent<Animator>().enabled = !isDone;
        imgKiller.color = isDone ? new Color(1f, 1f, 1f, 0.6f) : Color.white;
        imgPlayerMark.color = isDone ? new Color(1f, 1f, 1f, 0.6f) : Color.white;
    }
}
