/*
 * Lets the player pick marbles for a relive attempt. The team row shows
 * PrepareGameModel.TeamDetail and the scrolling bag lists every selectable marble. Taps go to
 * PrepareGameCtrl: a bag tap calls SelectMarbleToPos and a team-slot tap calls DeselectPos. Team
 * slots are redrawn from the model's onSetTeamPos event, which also shows either the start button
 * or the notice, depending on ReadyToReliveLevel. The start button sends the relive request, and
 * the window hides itself only when the controller raises onGetReliveLevel. Events are subscribed
 * in OnOpen and removed in OnHide, where model usage by team slots and list rows is also released.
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
public class ReliveLevelWindow : UIWindowBase
{
    UIWarpContent warpMarble;
    UIItemMarbleTeam[] selfTeam;
    /// <summary>
    /// Each distinct recycled row object is kept here once, so OnHide can release the models of its
    /// cells.
    /// </summary>
    List<UIItemSelectMarbleArray> needClearModelItems = new List<UIItemSelectMarbleArray>();
    List<int> showNewMarbles = new List<int>();

    UIData_PrepareGame myUIData;

    public override void OnOpen()
    {
        // Paired with the decrement in OnHide; an open without a matching hide leaves the count
        // raised.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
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
        base.EnterAnim(animComplete,callBack,objs);
        yield break;
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.ExitAnim(animComplete, callBack,objs);
        yield break;
    }


    private void ClearAllModelUse()
    {
        for(int i = 0; i < selfTeam.Length; i++)
        {
            selfTeam[i].ClearModelUse();
        }
        for(int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
            {
                needClearModelItems[i].marbleItems[j].ClearModelUse();
            }
        }

        needClearModelItems.Clear();
    }
    private void InitUIField()
    {
        warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
        // Team slots are every UIItemMarbleTeam under tranSelfTeam, in hierarchy order; slot i
        // shows TeamDetail[i].
        selfTeam = GetRectTransform("tranSelfTeam").GetComponentsInChildren<UIItemMarbleTeam>();
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnStartGame"), StartGame);
    }
    private void InitData()
    {
        
        myUIData = uiData as UIData_PrepareGame;
        showNewMarbles.Clear();
    }
    private void RegisteredEvent()
    {
        SingletonInstance<PrepareGameModel>.GetInstance().onSetTeamPos += OnSetTeamPos;
        SingletonInstance<PrepareGameCtrl>.GetInstance().onMarbleSelected += OnMarbleSelected;
        // The window is closed by this event rather than by StartGame, so it stays open until the
        // controller reports the relive level.
        SingletonInstance<PrepareGameCtrl>.GetInstance().onGetReliveLevel += Close;
    }
    private void UnregisteredEvent()
    {
        SingletonInstance<PrepareGameModel>.GetInstance().onSetTeamPos -= OnSetTeamPos;
        SingletonInstance<PrepareGameCtrl>.GetInstance().onMarbleSelected -= OnMarbleSelected;
        SingletonInstance<PrepareGameCtrl>.GetInstance().onGetReliveLevel -= Close;
    }
    private void InitView()
    {
        InitTeam();
        InitMarbleBag();
        ComponentAssertion.SetText(GetText("txtNotice"), "请选择1-3个弹珠");
        InitLevelGoal();
    }

    #region UI操作
    private void InitTeam()
    {
        ShowTeamDetail(selfTeam, SingletonInstance<PrepareGameModel>.GetInstance().TeamDetail);

    }
    private void ShowTeamDetail(UIItemMarbleTeam[] team, int[] data)
    {
        for (int i = 0; i < team.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(team[i], i < data.Length);
            if (i < data.Length)
            {
                team[i].ShowMarble(data[i]);
                // Slot i is flagged as a killer when i is below the count of the self player's
                // KillerMarbles; for example, 2 killer marbles flag slots 0 and 1.
                team[i].SetKiller(i < SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.SelfPlayer.KillerMarbles.Count);

                var marbleData = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(data[i]);
                // A level is set only when BooksModel has detail for the id; otherwise the slot
                // keeps whatever level it showed before.
                if (marbleData != null)
                {
                    team[i].SetLevel(marbleData.level);
                }

                // Copied so that each slot's remove button keeps its own position instead of the
                // shared loop variable.
                int pos = i;
                ComponentAssertion.ResetBtnEventAndSound(team[i].btnThis, () => RemoveFromTeam(pos));
            }
        }
        var pP = team[0].transform.parent.transform as RectTransform;
        var parentPos = pP.localPosition;
        // Moves the row by 62.5 for each marble fewer than five and keeps its current y; for
        // example, 3 marbles give (5 - 3) * 62.5 = 125, and 5 marbles give 0.
        pP.anchoredPosition3D = new Vector3((5 - data.Length) * 62.5f, parentPos.y, 0);
    }

    private void RemoveFromTeam(int pos)
    {
        SingletonInstance<PrepareGameCtrl>.GetInstance().DeselectPos(pos);
    }

    /// <summary>
    /// Recreated on each InitMarbleBag and filled by InitMarbleItem with the cells for list indexes
    /// 0 to 2, which all sit in row 0. A cell is stored before its active state is set, so hidden
    /// cells are stored too, and entries stay null until row 0 is initialized.
    /// </summary>
    public UIItemSelectMarble_Rect[] threeItems = new UIItemSelectMarble_Rect[3];
    private int eachLineCount = 3;
    private Dictionary<int, UIItemSelectMarble_Rect> itemDic = new Dictionary<int, UIItemSelectMarble_Rect>();
    private List<int> totalMarbles = new List<int>();
    private void InitMarbleBag()
    {
        threeItems = new UIItemSelectMarble_Rect[3];
        totalMarbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Select();
        itemDic.Clear();

        #region 试着用 warpcontent 创造列表
        // Only layout values are set here; scrollRect and content are read but never assigned, so
        // they must already be set on the UIWarpContent component.
        warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpMarble.cellHeight = 373f;
        warpMarble.cellHeightSpace = 10;
        warpMarble.scrollRect.StopMovement();
        warpMarble.content.anchoredPosition3D = Vector3.zero;
        warpMarble.goItemPrefabName = "UIItemSelectMarbleArray";
        warpMarble.onInitializeItem = InitMarbleItem;
        warpMarble.viewCount = 4;


        // Ceiling of marbles / 3, as in the other lists: 4 marbles give 1 + 1 = 2 rows.
        int line = totalMarbles.Count / eachLineCount;
        if (totalMarbles.Count % eachLineCount > 0)
            line++;
        warpMarble.Init(line);
        #endregion


        // 根据长度勉强显示滚动条
        if (warpMarble.content.sizeDelta.y > (warpMarble.scrollRect.transform as RectTransform).sizeDelta.y)
        {
            ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), true);
            warpMarble.scrollRect.onValueChanged.AddListener(OnScrollValueChage);
        }
        else
        {
            ComponentAssertion.SetGameObjectActive(GetSlider("sliderMarble"), false);
        }

        // Shows the start button or the notice for the current team once the list is built.
        ShowStartButton();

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

            for (int i = 0; i < eachLineCount; i++)
            {
                int realIndex = dataIndex * eachLineCount + i;
                if (realIndex < threeItems.Length)
                {
                    threeItems[realIndex] = item.marbleItems[i];
                }

                ComponentAssertion.SetGameObjectActive(item.marbleItems[i], realIndex < totalMarbles.Count);
                if (realIndex < totalMarbles.Count)
                {
                    item.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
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
    private void ShowStartButton()
    {
        // The button and the notice are shown as opposites: ready shows the button, and not ready
        // shows the notice.
        ComponentAssertion.SetGameObjectActive(GetButton("btnStartGame"), SingletonInstance<PrepareGameModel>.GetInstance().ReadyToReliveLevel);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranNotice"), !SingletonInstance<PrepareGameModel>.GetInstance().ReadyToReliveLevel);
    }

    private void ClickMarble(int index)
    {
        // Ignores an index past the list; otherwise the id goes to SelectMarbleToPos, and the team
        // row changes only through onSetTeamPos.
        if (index >= totalMarbles.Count)
            return;

        // 添加/删除 标记
        SingletonInstance<PrepareGameCtrl>.GetInstance().SelectMarbleToPos(totalMarbles[index]);
    }

    private void OnSetTeamPos(int marbleId, int pos)
    {
        // pos indexes selfTeam directly. The id is shown as given, the level is set only when
        // BooksModel knows the id, and the start button is re-evaluated after every change.
        selfTeam[pos].ShowMarble(marbleId);
        var marbleData = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);
        if (marbleData != null)
        {
            selfTeam[pos].SetLevel(marbleData.level);
        }
        ShowStartButton();
    }

    private void OnMarbleSelected(int marbleId)
    {
    }

    private void OnScrollValueChage(Vector2 value)
    {
        // Inverted because the vertical scroll position is 1 at the top; setting without notify
        // avoids firing the slider's listeners.
        GetSlider("sliderMarble").SetValueWithoutNotify(1 - value.y);
    }
    private void InitLevelGoal()
    {
    }
    #endregion

    private void StartGame()
    {
        // Readiness is checked again here; sending the request does not close the window, which
        // waits for onGetReliveLevel.
        if (SingletonInstance<PrepareGameModel>.GetInstance().ReadyToReliveLevel)
        {
            SingletonInstance<PrepareGameCtrl>.GetInstance().SendReliveLevel();
        }
    }

    private void Close()
    {
        UIManager.HideUI(this);
    }
}
