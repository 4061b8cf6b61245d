/*
 * Shows the player's marble collection as a recycled vertical list of rows with three marbles
 * each. It adds a detail popup for unlocking or upgrading the chosen marble, a result popup, and
 * an ad-upgrade popup for upgrades blocked by too few marbles or coins. Opening raises the shared
 * RenderImageItem use count and subscribes to BooksCtrl's unlock and upgrade results. Hiding
 * reverses both and releases the models held by every filled row, the detail and the result view.
 * Detail buttons check BooksModel first and send a BooksCtrl request only when the check passes. A
 * returned result refreshes the detail, shows the result popup, and marks the list for a rebuild
 * when the detail closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SuperConfig;

/// <summary>
/// 背包界面
/// </summary>
public class BagWindow : UIWindowBase
{
    #region 系统函数
    /// <summary>
    /// Every row item that has been filled with data, kept without duplicates so OnHide can release
    /// each of its marble models.
    /// </summary>
    List<UIItemBagMarbleArray> needClearModelItems = new List<UIItemBagMarbleArray>();
    /// <summary>
    /// Marbles per row, used for the row count and for mapping a row slot to a marble index.
    /// </summary>
    int eachLineCount = 3;
    #region 【UI控件】
    UIWarpContent warpMarble;
    public UIItemMarbleDetail marbleDetail;
    UIItemMarbleResult marbleResult;
    #endregion

    #region 【数据】
    /// <summary>
    /// Marble ids in display order from BooksCtrl, reloaded on each InitMarbleBag; row slots index
    /// into this list.
    /// </summary>
    List<int> totalMarbles = new List<int>();
    #endregion
    #endregion

    #region 系统函数

    public override void OnOpen()
    {
        // Balanced by the -1 in OnHide, so every open needs a matching hide.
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
        // Dropping uiData means OnlyPreLoad reads only the data of the next open.
        uiData = null;
    }

    public override void OnRefresh()
    {

    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    #endregion

    #region PrivateMethod

    private void ClearAllModelUse()
    {
        for (int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int k = 0; k < needClearModelItems[i].marbleItems.Count; k++)
            {
                needClearModelItems[i].marbleItems[k].ClearModelUse("");
            }
        }
        // Emptied so the next open starts tracking rows afresh.
        needClearModelItems.Clear();

        marbleDetail.ClearModelUse();
        marbleResult.ClearModelUse();
    }

    private void InitUIField()//初始化UI控件引用
    {
        warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
        marbleDetail = GetRectTransform("MarbleDetailItem").GetComponent<UIItemMarbleDetail>();
        marbleResult = GetRectTransform("tranMarbleResult").GetComponent<UIItemMarbleResult>();
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnCloseMarbleDetail"), HideMarbleDetail);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnCloseMarbleResult"), HideMarbleResult);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnCloseAdUpgrade"), HideAdUpgrade);

        ComponentAssertion.SetBgImgSize(GetRectTransform("tranBg"));
    }

    bool OnlyPreLoad
    {
        get
        {
            // True only when window data exists and its onlyPreLoad flag is set; the module-entry
            // report and red-point notices are then skipped.
            if (uiData != null && uiData.onlyPreLoad)
            {
                return true;
            }
            return false;
        }
    }

    private void InitData()//初始化参数
    {
    }

    private void RegisteredEvent()//注册事件监听
    {
        BooksCtrl.GetInstance().onGet_UnlockMarble += OnUnlockMarble;
        BooksCtrl.GetInstance().onGet_UpgradeMarble += OnUpgradeMarble;
    }

    private void UnregisteredEvent()//注销事件监听
    {
        BooksCtrl.GetInstance().onGet_UnlockMarble -= OnUnlockMarble;
        BooksCtrl.GetInstance().onGet_UpgradeMarble -= OnUpgradeMarble;
    }

    private void InitView()//初始化
    {
        InitMarbleBag();
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleDetail"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleResult"), false);

        if(!OnlyPreLoad)
        {
            SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_Bag);
        }
    }

    void InitMarbleBag(bool backPos = false)
    {
        // The scroll position is saved before the reset below, so backPos can return to it.
        Vector3 pos = warpMarble.content.anchoredPosition3D;

        totalMarbles = BooksCtrl.GetInstance().GetSortMarbles_Bag();
        warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpMarble.cellHeight = 326;
        warpMarble.cellHeightSpace = 0;
        // Inertia is stopped and the content is moved to the top before the list is rebuilt.
        warpMarble.scrollRect.StopMovement();
        warpMarble.content.anchoredPosition3D = Vector3.zero;
        warpMarble.goItemPrefabName = "UIItemBagMarbleArray";
        warpMarble.onInitializeItem = InitMarbleItem;
        warpMarble.viewCount = 5;
        // The row count is the ceiling of marbles / 3: 7 marbles give 7 / 3 = 2 with remainder 1,
        // so 3 rows.
        int maxContentCount = totalMarbles.Count / eachLineCount;
        if (totalMarbles.Count % eachLineCount > 0)
        {
            maxContentCount++;
        }
        warpMarble.Init(maxContentCount);

        if (backPos)
        {
            // A 0.01-second tween moves the rebuilt content back to the saved position.
            warpMarble.content.DOAnchorPos3D(pos, 0.01f, false);
        }
    }
    /// <summary>
    /// Fills one recycled row. Slot i of row dataIndex shows marble dataIndex * 3 + i, or is hidden
    /// past the end of the list. With 7 marbles, row 2 shows index 6 and hides the slots for 7 and
    /// 8.
    /// </summary>
    private void InitMarbleItem(GameObject go, int dataIndex)
    {
        UIItemBagMarbleArray itemScript = go.GetComponent<UIItemBagMarbleArray>();
        if (itemScript != null)
        {
            if (!needClearModelItems.Contains(itemScript))
            {
                needClearModelItems.Add(itemScript);
            }

            for (int i = 0; i < eachLineCount; i++)
            {
                int realIndex = dataIndex * eachLineCount + i;
                ComponentAssertion.SetGameObjectActive(itemScript.marbleItems[i], realIndex < totalMarbles.Count);
                if (realIndex < totalMarbles.Count)
                {
                    // The slot showing the list's second marble goes into the public
                    // secondMarbleItems.
                    if (realIndex == 1)
                    {
                        secondMarbleItems = itemScript.marbleItems[i];
                    }
                    itemScript.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
                    UIItemRedPoint rp = itemScript.marbleItems[i].redPointItem;
                    if (!OnlyPreLoad)
                    {
                        rp.SetNotice(SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Contains(totalMarbles[realIndex]), 1, false);
                    }

                    // realIndex is declared inside the loop, so each click delegate keeps its own
                    // index. A click clears the red point and opens that marble's detail.
                    ComponentAssertion.ResetBtnEventAndSound(itemScript.marbleItems[i].btnThis,
                        delegate ()
                        {
                            rp.SetNotice(false, 1, false);
                            ClickMarble(realIndex);
                        });
                }
            }
        }
    }
    private void ClickMarble(int index)
    {
        // An index past the list's end does nothing.
        if (index >= totalMarbles.Count)
        {
            return;
        }
        ShowMarbleDetail(totalMarbles[index]);
    }

    //@note 弹珠详情
    int currMarbleId;
    /// <summary>
    /// Set by an unlock or upgrade result; it tells HideMarbleDetail to rebuild the list.
    /// </summary>
    bool isMarbleChange = false;
    void ShowMarbleDetail(int marbleId)
    {
        // Ids missing from CFG_Marble are ignored, and the popup stays as it was.
        if (!ConfigDataBase<CFG_Marble>.Contains(marbleId))
        {
            return;
        }
        // Kept in a field because the detail button delegates read currMarbleId when clicked, not
        // when bound.
        currMarbleId = marbleId;

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleDetail"), true);
        InitMarbleDetail();
        // && binds tighter than ||, so the pop animation plays unless a guide is running with id
        // 202 or 302. In those two guides the panel is shown without it.
        if (!GuideCtrl.GetInstance().InGuiding || GuideCtrl.GetInstance().CurrGuideId != 202 && GuideCtrl.GetInstance().CurrGuideId != 302)
        {
            UITools.PopUIVIew_Open(GetRectTransform("tranMarbleDetail"), null, true);
        }
    }
    /// <summary>
    /// Hides the ad-upgrade popup, shows currMarbleId and rebinds both buttons; it runs on each
    /// detail open and after each result.
    /// </summary>
    void InitMarbleDetail()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranAdUpgrade"), false);
        marbleDetail.SetMarbleInfo(currMarbleId);
        ComponentAssertion.ResetBtnEventAndSound(marbleDetail.btnUnlock, delegate ()
        {
            int ret = BooksModel.GetInstance().CanUnlockMarble(currMarbleId);
            // Codes -1, -2 and -999 show a notice and stop; any other value sends the unlock
            // request.
            switch (ret)
            {
                case -1:
                    NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice(ConfigDataBase<CFG_PromptInfo>.Get(1301).description));
                    return;
                case -2:
                    NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice(ConfigDataBase<CFG_PromptInfo>.Get(1302).description));
                    return;
                case -999:
                    NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice(LockModuleModel.GetInstance().GetLockNotice(LockModule.Module_MarbleUnlock)));
                    return;
            }
            BooksCtrl.GetInstance().Send_UnlockMarble(currMarbleId);
        });
        ComponentAssertion.ResetBtnEventAndSound(marbleDetail.btnUpgrade, delegate ()
        {
            int ret = BooksModel.GetInstance().CanUpgradeMarble(currMarbleId);
            // -1 and -999 show a notice, and -2 (too few marbles) and -3 (too few coins) open the
            // ad-upgrade popup. Any other value sends the upgrade request.
            switch (ret)
            {
                case -1:
                    NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice(ConfigDataBase<CFG_PromptInfo>.Get(1305).description));
                    return;
                case -2:
                    ShowAdUpgrade(currMarbleId, "弹珠不足，无法升级");
                    return;
                case -3:
                    ShowAdUpgrade(currMarbleId, "硬币不足，无法升级");
                    return;
                case -999:
                    NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice(LockModuleModel.GetInstance().GetLockNotice(LockModule.Module_MarbleUpgrade)));
                    return;
            }
            BooksCtrl.GetInstance().Send_UpgradeMarble(currMarbleId);
        });
    }

    void ShowAdUpgrade(int marbleId, string notice)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranAdUpgrade"), true);
        UITools.PopUIVIew_Open(GetGameObject("tranAdUpgrade").transform, null, true);
        ComponentAssertion.SetText(GetText("txtAdUpgradeInfo"), notice);
        // The label shows the level count from AppCenter's config adUpgradeLevel.
        ComponentAssertion.SetText(GetText("txtAdUpgrade"), string.Format("连升{0}级", AppCenter.GetInstance().config.adUpgradeLevel));
        // The delegate captures the marbleId argument, so it upgrades the marble this popup was
        // opened for.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnAdUpgrade"), delegate
        {
            AdUpgradeMarble(marbleId);
        });
    }

    void HideAdUpgrade()
    {
        UITools.PopUIVIew_Close(GetGameObject("tranAdUpgrade").transform, delegate
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranAdUpgrade"), false);
        }, true);
    }

    void AdUpgradeMarble(int marbleId)
    {
        BooksCtrl.GetInstance().Send_AdUpgradeMarble(marbleId);
    }

    void HideMarbleDetail()
    {
        // The rebuild passes backPos so the list keeps its scroll position.
        if (isMarbleChange)
        {
            InitMarbleBag(true);
        }
        UITools.PopUIVIew_Close(GetGameObject("tranMarbleDetail").transform, delegate
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleDetail"), false);
        }, true);
    }

    /// <summary>
    /// The detail refreshes for currMarbleId, while the result popup shows the id from the event.
    /// </summary>
    private void OnUnlockMarble(int marbleId)
    {
        isMarbleChange = true;
        InitMarbleDetail();
        ShowMarbleResult(marbleId, true);
    }
    private void OnUpgradeMarble(int marbleId)
    {
        isMarbleChange = true;
        InitMarbleDetail();
        ShowMarbleResult(marbleId, false);
    }

    void ShowMarbleResult(int marbleId, bool isUnlcok)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleResult"), true);
        UITools.PopUIVIew_Open(GetGameObject("tranMarbleResult").transform, null, true);
        SoundManager.GetInstance().PlaySound((int)SoundType.UnlockOrUpgrade, 1);
        marbleResult.SetMarbleInfo(marbleId, isUnlcok);
    }
    void HideMarbleResult()
    {
        // The close button stays disabled while the close animation runs and is re-enabled in its
        // completion callback, so repeat clicks cannot start a second close.
        GetButton("btnCloseMarbleResult").enabled = false;
        UITools.PopUIVIew_Close(GetGameObject("tranMarbleResult").transform, delegate
        {
            GetButton("btnCloseMarbleResult").enabled = true;
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranMarbleResult"), false);
        }, true);
    }


    /// <summary>
    /// Public; InitMarbleItem assigns it when it fills the slot for index 1.
    /// </summary>
    public UIItemBagMarble_Rect secondMarbleItems;
    #endregion

    #region PublicMethod

    #endregion
}
