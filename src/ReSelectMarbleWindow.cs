/*
 * Shows two marble rows, the original team and the new selection, above a scrolling bag of every
 * selectable marble. Tapping a bag marble adds it, and tapping a new-row marble removes it, both
 * through ReSelectMarbleCtrl. The new row is redrawn only from the controller's onSetPos event,
 * which OnOpen subscribes and OnHide unsubscribes. OnInit finds the widgets once; each OnOpen then
 * reads uiData, draws both rows and builds the bag list. OnHide releases model usage for both rows
 * and for every list row, and lowers the render counter that OnOpen raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择弹珠界面的UI部分
/// </summary>
public class ReSelectMarbleWindow : UIWindowBase
{
    UIWarpContent warpMarble;
    UIItemMarbleTeam_ReSelect[] originMarble;
    UIItemMarbleTeam_ReSelect[] newMarble;
    /// <summary>
    /// Holds each distinct row object handed to InitMarbleItem, because the warp list recycles
    /// rows; ClearAllModelUse walks these rows and then empties the list.
    /// </summary>
    List<UIItemSelectMarbleArray> needClearModelItems = new List<UIItemSelectMarbleArray>();


    /// <summary>
    /// Null when uiData is missing or is not a UIData_ReSelectMarble; Sure checks for that before
    /// calling onClose.
    /// </summary>
    UIData_ReSelectMarble myUIData;
    public override void OnOpen()
    {
        // Raised by one here and lowered by one in OnHide, so every open must be matched by a hide
        // to keep the count balanced.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(this.transform);
    }



    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }


    /// <summary>
    /// Origin slots, new slots and list rows release models here.
    /// </summary>
    private void ClearAllModelUse()
    {
        for (int i = 0; i < originMarble.Length; i++)
        {
            originMarble[i].ClearModelUse();
        }
        for (int i = 0; i < newMarble.Length; i++)
        {
            newMarble[i].ClearModelUse();
        }
        for (int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
            {
                needClearModelItems[i].marbleItems[j].ClearModelUse();
            }
        }

        // Emptied so the next open tracks its rows from scratch instead of walking this open's
        // rows again on the next hide.
        needClearModelItems.Clear();
    }
    private void InitUIField()
    {
        warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
        // The slots are every UIItemMarbleTeam_ReSelect under tranOrigin and tranNew, in hierarchy
        // order; ShowTeamDetail puts data[i] into slot i.
        originMarble = GetRectTransform("tranOrigin").GetComponentsInChildren<UIItemMarbleTeam_ReSelect>();
        newMarble = GetRectTransform("tranNew").GetComponentsInChildren<UIItemMarbleTeam_ReSelect>();
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSure"), Sure);
    }
    private void InitData()
    {
        if (uiData != null)
        {
            myUIData = uiData as UIData_ReSelectMarble;
        }
    }
    private void InitView()
    {
        InitMarble();
        InitMarbleBag();
    }
    private void RegisteredEvent()
    {
        SingletonInstance<ReSelectMarbleCtrl>.GetInstance().onSetPos += OnSetPos;
    }
    private void UnregisteredEvent()
    {
        SingletonInstance<ReSelectMarbleCtrl>.GetInstance().onSetPos -= OnSetPos;
    }

    #region UI操作
    private void InitMarble()
    {
        ShowTeamDetail(originMarble, SingletonInstance<ReSelectMarbleModel>.GetInstance().OriginMarble, true);
        ShowTeamDetail(newMarble, SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble, false);
    }
    /// <summary>
    /// Slots past the end of data are hidden. In the origin row a fixed position gets the fixed
    /// mark through ShowContSelect. In the new row a fixed position is hidden even though it has
    /// data, and only unfixed slots get a remove button. team must have at least one slot, because
    /// the parent is reached through team[0].
    /// </summary>
    private void ShowTeamDetail(UIItemMarbleTeam_ReSelect[] team, int[] data, bool isOrigin)
    {
        for (int i = 0; i < team.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(team[i], i < data.Length);
            if (i < data.Length)
            {
                team[i].ShowMarble(data[i]);

                bool isFix = SingletonInstance<ReSelectMarbleModel>.GetInstance().IsFixedPos(i);
                if (!isOrigin)
                {
                    ComponentAssertion.SetGameObjectActive(team[i], !isFix);
                    if (!isFix)
                    {
                        // Copied so that each button's lambda keeps its own position instead of
                        // the shared loop variable.
                        int pos = i;
                        ComponentAssertion.ResetBtnEventAndSound(team[i].btnThis, () => RemoveFromNew(pos));
                    }
                }
                else
                {
                    team[i].ShowContSelect(isFix);
                }
            }
        }
        var pP = team[0].transform.parent.transform as RectTransform;
        var parentPos = pP.localPosition;
        // Moves the row left by 75 for each marble beyond the first and keeps its y; for example,
        // 3 marbles give x = (1 - 3) * 75 = -150, and 1 marble gives 0.
        pP.anchoredPosition3D = new Vector3((1 - data.Length) * 75, parentPos.y, 0);
    }

    private void RemoveFromNew(int pos)
    {
        SingletonInstance<ReSelectMarbleCtrl>.GetInstance().RemoveNewMarble(pos);
    }

    /// <summary>
    /// Raised by ReSelectMarbleCtrl. A marbleId of -1 empties slot pos; any other id shows that
    /// marble with the fixed mark cleared. pos indexes newMarble directly, so it must be below the
    /// slot count.
    /// </summary>
    private void OnSetPos(int marbleId, int pos)
    {
        if (marbleId == -1)
        {
            newMarble[pos].ShowEmpty();
        }
        else
        {
            newMarble[pos].ShowMarble(marbleId);
            newMarble[pos].ShowContSelect(false);
        }
    }

    /// <summary>
    /// Marbles per list row; it must not exceed the marbleItems count of the row prefab, since
    /// InitMarbleItem indexes slots 0 to eachLineCount - 1.
    /// </summary>
    private int eachLineCount = 3;
    private Dictionary<int, UIItemSelectMarble_Rect> itemDic = new Dictionary<int, UIItemSelectMarble_Rect>();
    private List<int> totalMarbles = new List<int>();
    private void InitMarbleBag()
    {
        totalMarbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Select();
        itemDic.Clear();

        #region 试着用 warpcontent 创造列表
        warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpMarble.scrollRect = GetScrollRect("scrollMarble");
        warpMarble.content = warpMarble.scrollRect.content;

        warpMarble.cellHeight = 373f;
        warpMarble.cellHeightSpace = 10;
        // Stops leftover scroll motion and puts the content back at its start position before the
        // list is rebuilt for this open.
        warpMarble.scrollRect.StopMovement();
        warpMarble.content.anchoredPosition3D = Vector3.zero;
        warpMarble.goItemPrefabName = "UIItemSelectMarbleArray";
        warpMarble.onInitializeItem = InitMarbleItem;
        warpMarble.viewCount = 4;


        // The row count is the ceiling of marbles / 3: 7 marbles give 7 / 3 = 2 plus 1 for the
        // remainder of 1, so 3 rows; an empty bag gives 0 rows.
        int line = totalMarbles.Count / eachLineCount;
        if (totalMarbles.Count % eachLineCount > 0)
            line++;
        warpMarble.Init(line);
        #endregion


        // 根据长度勉强显示滚动条
        if (warpMarble.content.sizeDelta.y > (warpMarble.scrollRect.transform as RectTransform).sizeDelta.y)
        {
            // The slider is shown, and made to follow scrolling, only when the content is taller
            // than the scroll view.
            ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), true);
            warpMarble.scrollRect.onValueChanged.AddListener(OnScrollValueChage);
        }
        else
        {
            ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), false);
        }

    }

    private PlayerData_Books_MarbleDetail GetMarbleByIndex(int index)
    {
        if (totalMarbles.Count > index)
        {
            return SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(totalMarbles[index]);
        }
        return null;
    }

    private int GetMarbleIndexById(int id)
    {
        for (int i = 0; i < totalMarbles.Count; i++)
        {
            if (totalMarbles[i] == id)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// 初始化垂直滚动列表的每一项
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    private void InitMarbleItem(GameObject go, int dataIndex)
    {
        UIItemSelectMarbleArray item = go.GetComponent<UIItemSelectMarbleArray>();
        if (item != null)
        {
            // 每个item的模型创建都交给ui处理
            if (!needClearModelItems.Contains(item))
            {
                needClearModelItems.Add(item);
            }

            // Row dataIndex shows marbles dataIndex * 3 to dataIndex * 3 + 2; for example, row 2,
            // slot 1 shows totalMarbles[7]. Slots past the end of the list are hidden, so the last
            // row can be partly filled.
            for (int i = 0; i < eachLineCount; i++)
            {
                int realIndex = dataIndex * eachLineCount + i;
                ComponentAssertion.SetGameObjectActive(item.marbleItems[i], realIndex < totalMarbles.Count);
                if (realIndex < totalMarbles.Count)
                {
                    item.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
                    // Copied per slot for the same reason as pos in ShowTeamDetail, so each button
                    // adds its own marble.
                    int index = realIndex;
                    ComponentAssertion.ResetBtnEventAndSound(item.marbleItems[i].btnThis, () => ClickMarble(index));
                    if (itemDic.ContainsKey(realIndex))
                    {
                        itemDic[realIndex] = item.marbleItems[i];
                    }
                    else
                    {
                        itemDic.Add(realIndex, item.marbleItems[i]);
                    }
                }
            }
        }
    }

    private void ClickMarble(int index)
    {
        // Ignores an index past the current list. Otherwise the id goes to AddNewMarble, and the
        // new row changes only when the controller raises onSetPos.
        if (index >= totalMarbles.Count)
            return;

        SingletonInstance<ReSelectMarbleCtrl>.GetInstance().AddNewMarble(totalMarbles[index]);
    }

    private void OnScrollValueChage(Vector2 value)
    {
        // The scroll view's vertical position runs from 1 at the top to 0 at the bottom, so it is
        // inverted to make the slider read 0 at the top. SetValueWithoutNotify keeps the slider's
        // own listeners from firing.
        GetSlider("sliderMarble").SetValueWithoutNotify(1 - value.y);
    }
    #endregion

    private void Sure()
    {
        // Runs after the close animation; onClose is invoked before HideUI here.
        UITools.PopUIVIew_Close(this.transform, () =>
        {
            if (myUIData != null)
            {
                myUIData.onClose?.Invoke();
            }
            UIManager.HideUI(this);
        });
    }
}
