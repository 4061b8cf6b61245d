/*
 * Shows a mini-game leaderboard in a recycled scroll list, with a separate row for the player's
 * own rank, and can animate a change in that rank. OnInit caches the components once. OnOpen reads
 * the passed UIData_LittleGameRank, and InitView fetches the rank detail from RankModel. It then
 * picks no animation, a number-only count, or a moving overlay row, builds the list and self row,
 * and starts the chosen coroutine. The move animation scrolls the list to the old rank and places
 * effectRankItem over it. It then tweens the row and the list toward the new rank while counting
 * the number down, and finally reveals the real list cell that InitRankItem kept hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LittleGameRankWindow : UIWindowBase {
    /// <summary>
    /// Recycled list whose cells are filled through onInitializeItem, so a cell exists only for
    /// rows currently in view.
    /// </summary>
    private UIWarpContent warpRank;
    private UIItemLittleGameRank selfRankItem;
    /// <summary>
    /// Overlay row that is visible only during RankEffect_Move; it stands in for the player's cell
    /// while it flies to the new position.
    /// </summary>
    private UIItemLittleGameRank effectRankItem;

    private UIData_LittleGameRank myUIData;

    //动画
    private bool playEffect;
    /// <summary>
    /// True only when the player's rank falls inside the list (myRank &lt;= otherPlayer.Count), so
    /// a list cell exists for the overlay to land on.
    /// </summary>
    private bool moveEffect;
    private int oldRank;
    private int newRank;
    private PlayerData_Rank_Detail rankDetail;
    /// <summary>
    /// Set by InitRankItem when the player's cell is built; stays null if that cell never came into
    /// view, which RankEffect_Move checks before revealing it.
    /// </summary>
    private UIItemLittleGameRank newRankItem;

    /// <summary>
    /// InitData must run before InitView, because InitView closes the window when myUIData is null.
    /// </summary>
    public override void OnOpen() {
        RegisteredEvent();
        InitData();
        InitView();

        UITools.PopUIVIew_Open(transform, null);
    }

    public override void OnInit() {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide() {
        base.OnHide();

        // Clearing uiData means a later open without new data finds myUIData null and closes at
        // once.
        uiData = null;
        UnregisteredEvent();
    }

    public override void OnRefresh() {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    private void InitUIField() {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
        warpRank = GetGameObject("warpRank").GetComponent<UIWarpContent>();
        selfRankItem = GetGameObject("selfRankItem").GetComponent<UIItemLittleGameRank>();
        effectRankItem = GetGameObject("effectRankItem").GetComponent<UIItemLittleGameRank>();
    }

    private void InitData() {
        if (uiData == null) {
            this.myUIData = null;
            return;
        }

        // The as-cast leaves myUIData null when uiData is another type, which InitView treats as
        // having no data.
        myUIData = (uiData as UIData_LittleGameRank);
    }

    private void RegisteredEvent() {
    }

    private void UnregisteredEvent() {
    }

    private void InitView() {
        if (myUIData == null)
        {
            Close();
            return;
        }

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), false);

        rankDetail = SingletonInstance<RankModel>.GetInstance().GetRankDetail(this.myUIData.playType);

        //判定有没有动画
        playEffect = myUIData.playEffect;
        moveEffect = playEffect && rankDetail.myRank <= rankDetail.otherPlayer.Count;
        if (playEffect)
        {
            oldRank = SingletonInstance<RankModel>.GetInstance().LastRank[myUIData.playType];
            newRank = rankDetail.myRank;
            if (moveEffect)
            {
                // A worse rank than before is reduced to a one-place drop, e.g. old 3 and new 5
                // animate from 4 to 5.
                if (oldRank < newRank)
                {
                    oldRank = newRank - 1;
                }

                // Keeps the start row inside the list so the scroll target exists, e.g. old 50
                // with 20 entries starts at 20; the number-only path skips both clamps and counts
                // from the raw old rank.
                if (oldRank > rankDetail.otherPlayer.Count)
                {
                    oldRank = rankDetail.otherPlayer.Count;
                }
            }
        }

        ComponentAssertion.SetGameObjectActive(effectRankItem, false);
        InitRankList();

        InitSelfRank();

        if (moveEffect)
        {
            PlayRankEffect(true);
        }
        else if (playEffect)
        {
            PlayRankEffect(false);
        }
    }


    //-----------------UIRank

    private void InitRankList() {
        // Row stride is 117 + 20 = 137; every position helper below uses these two values, so they
        // must match the prefab layout.
        warpRank.cellHeight = 117;
        warpRank.cellHeightSpace = 20;
        warpRank.scrollRect.StopMovement();//停掉拖动
        // Resets the content to the top so the scroll offsets computed later start from a known
        // position.
        warpRank.content.anchoredPosition3D = Vector3.zero;
        warpRank.goItemPrefabName = "UIItemLittleGameRank";
        warpRank.onInitializeItem = InitRankItem;
        warpRank.viewCount = 8;
        // One row per otherPlayer entry; the player's own row takes the slot of its rank instead
        // of that entry's name.
        warpRank.Init(rankDetail.otherPlayer.Count);
    }

    /// <summary>
    /// dataIndex ==0开始
    /// </summary>
    private void InitRankItem(GameObject go, int dataIndex) {
        UIItemLittleGameRank item = go.GetComponent<UIItemLittleGameRank>();
        if (item != null) {
            // dataIndex is 0-based and ranks are 1-based, so cell 0 is rank 1.
            int rank = (dataIndex + 1);
            item.SetRank(dataIndex + 1);
            if (rankDetail.myRank == rank) {
                item.SetName("我");
                item.SetPoint(rankDetail.myPoint);
                // During a move animation the player's content stays hidden until RankEffect_Move
                // reveals it after the overlay arrives.
                item.SetContent(!moveEffect);
                newRankItem = item;
            }
            else {
                item.SetContent(true);
                item.SetName(rankDetail.otherPlayer[dataIndex]);
                // Other players' points are not stored; they are derived from the config table by
                // rank.
                item.SetPoint(GetPointByRank(rank));
            }
        }
    }

    /// <summary>
    /// 根据排名获取积分
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    private int GetPointByRank(int rank) {
        // Starts from the last config entry's id and takes the id of the entry before the first
        // one whose rank is exceeded. If the rank fields were 100, 50 and 10, rank 30 first
        // exceeds 10 at i = 2 and gets the id of the 50 entry. Rank 5 exceeds none and keeps the
        // last id, and rank 200 exceeds the first entry and gets 0.
        int count = SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.All.Count;
        int point = SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.All[count - 1].id;
        for (int i= 0; i < count; i++){
            if (rank > SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.All[i].rank ) {
                if (i >= 1) {
                    point = SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.All[i - 1].id;
                }
                else {
                    point = 0;
                }
                break;
            }
        }
        return point;
    }



    /// <summary>
    /// 开始排名列表动画
    /// </summary>
    /// <param name="move"></param>
    private void PlayRankEffect(bool move) {
        // StartCoroutine needs an active object, so no animation starts while the window is
        // inactive.
        if (this.isActiveAndEnabled) {
            if (move) {
                StartCoroutine(RankEffect_Move());
            }
            else {
                StartCoroutine(RankEffect_Number());
            }
        }
    }

    /// <summary>
    /// 只改变数字
    /// </summary>
    private IEnumerator RankEffect_Number() {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), true);
        yield return new WaitForSeconds(0.3f);
        selfRankItem.tranContent.DOScale(1.2f, 0.3f);
        // Positive when the rank improved; the count runs from oldRank down to newRank.
        int delRank = oldRank - newRank;
        selfRankItem.SetRank(oldRank);
        yield return new WaitForSeconds(0.3f);
        float maxMoveTime = 0.8f;
        // Duration scales with distance: up to 5 places takes 0.1 s, up to 100 places 0.5 s, and
        // more takes 0.8 s.
        if (delRank <= 5) {
            maxMoveTime = 0.1f;
        }
        else if(delRank <= 100) {
            maxMoveTime = 0.5f;
        }
      
        float currMoveTime = 0;
        float aa = currMoveTime / maxMoveTime;
        while (currMoveTime < maxMoveTime) {
            yield return 0;
            currMoveTime += Time.deltaTime;
            aa = currMoveTime / maxMoveTime;
            if (aa>1) {
                aa = 1;
            }
            // The fraction is clamped to 1, so the last frame shows exactly newRank. For example,
            // old 40 and new 10 in 0.5 s show 40 - (int)(30 × 0.5) = 25 at 0.25 s.
            selfRankItem.SetRank((oldRank - (int)(delRank * aa)));
        }


        selfRankItem.tranContent.DOScale(1f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), false);
    }

    /// <summary>
    /// 排名位置移动
    /// </summary>
    private IEnumerator RankEffect_Move() {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), true);

        //Step1,List滚动到表示排名的item的位置
        int itemState = 2;//index的显示状态  小0，大1，小1大0
        // State 2 scrolls so the old rank's row sits near the bottom of the viewport. For a
        // viewport height of 1000, index 9 gives 1233 - 1000 + 137 = 370.
        float contentTarY = GetWarpItemTarY(oldRank - 1, itemState);
        if (contentTarY >= 0) {
            warpRank.content.DOAnchorPos3DY(contentTarY, 0.1f);
        }

        //Step2,显示动画Item在上一个排名位置
        ComponentAssertion.SetGameObjectActive(effectRankItem, true);
        effectRankItem.SetRank(oldRank);
        effectRankItem.SetName("我");
        effectRankItem.SetPoint(rankDetail.myPoint);
        //根据当前排名，获得动画节点要显示的Y坐标
        int needDelIndex;
        // The first six ranks are placed by their offset from the top row, e.g. old rank 3 gives
        // 341.5 - 2 × 137 = 67.5. Larger ranks use the bottom-anchored position derived from the
        // viewport height.
        if (oldRank <= 6) {
            needDelIndex = oldRank - 1;
        }
        else {
            needDelIndex = -1;
        }
        float itemTarY = GetItemTarY(itemState, needDelIndex);
        ((effectRankItem.transform as RectTransform)).anchoredPosition3D = new Vector3(-10, itemTarY, 0);
        yield return new WaitForSeconds(0.3f);
        effectRankItem.transform.DOScale(1.2f, 0.1f);
        yield return new WaitForSeconds(0.3f);


        //Step3,排名上升，动画节点向上移动
        int delRank = oldRank - newRank;

        //如果有拉动List的话需要再进行一次定位List,如果Item的目标Y大于滚动内容的Maxly,那么说明item移动超过了内容能展示的范围，此时需要滚动内容
        //所以计算一次content的目标坐标
        float maxMoveTime = 1.5f;
        // Longer climbs get more time: up to 5 places takes 0.5 s, up to 30 places 1 s, and more
        // takes 1.5 s.
        if (delRank <= 5) {
            maxMoveTime = 0.5f;
        }
        else if (delRank <= 30) {
            maxMoveTime = 1f;
        }
        float currMoveTime = 0;
        float nn = currMoveTime / maxMoveTime;

        itemState = 1;
        // State 1 puts the new rank's row one cell below the top, i.e. (newRank - 2) × 137,
        // clamped to 0.
        float contentTarY2 = GetWarpItemTarY(newRank - 1, itemState);
        // The list scrolls only when the new target lies above the position Step1 scrolled to.
        bool needMoveContent = contentTarY2 < contentTarY;
        //滚动List
        if (needMoveContent) {
            warpRank.content.DOAnchorPos3DY(contentTarY2, maxMoveTime);
        }
        //帮助节点往上动
        if (needMoveContent) {
            //Y超过了content能展示的范围，此时需要滚动content,如果向上滚动，需要知道后面会执行两个滚动content的事件但是目标位置是一样的
            //所以往上动的时候遵循 新排名是否是第一名来计算Y坐标
            if (newRank == 1) {
                // In state 1 only index -1 shifts the result. Rank 1 therefore lands on the base
                // 341.5, while any other rank lands one stride lower at 204.5, matching the
                // state-1 scroll.
                needDelIndex = newRank;
            }
            else {
                needDelIndex = -1;
            }
            itemTarY = GetItemTarY(itemState, needDelIndex);
            (effectRankItem.transform as RectTransform).DOAnchorPos3DY(itemTarY, maxMoveTime);
        }
        else {
            //item往上动后不会超过content能展示的范围，此时不需要滚动content
            //当前item位置需要向上移动delItem*(itemHeight+间距)个单位
            itemTarY = GetItemTarY_DelIndex(itemTarY, (oldRank - newRank));
            (effectRankItem.transform as RectTransform).DOAnchorPos3DY(itemTarY, maxMoveTime);
        }

        //同步移动UIItem,排名由当前排名移动到新排名
        while (currMoveTime < maxMoveTime) {
            yield return 0;
            currMoveTime += Time.deltaTime;
            nn = currMoveTime / maxMoveTime;
            if (nn > 1) {
                nn = 1;
            }
            effectRankItem.SetRank((oldRank - (int)(delRank * nn)));
        }

        //Step4,显示真实新排名节点，隐藏动画节点
        effectRankItem.transform.DOScale(1f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        if (newRankItem != null) {
            newRankItem.SetContent(true);
        }
        ComponentAssertion.SetGameObjectActive(effectRankItem, false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), false);
        // Cleared only after the reveal, so it marks the move animation as finished.
        playEffect = false;
    }

    /// <summary>
    /// 索引item Y坐标位置    index从0开始，状态 小0，大1，小1大0
    /// </summary>
    /// <param name="index"></param>
    /// <param name="state"></param>
    private float GetWarpItemTarY(int index, int state) {
        // Content offset of a row is index × stride. State 1 shifts it one row up, and state 2
        // places the row near the viewport bottom. Negative results clamp to 0 because the content
        // cannot scroll above its top.
        float y = 0 + index * warpRank.cellHeight + index * warpRank.cellHeightSpace;
        //往下滚动
        if (state == 1) {
            y = y - warpRank.cellHeight - warpRank.cellHeightSpace;
        }
        //往上滚动 要寻找 小0大1的状态
        else if (state == 2) {
            y = y - (warpRank.scrollRect.transform as RectTransform).sizeDelta.y -
                ((warpRank.cellHeight + warpRank.cellHeightSpace))
                + (2 * (warpRank.cellHeight + warpRank.cellHeightSpace));
        }

        if (y < 0) {
            y = 0;
        }
        return y;
    }

    /// <summary>
    /// 移动动画Item的目标Y坐标
    /// </summary>
    /// <param name="state">列表状态 0小1小 1小1大 2大1大</param>
    /// <param name="index">用于计算Y坐标的索引</param>
    private float GetItemTarY(int state, int index = -1) {
        // Overlay Y is measured from the fixed base 341.5. State 1 with index -1 subtracts one
        // stride, state 2 with index -1 subtracts the viewport height and adds one stride, and
        // state 2 with an index subtracts index strides.
        float y = 341.5f;
        if (state == 1 && index == -1) {
            y = y - warpRank.cellHeight - warpRank.cellHeightSpace;
        }
        else if (state == 2) {
            if (index == -1) {
                y = y - (warpRank.scrollRect.transform as RectTransform).sizeDelta.y + warpRank.cellHeight + warpRank.cellHeightSpace;
            }
            else {
                y = y - index * warpRank.cellHeight - index * warpRank.cellHeightSpace;
            }
        }

        return y;
    }

    /// <summary>
    /// 公式   当前Y + (cellHeight + cellHeightSpace) * delIndex
    /// </summary>
    /// <param name="currY"></param>
    /// <param name="delIndex">上移个数</param>
    private float GetItemTarY_DelIndex(float currY, int delIndex) {
        return currY + (warpRank.cellHeight * delIndex) + (warpRank.cellHeightSpace * delIndex);
    }



    /// <summary>
    /// The fixed self row always shows the final rank; only the number-only animation temporarily
    /// overwrites it.
    /// </summary>
    private void InitSelfRank() {
        selfRankItem.SetRank(rankDetail.myRank);
        selfRankItem.SetName("我");
        selfRankItem.SetPoint(rankDetail.myPoint);
    }

    private void Close() {
        // onClose runs only after the close transition completes and the window is hidden.
        UITools.PopUIVIew_Close(transform, () => {
            UIManager.HideUI(this);

            if (myUIData != null) {
                myUIData.onClose?.Invoke();
            }
        });
    }

}
