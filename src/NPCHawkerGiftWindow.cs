/*
 * Shows the hawker's gift box. It has a scrolling grid of the configured marble prize pool, a row
 * of gift slots filled up to the current gift count, a countdown, and a button that asks the
 * controller to open the gift. OnOpen attaches handlers to the NPCHawkerCtrl events and then
 * builds the view. After that, gift additions and open answers rerun InitGiftItem, and refresh
 * ticks update the timer text. OnHide removes those handlers and releases model use on every grid
 * row it recorded. The render-use count raised in OnOpen is lowered in OnHide, so the two calls
 * must stay paired.
 */
using SuperConfig;
using System.Collections;
using System.Collections.Generic;

public class NPCHawkerGiftWindow : UIWindowBase
{
    private UIWarpContent warpUseMarble;
    private UnityEngine.UI.Image[] giftItems;
    /// <summary>
    /// Every row view the grid has initialised, kept so OnHide can release model use on each of its
    /// reward items. Rows are recycled, so the same view is recorded only once.
    /// </summary>
    private List<UIItemRewardArray> needClearModelItems = new List<UIItemRewardArray>();

    private List<int> totalMarbles;
    /// <summary>
    /// Number of prize cells per grid row. Both the row count and each cell's pool index depend on
    /// it.
    /// </summary>
    private int eachLineCount = 3;
    public override void OnOpen()
    {
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(transform, null);
    }

    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
        // Removing the handlers here matters because the controller is a shared instance, and it
        // would otherwise keep calling into this hidden window.
        UnregisteredEvent();
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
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

    #region data
    #endregion

    #region UI
    private void ClearAllModelUse()
    {
        for (int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int j = 0; j < needClearModelItems[i].rewardItems.Count; j++)
            {
                needClearModelItems[i].rewardItems[j].ClearModelUse();
            }
        }
        needClearModelItems.Clear();
    }

    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnOpenGift"), OpenGift);

        warpUseMarble = GetGameObject("warpMarbleLib").GetComponent<UIWarpContent>();
        giftItems = GetGameObject("tranGiftItems").GetComponentsInChildren<UnityEngine.UI.Image>();
    }

    #endregion

    #region server event
    private void InitData()
    { 
    }
    private void RegisteredEvent()
    {
        NPCHawkerCtrl.GetInstance().onAddGift += OnAddGift;
        NPCHawkerCtrl.GetInstance().onOpenGift += OnOpenGift;
        NPCHawkerCtrl.GetInstance().onGiftRefresh += OnCountDown;
    }
    private void UnregisteredEvent()
    {
        NPCHawkerCtrl.GetInstance().onAddGift -= OnAddGift;
        NPCHawkerCtrl.GetInstance().onOpenGift -= OnOpenGift;
        NPCHawkerCtrl.GetInstance().onGiftRefresh -= OnCountDown;
    }

    #endregion

    private void InitView()
    {
        InitMarbleList();
        InitGiftItem();
        FakeServer.S_PlayerMonitorCtrl.GetInstance().EnterModule(GameModule.View_Gift);
    }

    void InitMarbleList()
    {
        totalMarbles = NPCHawkerModel.GetInstance().CFGHawkerGift.marblePrizePool;
        warpUseMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpUseMarble.cellHeight = 235;
        warpUseMarble.cellHeightSpace = 5;
        warpUseMarble.scrollRect.StopMovement();
        warpUseMarble.content.anchoredPosition3D = UnityEngine.Vector3.zero;
        warpUseMarble.goItemPrefabName = "UIItemRewardArray";
        warpUseMarble.onInitializeItem = InitMarbleItem;
        warpUseMarble.viewCount = 4;
        // The row count is the pool size divided by eachLineCount, rounded up. For example, 7
        // marbles give 7/3 = 2, plus 1 for the remainder, so 3 rows.
        int count = totalMarbles.Count / eachLineCount;
        if ((totalMarbles.Count % eachLineCount) > 0)
        {
            count++;
        }
        warpUseMarble.Init(count);
    }

    /// <summary>
    /// Fills one grid row. Cell i of row dataIndex shows pool entry dataIndex*eachLineCount+i, and
    /// cells past the end of the pool are hidden. With 7 marbles, row 2 covers entries 6, 7 and 8,
    /// so only its first cell is visible. The row prefab needs at least eachLineCount reward items.
    /// </summary>
    void InitMarbleItem(UnityEngine.GameObject go, int dataIndex)
    {
        var viewItem = go.GetComponent<UIItemRewardArray>();
        if (viewItem != null)
        {
            if (!needClearModelItems.Contains(viewItem))
            {
                needClearModelItems.Add(viewItem);
            }
            for (int i = 0; i < eachLineCount; i++)
            {
                int index = dataIndex * eachLineCount + i;
                ComponentAssertion.SetGameObjectActive(viewItem.rewardItems[i], index < totalMarbles.Count);
                if (index < totalMarbles.Count)
                {
                    viewItem.rewardItems[i].ShowRewardItem(PlayerData_SingleReward.CreateByRewardId(totalMarbles[index]));
                }
            }
        }
    }

    void InitGiftItem()
    {
        var cfg = NPCHawkerModel.GetInstance().CFGHawkerGift;
        // A slot ends up active only when its index is below both MaxNum and the current gift
        // count, because the second call overrides the first. With MaxNum 5 and 2 gifts, slots 0
        // and 1 show and slots 2 to 4 hide. Slots beyond MaxNum always stay hidden.
        for (int i = 0; i < giftItems.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(giftItems[i], i < cfg.MaxNum);
            if (i < cfg.MaxNum)
            {
                ComponentAssertion.SetGameObjectActive(giftItems[i], i < NPCHawkerModel.GetInstance().npcHawker.gift.giftCount);
            }
        }

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranOpenGift"), NPCHawkerModel.GetInstance().CanOpenGift);
        // The waiting panel stays up while fewer than MaxNum gifts have been collected.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranWaitGift"), NPCHawkerModel.GetInstance().npcHawker.gift.giftCount < cfg.MaxNum);
        // The timer is set at once from the controller's remaining time, rather than waiting for
        // the next onGiftRefresh tick.
        OnCountDown(NPCHawkerCtrl.GetInstance().GiftLeftTime);
    }

    void OnCountDown(int sec)
    {
        ComponentAssertion.SetText(GetText("txtLeftTime"), UITools.SecondToStr(sec));
    }

    void OpenGift()
    {
        NPCHawkerCtrl.GetInstance().Send_OpenGift();
    }
    /// <summary>
    /// Answer to Send_OpenGift. The slots are redrawn from the model first, then each reward id in
    /// the message becomes a reward entry shown together in one RewardWindow.
    /// </summary>
    void OnOpenGift(S2CAnsOpenHawkerGift msg)
    {
        InitGiftItem();
        List<PlayerData_SingleReward> datas = new List<PlayerData_SingleReward>();
        for(int i = 0; i < msg.rewards.Count; i++)
        {
            datas.Add(PlayerData_SingleReward.CreateByRewardId(msg.rewards[i]));
        }
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(datas));
    }
    void OnAddGift()
    {
        InitGiftItem();
    }
    void Close()
    {
        // The window is hidden only in the close animation's callback, after the pop-out has
        // finished.
        UITools.PopUIVIew_Close(transform, ()=> 
        {
            UIManager.HideUI(this);
        });
    }
}
